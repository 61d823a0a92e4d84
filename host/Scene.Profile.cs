using UnityEngine;

/// <summary>
/// Jobs 10 and 11: the online name input, the leaderboard and the web skin loader. The rank bar is
/// the character screen's (Scene.cs). All three talk to the web backend stand-in through http_proxy.
/// </summary>
public static partial class Scene
{
	static partial void BuildProfile()
	{
		GameObject ui = Obj("ProfileUI");

		// The name input: `type NetworkUsername NAME` submits it; the backend checks the name.
		GameObject input = Obj("NetworkUsername", ui);
		NetworkUsername name = input.AddComponent<NetworkUsername>();
		name.username = input.AddComponent<UILabel>();
		name.nameCheckURL = GlobalManager.serverUsernameURL;
		GameObject editing = Label("NameEditing", ui, "Type a new name").gameObject;
		editing.SetActive(false);
		name.activateOnEdit = new GameObject[] { editing };
		GameObject invalid = Obj("NameInvalid", ui);
		name.errorLabel = Label("NameError", invalid);
		invalid.SetActive(false);
		name.activateOnInvalid = new GameObject[] { invalid };

		// The leaderboard: one clone of Row per player, under the table, rebuilt on each opening.
		GameObject board = Obj("Leaderboard", ui);
		Leaderboard lb = board.AddComponent<Leaderboard>();
		GameObject table = Obj("LeaderboardTable", board);
		lb.listTable = table.AddComponent<UITable>();
		GameObject row = Obj("Row", table);
		lb.listUsername = Label("RowName", row);
		lb.listLevel = Label("RowRank", row);
		lb.listWinLose = Label("RowWinLose", row);
		lb.listBG1 = Obj("RowBG1", row);
		lb.listBG1.AddComponent<UISprite>();
		lb.listBG2 = Obj("RowBG2", row);
		lb.listBG2.AddComponent<UISprite>();
		row.SetActive(false);
		lb.listTemplate = lb.listTemplate2 = row;
		Activate(Obj("LeaderboardClose", board), board, false);
		board.SetActive(false);
		Activate(Obj("LeaderboardButton", ui), board, true);

		// The web skin: `type SkinName NAME`, then `click LoadSkinButton` (or RandomSkinButton).
		GameObject skin = Obj("LoadSkin", ui);
		LoadSkin load = skin.AddComponent<LoadSkin>();
		load.username = Label("SkinName", skin);
		load.errorLabel = Label("SkinError", skin, "Skin not found");
		load.errorLabel.gameObject.SetActive(false);
		load.charMats = new Material[] { marine.transform.Find("Body").renderer.sharedMaterial };
		Message(Obj("LoadSkinButton", skin), skin, "Clicked");
		Message(Obj("RandomSkinButton", skin), skin, "ClickedRandom");
	}
}

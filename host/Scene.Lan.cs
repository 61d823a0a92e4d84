using UnityEngine;

/// <summary>
/// LAN hosting on the engine's old networking (job 13): the LAN menu (players and game name inputs,
/// Create), the server list panel with its table and item prefab, and the spawn points both place
/// the player on. Both panels start hidden; Scene.Extras.cs wires the buttons that open and close them.
/// </summary>
public static partial class Scene
{
	public static GameObject lanMenu, serverListPanel;

	static partial void BuildLan()
	{
		GameObject spawns = Obj("SpawnPoints", null, 0, 0, 20);
		for (int i = 0; i < 4; ++i)
			Obj("SpawnPoint" + i, spawns, i * 3 - 4.5f, 0, 0);

		lanMenu = Obj("LanMenu");
		lanMenu.AddComponent<UIPanel>();
		CreateServer create = lanMenu.AddComponent<CreateServer>();
		create.numberPlayersLabel = Label("Players", lanMenu, "4");
		create.gameName = Label("GameName", lanMenu, "Robot Arena");
		create.player = player.transform;
		create.spawnPointsRoot = spawns.transform;
		Message(Obj("Create", lanMenu), lanMenu, "Create");
		player.AddComponent<PlayerNetworkController>();

		// One row of the list: ServerList sets the row's labels, then copies it; a click on a copy joins.
		GameObject item = new GameObject("ServerItem");
		Resources.Register("Prefabs/ServerItem", item);
		ServerListItem join = item.AddComponent<ServerListItem>();
		join.player = player.transform;
		join.spawnPointsRoot = spawns.transform;
		item.AddComponent<UIButtonMessage>().functionName = "StartGame";

		serverListPanel = Obj("ServerList");
		serverListPanel.AddComponent<UIPanel>();
		ServerList list = serverListPanel.AddComponent<ServerList>();
		list.table = Obj("Table", serverListPanel).AddComponent<UITable>();
		list.templateItem = item;
		list.mapName = Label("Map", item);
		list.numPlayers = Label("PlayerCount", item);

		lanMenu.SetActive(false);
		serverListPanel.SetActive(false);
	}
}

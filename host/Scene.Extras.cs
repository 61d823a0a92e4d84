using UnityEngine;

/// <summary>
/// Language and small UI behaviours (job 14): the language popup, texts fed from PlayerPrefs, the
/// buttons that open and close the LAN menu and the server list, and the More Apps button.
/// </summary>
public static partial class Scene
{
	static partial void BuildExtras()
	{
		GameObject language = Obj("Language");
		UIPopupList popup = language.AddComponent<UIPopupList>();
		popup.textLabel = Label("LanguageLabel", language);
		language.AddComponent<LanguageSelection>();

		GameObject best = Obj("BestScore", null, 0.5f, 0.95f);
		best.AddComponent<GUIText>();
		GUITextUpdateFromPlayerPref bestText = best.AddComponent<GUITextUpdateFromPlayerPref>();
		bestText.pref = "nHighscore";
		bestText.prefType = GUITextUpdateFromPlayerPref.E_PREF_TYPE.INT;
		bestText.prefaceText = "K_HighscoreIs";
		bestText.fCheckInterval = 1;
		ColorPingPong pulse = best.AddComponent<ColorPingPong>();
		pulse.useCurrentColorForColor1 = true;
		pulse.onlyTweenAlpha = true;
		pulse.alpha1 = 0.3f;

		UILabelUpdateTextFromPlayerPref nameText = Label("PlayerName", lanMenu).gameObject.AddComponent<UILabelUpdateTextFromPlayerPref>();
		nameText.pref = "CharName";
		nameText.prefType = GUITextUpdateFromPlayerPref.E_PREF_TYPE.STRING;
		nameText.prefaceText = "K_PlayerIs";
		nameText.fCheckInterval = 1;

		// The LAN menu overlays the build menu: while it is open the store counts as shown, which
		// holds the build menu's taps; the server list replaces it and gives it back when closed.
		lanMenu.AddComponent<MenuActivateChildren>();
		lanMenu.AddComponent<FakeHideShow>();
		serverListPanel.AddComponent<FadeShowStoreOnEnable>();
		serverListPanel.AddComponent<ShowOnDisable>().objects = new GameObject[] { lanMenu };
		Activate(Obj("LanButton"), lanMenu, true);
		Activate(Obj("CloseLan", lanMenu), lanMenu, false);
		GameObject servers = Obj("ServersButton", lanMenu);
		Activate(servers, lanMenu, false);
		Activate(servers, serverListPanel, true);
		Activate(Obj("CloseServers", serverListPanel), serverListPanel, false);

		Button2D(Obj("MoreApps"), 520, 400, 70, 70).gameObject.AddComponent<MoreApps>();
	}
}

/*
 * Checks LAN hosting, language switching, overlay menus and thumbnail writing. Four of the five
 * tests drive a separate host process with text commands and search what it prints; the disconnect
 * test calls the network, master server and engine statics in this process. Output is split on the
 * "> " that opens each command's echo, so each piece is what one command printed.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Jobs 13 to 15: LAN hosting, language and small UI behaviours, thumbnails.
/// </summary>
public class MiscTests
{
	[Fact]
	public void LanHostIsCreatedListedAndJoined()
	{
		string output = new HostRun().Run("frames 2; click LanButton; type Players 3; type GameName Arena; click Create; objects Player; "
			+ "click ServersButton; screen; objects ServerItem(Clone); click ServerItem(Clone); objects Player");
		// Created: the player stands on the first spawn point; joined, the listed count (1, the
		// server) picks the second.
		Assert.Contains("Player (-4.5, 0.0, 20.0)", output);
		Assert.Contains("UILabel Map: Arena", output);
		Assert.Contains("UILabel PlayerCount: 1/4", output);
		Assert.Contains("ServerList/Table/ServerItem(Clone)", output);
		Assert.Contains("Player (-1.5, 0.0, 20.0)", output);
	}

	[Fact]
	public void DisconnectCallbacksDropTheLeaversObjectsAndTheListing()
	{
		GameObject controller = new GameObject("LanTest");
		controller.AddComponent<PlayerNetworkController>();
		GameObject prefab = new GameObject("LanTestPrefab");
		Network.InitializeServer(3, 25002, true);
		MasterServer.RegisterHost("0", "Arena", "Comment");
		GameObject hosts = (GameObject)Network.Instantiate(prefab, Vector3.zero, Quaternion.identity, 0);
		HostData listed = MasterServer.PollHostList()[0];
		Network.Connect(listed);
		// The entry polled before Connect still reads 1 while a fresh poll reads 2, so the join
		// shows only in a new poll.
		Assert.Equal(1, listed.connectedPlayers);
		Assert.Equal(2, MasterServer.PollHostList()[0].connectedPlayers);
		GameObject clients = (GameObject)Network.Instantiate(prefab, Vector3.zero, Quaternion.identity, 0);

		Network.Disconnect();
		// One frame after Disconnect is enough: both objects made through Network.Instantiate and
		// the host listing must already be gone.
		Engine.Frame();

		Assert.True(hosts == null && clients == null);
		Assert.Empty(MasterServer.PollHostList());
		Object.Destroy(controller);
		Object.Destroy(prefab);
		// Another frame lets the Destroy calls above take effect, so later tests in this process,
		// which share the engine's statics, start without these objects.
		Engine.Frame();
	}

	[Fact]
	public void LanguageSwitchLocalizesTextsAndIsKept()
	{
		HostRun run = new HostRun();
		string first = run.Run("frames 2; screen; click Language; frames 31; click LanButton; screen");
		Assert.Contains("UILabel LanguageLabel: English", first);
		Assert.Contains("GUIText BestScore: Highscore: 0", first);
		Assert.Contains("GUIText BestScore: Rekord: 0", first);
		Assert.Contains("UILabel PlayerName: Spieler: User", first);
		// Same HostRun, so the second process reads the prefs file the first one wrote, and the
		// German choice must come back.
		string second = run.Run("frames 2; screen");
		Assert.Contains("UILabel LanguageLabel: Deutsch", second);
	}

	[Fact]
	public void OverlayMenusHoldTheBuildMenuUntilClosed()
	{
		string[] steps = new HostRun().Run("frames 2; click LanButton; tap 45 435; objects BuildMenu; click ServersButton; objects LanMenu; tap 45 435; objects BuildMenu; "
			+ "click CloseServers; objects LanMenu; click CloseLan; tap 45 435; objects BuildMenu").Split("> ");
		// Piece n is what the nth command printed: 4 is the first objects BuildMenu, 6 is LanMenu
		// with the server list open, 8 is BuildMenu after the second tap, 10 is LanMenu after
		// CloseServers and 13 is BuildMenu after CloseLan.
		Assert.DoesNotContain("MenuRoot/BuildMenu", steps[4]);
		Assert.DoesNotContain("LanMenu (", steps[6]);
		Assert.DoesNotContain("MenuRoot/BuildMenu", steps[8]);
		Assert.Contains("LanMenu (0.0, 0.0, 0.0)", steps[10]);
		Assert.Contains("MenuRoot/BuildMenu", steps[13]);
	}

	[Fact]
	public void ThumbnailsAreWrittenOncePerItemAndTexture()
	{
		string folder = "/Users/telnelia/Resources/Thumbnails/";
		string[] written = { "ArmorL.png", "ArmorL1.png", "Helmet.png", "Helmet1.png", "Sword2H.png", "Sword2H1.png" };
		Directory.CreateDirectory(folder);
		foreach (string file in written)
			File.Delete(folder + file);
		// Starting one second back leaves slack for file timestamps; the filter below then keeps
		// only files written during this run.
		System.DateTime start = System.DateTime.UtcNow.AddSeconds(-1);
		string output = new HostRun { args = "thumbnails" }.Run("frames 10; objects");

		string[] files = Directory.GetFiles(folder).Where(f => File.GetLastWriteTimeUtc(f) >= start).Select(Path.GetFileName).OrderBy(f => f).ToArray();
		Assert.Equal(written, files);
		Texture2D png = new Texture2D(2, 2);
		Assert.True(png.LoadImage(File.ReadAllBytes(folder + "Helmet1.png")));
		// LoadImage replaces the 2x2 size with the PNG's, so 400 by 240 is the size of the written
		// thumbnail.
		Assert.Equal(new[] { 400, 240 }, new[] { png.width, png.height });
		foreach (string file in written)
			File.Delete(folder + file);
		// The camera and the model are gone once done.
		Assert.DoesNotContain("Model", output.Substring(output.IndexOf("> objects")));
		Assert.DoesNotContain("ThumbnailCamera", output.Substring(output.IndexOf("> objects")));
	}
}

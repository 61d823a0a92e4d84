using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

/// <summary>
/// Jobs 10 and 11: the online profile, name check, results and leaderboard, and skins from the web,
/// against the web backend stand-in.
/// </summary>
public class ProfileTests : IClassFixture<ServersRun>
{
	readonly ServersRun web;

	public ProfileTests(ServersRun web)
	{
		this.web = web;
	}

	HostRun Host(string deviceId)
	{
		return new HostRun { deviceId = deviceId, proxy = web.Proxy };
	}

	/// <summary>
	/// What WinLoseScreen does after a won match, in-process: the game's SendDataToServer posts the
	/// results for the user GlobalManager derives from the device id. The statics it reads are put back.
	/// </summary>
	void SendResults(string deviceId, int wins, int matches, int xp)
	{
		string url = GlobalManager.serverRankURL;
		GlobalManager.serverRankURL = "http://127.0.0.1:" + web.webPort + "/minecraft/battlecraft/updateLevel.php";
		GlobalManager.userID = Encoding.ASCII.GetString(SHA512.Create().ComputeHash(Encoding.ASCII.GetBytes(deviceId)));
		try
		{
			Dictionary<string, string> results = new Dictionary<string, string>();
			results["matchesWon"] = wins.ToString();
			results["totalMatches"] = matches.ToString();
			results["level"] = xp.ToString();
			IEnumerator send = GlobalManager.SendDataToServer(results, GlobalManager.SERVER_URL_TYPE.SERVER_RANK);
			Assert.True(send.MoveNext());
			WWW www = (WWW)send.Current;
			Assert.True(SpinWait.SpinUntil(() => www.isDone, 10000));
			Assert.Null(www.error);
			Assert.False(send.MoveNext());
		}
		finally
		{
			GlobalManager.serverRankURL = url;
			GlobalManager.userID = string.Empty;
		}
	}

	[Fact]
	public void NamesAreCheckedResultsAreKeptAndTheLeaderboardListsThem()
	{
		Assert.Contains("UILabel NetworkUsername: Alice\n", Host("alice").Run("wait 1; type NetworkUsername Alice; wait 2; screen"));

		// A taken name (in any case) shows the backend's error and goes back to the old name.
		string bob = Host("bob").Run("wait 1; type NetworkUsername alice; wait 2; screen; prefs; type NetworkUsername Bob; wait 2");
		Assert.Contains("UILabel NameError: Name already taken\n", bob);
		Assert.Matches("UILabel NetworkUsername: User\\d+\n", bob);
		Assert.Matches("CharName = User\\d+\n", bob);

		SendResults("alice", 4, 7, 13);

		// A fresh install on the same device takes name and results from the backend at start; the
		// leaderboard ranks by XP (13 XP is rank 5), shows wins/losses and alternates the row backgrounds.
		string again = Host("alice").Run("wait 2; prefs; click LeaderboardButton; wait 2; screen; objects RowBG1; objects RowBG2");
		Assert.Contains("UILabel NetworkUsername: Alice\n", again);
		foreach (string pref in new[] { "matches = 7\n", "wins = 4\n", "rankingXP = 13\n", "ranking = 5\n" })
			Assert.Contains(pref, again);
		Assert.Contains("UILabel RowName: Alice\nUILabel RowRank: 5\nUILabel RowWinLose: 4/3\nUILabel RowName: Bob\nUILabel RowRank: 1\nUILabel RowWinLose: 0/0\n", System.Text.RegularExpressions.Regex.Replace(again, "UISprite .*\n", ""));
		Assert.Contains("LeaderboardTable/0/RowBG2 ", again);
		Assert.Contains("LeaderboardTable/1/RowBG1 ", again);
		Assert.DoesNotContain("LeaderboardTable/Row/", again);
	}

	[Fact]
	public void AnUnreachableBackendCannotValidateTheName()
	{
		string output = new HostRun().Run("type NetworkUsername Carol; wait 2; screen; prefs");
		Assert.Contains("UILabel NameError: Could not validate name.\n", output);
		Assert.Matches("UILabel NetworkUsername: User\\d+\n", output);
	}

	[Fact]
	public void SkinsComeByNameAndAtRandom()
	{
		string output = Host("dave").Run("type SkinName Steve; click LoadSkinButton; wait 2; prefs; screen; "
			+ "type SkinName Nobody; click LoadSkinButton; wait 2; screen; click RandomSkinButton; wait 2; screen");
		string[] parts = output.Split("> type SkinName Nobody");
		Assert.Contains("CharSkin = Steve\n", parts[0]);
		Assert.Contains("SkinIsLocal = 0\n", parts[0]);
		Assert.DoesNotContain("SkinError", parts[0]);
		string[] random = parts[1].Split("> click RandomSkinButton");
		Assert.Contains("UILabel SkinError: Skin not found\n", random[0]);
		Assert.Matches("UILabel SkinName: (Alex|Steve)\n", random[1]);
		Assert.DoesNotContain("SkinError", random[1]);
	}
}

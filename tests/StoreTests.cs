using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Jobs 7 and 8 through the host's scene: the in-game store (StoreButton, InGameStore, GoldLabel)
/// and FreeGold. Store cells are 4 x 2 on a page; the taps below are their centres.
/// </summary>
public class StoreTests
{
	const string OpenStore = "frames 10; tap 285 435; frames 40; ";
	const string Cell2 = "tap 472 331; frames 40; ";   // third cell: health while nothing is bought
	const string Cell3 = "tap 616 331; frames 40; ";   // fourth cell: speed
	const string Cell6 = "tap 472 177; frames 40; ";   // seventh cell: the Great Sword
	const string GoldPack = "tap 328 331; ";
	const string Restore = "tap 616 431; ";
	const string Next = "tap 752 273; frames 40; ";
	const string Close = "tap 720 460; frames 40; ";

	static HostRun Host(string prefs)
	{
		HostRun host = new HostRun();
		File.WriteAllText(host.Prefs, prefs.Replace(" ", "\t").Replace(";", "\n"));
		return host;
	}

	// What each screen showed, followed by what the next commands printed.
	static string[] Screens(string output)
	{
		return output.Split("> screen");
	}

	[Fact]
	public void StoreButtonOpensTheStoreWhereGoldBuysAndTooLittleGoldDoesNot()
	{
		string output = Host("i nGold 1500").Run(OpenStore + "screen; " + Cell2 + "screen; prefs; " +
			Cell3 + "screen; " + Next + "screen; " + Close + "screen");
		string[] s = Screens(output);
		Assert.Contains("Game Store", s[1]);
		Assert.Contains(" Gold: 1500", s[1]);
		Assert.Contains("Upgrade Health: Lv 1 / 1000 gold", s[1]);
		Assert.Contains("Label [256,80,144,16] GoldPack", s[1]);
		Assert.Contains("DrawTexture [720,130,64,154] next", s[1]);
		// Bought: the gold is taken, the level saved, and the cell moves on to the next level's price.
		Assert.Contains(" Gold: 500", s[2]);
		Assert.Contains("Upgrade Health: Lv 2 / 2000 gold", s[2]);
		Assert.Contains("nHealthUpgrade = 1", s[2]);
		// Too little gold: the alert, and nothing changes.
		Assert.Contains("Not Enough Gold", s[3]);
		Assert.Contains(" Gold: 500", s[3]);
		Assert.Contains("Upgrade Speed: Lv 1 / 1000 Gold", s[3]);
		Assert.Contains("Helmet: Lv 1", s[4]);
		Assert.DoesNotContain("Upgrade Health", s[4]);
		Assert.DoesNotContain("Game Store", s[5]);
		Assert.Contains("UILabel GoldLabel: Gold: 500", s[5]);
	}

	[Fact]
	public void APriceFollowsTheLevelAndTheLastLevelRemovesTheCell()
	{
		string output = Host("i nGold 10000;i nHealthUpgrade 3").Run(OpenStore + "screen; " + Cell2 + "screen; " +
			Cell2 + "screen; " + Cell2 + "screen; prefs");
		string[] s = Screens(output);
		Assert.Contains("Upgrade Health: Lv 4 / 4000 gold", s[1]);
		Assert.Contains("Upgrade Health: Lv 5 / 5000 gold", s[2]);
		Assert.Contains(" Gold: 6000", s[2]);
		// Level 5 is the table's last: the cell goes and speed takes its place.
		Assert.DoesNotContain("Upgrade Health", s[3]);
		Assert.Contains("Label [400,80,144,48] Upgrade Speed: Lv 1", s[3]);
		// A bought speed level is priced like the health one.
		Assert.Contains("Upgrade Speed: Lv 2 / 2000 gold", s[4]);
		Assert.Contains("nHealthUpgrade = 5", s[4]);
		Assert.Contains("nSpeedUpgrade = 1", s[4]);
		Assert.Contains("nGold = 0", s[4]);
	}

	[Fact]
	public void AWeaponsFirstPurchaseUnlocksItAndTheNextRaisesItsLevel()
	{
		string output = Host("i nGold 2500").Run(OpenStore + "screen; " + Cell6 + "screen; prefs; " + Cell6 + "screen; prefs");
		string[] s = Screens(output);
		// Locked: the full price, and only its first damage.
		Assert.Contains("Great Sword: Lv 1 / 1000 Gold", s[1]);
		Assert.DoesNotContain("->", s[1].Substring(s[1].IndexOf("Great Sword")));
		Assert.Contains("Sword2H = 1", s[2]);
		Assert.Contains("Great Sword: Lv 2 / 1000 gold", s[2]);
		Assert.Contains("Damage: / 78 -> 101", s[2]);
		Assert.Contains("Sword2H = 2", s[3]);
		Assert.Contains("Great Sword: Lv 3 / 1500 gold", s[3]);
		Assert.Contains("nGold = 500", s[3]);
	}

	[Fact]
	public void RealMoneyStaysUnpaidAndAfterRestoreTheStoreTakesTapsAgain()
	{
		string output = Host("i nGold 1000").Run(OpenStore + Restore + "screen; frames 1; screen; " +
			GoldPack + "frames 3; screen; frames 70; " + Cell2 + "prefs");
		string[] s = Screens(output);
		// Restore blocks the store (spinner) until the billing stand-in answers.
		Assert.Contains("spin", s[1]);
		Assert.Contains("purchase restored: True", s[1]);
		Assert.DoesNotContain("spin", s[2]);
		Assert.Contains("Billing: purchase of GoldPack not paid", output);
		Assert.Contains("Failed to purchase", s[3]);
		Assert.Contains(" Gold: 1000", s[3]);
		Assert.Contains("nHealthUpgrade = 1", s[3]);
		Assert.Contains("nGold = 0", s[3]);
	}

	[Fact]
	public void RestoreAndRealMoneyWaitWhileAPurchaseRuns()
	{
		string output = Host("i nGold 1000").Run(OpenStore + "tap 472 331; " + Restore + GoldPack + "frames 70; prefs");
		Assert.DoesNotContain("purchase restored", output);
		Assert.DoesNotContain("GoldPack not paid", output);
		Assert.Contains("nGold = 0", output);
		Assert.Contains("nHealthUpgrade = 1", output);
	}

	// The paid path needs the billing stand-in's test call, so this game runs in the test's own process.
	// No proxy is set here: the process's HTTP client keeps the first proxy it sees, and the
	// profile tests post to the servers program directly.
	[Fact]
	public void APaidGoldPackGivesItsGold()
	{
		Environment.SetEnvironmentVariable("GAME_PREFS_FILE", new HostRun().Prefs);
		Environment.SetEnvironmentVariable("GAME_DATA_PATH", Path.Combine(Path.GetTempPath(), "game-test-data"));
		Scene.Build();
		int gold = GlobalManager.GetGold();
		Unibiller.TestCompletePurchase("GoldPack");
		foreach (string command in (OpenStore + GoldPack + "frames 40").Split("; "))
			Program.Run(command);

		Assert.Equal(gold + 10000, PlayerPrefs.GetInt("nGold"));
		foreach (GameObject obj in Engine.AllGameObjects.Where(o => o.transform.parent == null).ToList())
			UnityEngine.Object.DestroyImmediate(obj);
	}

	[Fact]
	public void FreeGoldShowsOutsideAGameAndItsVideoGivesGold()
	{
		string output = Host("i nGold 500").Run("frames 10; screen; tap 365 435; frames 2; screen; prefs; " +
			"tap 460 435; frames 10; screen");
		string[] s = Screens(output);
		Assert.Contains("Toast: Video available!", s[0]);
		Assert.Contains("GUITexture FreeGold", s[1]);
		Assert.Contains("Toast: You gained 200 Gold for viewing this video.", s[1]);
		Assert.Contains("UILabel GoldLabel: Gold: 700", s[2]);
		Assert.Contains("nGold = 700", s[2]);
		// In a game (the fight button) it is hidden.
		Assert.Contains("GUIText HelpText", s[3]);
		Assert.DoesNotContain("GUITexture FreeGold", s[3]);
	}
}

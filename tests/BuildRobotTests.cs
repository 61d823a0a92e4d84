using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// Jobs 2 to 5 through the host's scene: part strips, the skin strip, one or two hands and the
/// character screen. Build menu: tap 45 435 (MenuRoot), tap 125 435 (BuildMenu).
/// </summary>
public class BuildRobotTests
{
	const string Open = "tap 45 435; tap 125 435; ";

	[Fact]
	public void PartRowEquipsSavesAndTheStatsFollowWhileALockedPartOpensTheStore()
	{
		HostRun host = new HostRun();
		string output = host.Run(Open +
			// Head strip: a second tap on its button closes it; a tap outside it or a drag from a
			// row equips nothing; a tap on row 1 equips the helmet.
			"tap 400 364; tap 400 364; objects Head(Clone); tap 400 364; tap 400 250; drag 198 50 98 50 5; prefs; " +
			"tap 198 50; prefs; objects Helmet; tap 45 435; tap 205 435; screen; " +
			// A tap closes the character screen and the menus; BuildMenu still counts as open, so it
			// takes two taps. In the 2H strip the flamethrower (pack 1) is locked.
			"tap 45 435; tap 45 435; tap 125 435; tap 125 435; tap 233 333; tap 198 50; frames 40; screen; prefs");
		string[] prefs = output.Split("> prefs");
		Assert.DoesNotContain("\nHead(Clone) ", output.Split("> tap 400 250")[0]);
		Assert.DoesNotContain("HelmetIndex", prefs[1]);
		Assert.Contains("HelmetIndex = 1", prefs[2]);
		Assert.Contains("\nPlayer/marine/Helmet ", output);
		Assert.Contains("\nPlayer/CollisionNodes/Helmet ", output);
		Assert.Contains("UILabel Armour: 15", output);
		Assert.Contains("Game Store", output);
		Assert.Contains("TwoHandIndex = 0", prefs[3]);
	}

	[Fact]
	public void WornPartsShowTheirStatLabelsOutsideAFight()
	{
		// One-handed, the pistol takes the great sword's place; then the helmet from the head strip.
		string output = new HostRun().Run(Open + "screen; tap 337 73; tap 400 364; tap 198 50; screen; " +
			"tap 460 435; screen; tap 400 300; tap 750 435; frames 5; screen");
		string[] s = output.Split("> screen");
		Assert.Contains("TextMesh StatText(Clone): Damage: 60\n", s[1]);
		Assert.Contains("TextMesh StatText(Clone): Damage: 20\n", s[2]);
		Assert.Contains("TextMesh StatText(Clone): Armor: 15\n", s[2]);
		Assert.DoesNotContain("Damage: 60", s[2]);
		Assert.DoesNotContain("TextMesh StatText", s[3]);
		Assert.Contains("TextMesh StatText(Clone): Armor: 15\n", s[4]);
	}

	[Fact]
	public void SkinRowAppliesAndSavesItsTextureAndALockedRowOpensTheStore()
	{
		HostRun host = new HostRun();
		string output = host.Run(Open + "tap 566 333; frames 10; screen; tap 198 50; prefs; " +
			"drag 500 50 300 50 5; screen; tap 400 50; frames 40; screen; prefs");
		string[] screens = output.Split("> screen");
		// Free skins first, with the previews the preview maker hands back; the pack's are locked.
		Assert.Contains("DrawTexture [48,385,100,100] Skin(Clone)", screens[1]);
		Assert.Contains("DrawTexture [348,450,35,35] lock", screens[1]);
		Assert.Contains("GearSkin = Textures/GladiatorSkinFree/warbot-02", output);
		Assert.Contains("BaseTex = 1", output);
		Assert.Contains("DrawTexture [-48,385,100,100] Skin(Clone)", screens[2]);
		Assert.Contains("Game Store", screens[3]);
		Assert.DoesNotContain("warbot-pack", output.Split("> prefs")[2]);
		Assert.DoesNotContain("Exception", output);
	}

	[Fact]
	public void HandsModeSwitchesTheWeaponsClosesTheOtherStripsAndComesBackAtTheNextStart()
	{
		HostRun host = new HostRun();
		string first = host.Run(Open + "tap 337 73; prefs; objects");
		Assert.Contains("bOneHanded = 1", first);
		Assert.Contains("\nPlayer/marine/Pistol_01 ", first);
		Assert.DoesNotContain("\nPlayer/marine/Sword2H ", first);

		string second = host.Run(Open + "objects; tap 233 250; objects LeftArm(Clone); tap 462 73; objects; prefs");
		string[] parts = second.Split("> tap 462 73");
		Assert.Contains("\nMenuRoot/BuildMenu/LeftArm ", parts[0]);
		Assert.Contains("\nPlayer/marine/Pistol_01 ", parts[0]);
		Assert.Contains("\nLeftArm(Clone) ", parts[0]);
		Assert.DoesNotContain("LeftArm(Clone)", parts[1]);
		Assert.DoesNotContain("\nMenuRoot/BuildMenu/LeftArm ", parts[1]);
		Assert.Contains("\nPlayer/marine/Sword2H ", parts[1]);
		Assert.Contains("bOneHanded = 0", parts[1]);
	}

	[Fact]
	public void CharacterScreenShowsTheProfileAndTheEquippedParts()
	{
		HostRun host = new HostRun();
		File.WriteAllText(host.Prefs, "i\tbFirstTime\t1\ni\tbSecondTime\t1\ns\tCharName\tRobo\ni\tmatches\t5\ni\twins\t3\ni\trankingXP\t3\ni\tranking\t2\n");
		string output = host.Run("tap 45 435; tap 205 435; screen");
		foreach (string label in new[] { "Name: Robo", "Rank: 2", "Damage: 6", "Armour: 0", "Health: 200", "Wins: 3", "Losses: 2", "Matches: 5" })
			Assert.Contains("UILabel " + label + "\n", output);
	}

	[Fact]
	public void RankBarFillsBetweenTheThresholdsAroundTheXp()
	{
		int xp = GlobalManager.rankingXP;
		GameObject bar = new GameObject("RankBar");
		GUI_UpdateProgressBarFromPlayerPref update = bar.AddComponent<GUI_UpdateProgressBarFromPlayerPref>();
		update.sprite = bar.AddComponent<UISprite>();
		try
		{
			// Thresholds 1, 2, 4: 3 XP is half way from 2 to 4; past the last one the bar is full.
			GlobalManager.rankingXP = 3;
			bar.SendMessage("UpdateSelf");
			Assert.Equal(0.5f, update.sprite.fillAmount);
			GlobalManager.rankingXP = 5000;
			bar.SendMessage("UpdateSelf");
			Assert.Equal(1f, update.sprite.fillAmount);
		}
		finally
		{
			GlobalManager.rankingXP = xp;
			Object.DestroyImmediate(bar);
		}
	}
}

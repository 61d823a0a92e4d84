using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>
/// Job 9, the single-player fight, through the host's scene: the fight button (410,400 in the menu
/// row), a tap past the help screen, the move pad (centre 100,100), the turn pad (700,100), attack
/// (550,80) and jump (550,185); in a game the build button is at 720,400.
/// </summary>
public class FightTests
{
	const string Start = "tap 460 435; screen; tap 400 300; ";
	const string HoldAttack = "drag 550 80 550 80 ";
	// Helmet-less robot with both armour plates: armour 8 + 8, so a hit is divided by 16 / 4.
	const string Armour = "i\tLeftArmorIndex\t1\ni\tRightArmorIndex\t1\n";

	static string Run(string prefs, string commands, string seed = null)
	{
		HostRun host = new HostRun();
		File.WriteAllText(host.Prefs, prefs);
		Environment.SetEnvironmentVariable("GAME_RANDOM_SEED", seed);
		try
		{
			return host.Run(commands);
		}
		finally
		{
			Environment.SetEnvironmentVariable("GAME_RANDOM_SEED", null);
		}
	}

	// What each command of that name printed, in order ([0] is what came before the first).
	static string[] After(string output, string command)
	{
		return output.Split("> " + command);
	}

	static float[] Position(string objectLine)
	{
		Match m = Regex.Match(objectLine, @"\(([-\d.]+), ([-\d.]+), ([-\d.]+)\) screen .* rot \(([-\d.]+), ([-\d.]+)");
		Assert.True(m.Success, objectLine);
		return Enumerable.Range(1, 5).Select(i => float.Parse(m.Groups[i].Value, CultureInfo.InvariantCulture)).ToArray();
	}

	[Fact]
	public void ARoundIsWonAndTheBuildButtonEndsTheGame()
	{
		string output = Run(Armour, "screen; " + Start + "frames 60; " + HoldAttack + "150; screen; prefs; " +
			string.Concat(Enumerable.Repeat("frames 20; screen; ", 6)) + "objects Enemy(Clone); tap 750 435; frames 20; screen; objects Player");
		string[] s = After(output, "screen");
		Assert.Contains("GUITexture FightButton", s[1]);
		Assert.DoesNotContain("GUITexture BuildButton", s[1]);
		// The fight button: the help screen waits for a tap, then the round's enemy spawns.
		Assert.Contains("GUIText HelpText", s[2]);
		Assert.DoesNotContain("GUITexture MenuRoot", s[2]);
		Assert.Contains("spawning enemies for start of the game", s[2]);
		// The enemy walked up and hit: 15 damage, doubled for an enemy's weapon, through armour 16
		// is 30 / 4.
		Assert.Contains("] -7", s[3]);
		Assert.Contains("Round 1 Complete", s[3]);
		Assert.Contains("GUIText Score: Score: 100", s[3]);
		Assert.Contains("GUIText Gold: Gold: 100", s[3]);
		Assert.Contains("nHighscore = 100", s[3]);
		Assert.Contains("nGold = 100", s[3]);
		Assert.Contains("GUITexture BuildButton", s[3]);
		Assert.DoesNotContain("GUITexture FightButton", s[3]);
		// The countdown, then the second round: two enemies.
		string countdown = string.Concat(s.Skip(3).Take(6));
		Assert.Contains("Round 2 in: 2", countdown);
		Assert.Contains("Round 2 in: 1", countdown);
		Assert.Contains("Begin!", countdown);
		Assert.Equal(2, Regex.Matches(s[9], @"^Enemy\(Clone\) ", RegexOptions.Multiline).Count);
		// The build button: the menu returns and the player stands at the start again.
		Assert.Contains("GUITexture MenuRoot", s[10]);
		Assert.Contains("GUITexture FightButton", s[10]);
		Assert.DoesNotContain("GUITexture BuildButton", s[10]);
		Assert.DoesNotMatch(@"(?m)^Enemy\(Clone\) ", s[10]);
		Assert.Contains("Player (0.0, 0.0, 0.0) screen", s[10]);
		// The end of a game shows the more-apps button, hidden until then.
		Assert.DoesNotContain("GUITexture MoreApps", s[2]);
		Assert.Contains("GUITexture MoreApps", s[10]);
	}

	[Fact]
	public void WithoutArmourTheFirstHitKillsAndTheGameIsLost()
	{
		string output = Run(string.Empty, Start + "frames 100; " + string.Concat(Enumerable.Repeat("frames 20; screen; ", 6)) +
			"frames 80; screen; objects Player; objects Enemy(Clone); prefs");
		string[] s = After(output, "screen");
		// Armour 0 divides by zero: the first hit takes all the health.
		string fight = string.Concat(s.Skip(2).Take(6));
		Assert.Contains("] -2147483647", fight);
		Assert.Contains("Game Over!", fight);
		// Two seconds later the game ends: the build menu, the player back at the start.
		Assert.Contains("GUITexture MenuRoot", s[8]);
		Assert.Contains("GUITexture FightButton", s[8]);
		Assert.Contains("Player (0.0, 0.0, 0.0) screen", s[8]);
		Assert.DoesNotMatch(@"(?m)^Enemy\(Clone\) ", s[8]);
		Assert.DoesNotContain("nHighscore", s[8]);
	}

	[Fact]
	public void ADeadRobotSinksAndTakesNoInputAndAGrenadeHurtsOnlyOnce()
	{
		// Without armour the first hit kills; the dead robot tips over and sinks, the move pad
		// moves it no more. In the next game it walks again.
		string dead = Run(string.Empty, Start + "frames 170; screen; drag 100 100 100 180 30; objects Player; frames 90; " +
			Start + "drag 100 100 100 180 20; objects Player");
		Assert.Contains("Game Over!", After(dead, "screen")[2]);
		float[] body = Position(After(dead, "objects")[1]);
		Assert.True(body[1] < -0.3f && body[3] > 80, dead);
		Assert.True(Position(After(dead, "objects")[2])[2] > 0.3f, dead);
		// Seed 9 gives the enemy the grenade launcher: its grenade hits the robot and does no
		// splash damage to it on top.
		string grenade = Run(Armour, Start + "frames 145; screen", "9");
		Assert.Contains("UILabel PlayerHealth: 197/200", grenade);
	}

	[Fact]
	public void EachRoundEndsAfterItsKillsAndTiersPastTheTableKeepTheLastOne()
	{
		string output = Run(Armour, Start + "frames 60; " + HoldAttack + "2400; prefs");
		// Kills per round: 1, 2, 3 from the table, then 3 again; each kill is worth (tier + 1) x 100
		// with the tier held at the table's last entry.
		string[] rounds = output.Split("spawning enemies for next round");
		int[] kills = rounds.Select(r => Regex.Matches(r, "CharacterLife:EnemyKilled").Count).ToArray();
		Assert.True(kills.Length >= 5, output);
		Assert.Equal(new int[] { 1, 2, 3, 3 }, kills.Take(4).ToArray());
		int score = 100 + 400 + 900 * (kills.Length - 3) + 300 * kills[kills.Length - 1];
		Assert.Contains("nHighscore = " + score, output);
		Assert.Contains("nGold = " + score, output);
	}

	[Fact]
	public void TheGunRayFromTheScreenCentreKillsTheEnemyFarAhead()
	{
		// One-handed: the pistol and the three-shot gun; the gun shoots last, about 25 / 6.5 a shot.
		string output = Run(Armour + "i\tbFirstTime\t1\ni\tbOneHanded\t1\ni\tRightArmIndex\t1\n",
			Start + "frames 10; " + HoldAttack + "70; objects Enemy(Clone)");
		Assert.Contains("CharacterLife:EnemyKilled", output);
		Assert.True(Position(After(output, "objects")[1])[2] > 8, output);
	}

	[Fact]
	public void PowerUpsArePickedUpAndThePadsAndButtonsMoveTurnAndJump()
	{
		// Seed 7 rolls speed behind the player (0,0,-3) and cash to its left (-5,0,-3).
		string output = Run(Armour, Start + "frames 30; objects; drag 100 100 100 21 5; drag 100 21 100 21 45; objects Player; " +
			"drag 100 100 21 100 5; drag 21 100 21 100 130; objects Player; objects; prefs; " +
			"tap 550 185; frames 15; objects Player; frames 60; objects Player; drag 700 100 780 100 20; objects Player; objects marine", "7");
		string[] o = After(output, "objects");
		Assert.Matches(@"PowerupSpeed\(Clone\) \(0.0, 0.6, -3.0\)", o[1]);
		Assert.Matches(@"PowerupCash\(Clone\) \(-5.0, 0.0, -3.0\)", o[1]);
		// Walking back over the speed power-up: faster from there on.
		float[] back = Position(o[2]);
		Assert.InRange(back[2], -4.5f, -3.2f);
		// With the speed power-up the sideways walk over the cash runs 2.5 times as far.
		float[] left = Position(o[3]);
		Assert.True(left[0] < -10, o[3]);
		Assert.DoesNotMatch(@"Powerup\w+\(Clone\)", o[4]);
		Assert.Contains("nGold = 10", o[4]);
		// The jump button: up over 2 units (a fall, caught by the ground ray), then down again.
		Assert.True(Position(o[5])[1] > 1.5f, o[5]);
		Assert.InRange(Position(o[6])[1], 0, 0.1f);
		// The turn pad: a drag to its right edge turns the robot right.
		Assert.True(Position(o[7])[4] > 30, o[7]);
		// The model turns only with the robot.
		Assert.Equal(Regex.Match(o[7], @"rot \(.*?\)").Value, Regex.Match(o[8], @"Player/marine .*? (rot \(.*?\))").Groups[1].Value);
	}
}

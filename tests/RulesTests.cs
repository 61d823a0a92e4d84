/*
 * Checks the rank, XP and stats rules by calling GlobalManager and CharacterStats directly in this
 * process, with prefs kept in a temporary file of its own.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// Rules the jobs rest on, through the game's own classes in this process (prefs in a file of
/// the test's own).
/// </summary>
public class RulesTests
{
	/// <summary>
	/// Runs before the first test here, so the prefs path is set before any game code saves; the
	/// GUID keeps the file name unique.
	/// </summary>
	static RulesTests()
	{
		Environment.SetEnvironmentVariable("GAME_PREFS_FILE", Path.Combine(Path.GetTempPath(), "rules-" + Guid.NewGuid().ToString("N") + ".txt"));
	}

	[Fact]
	public void RankCountsOnlyThresholdsThatTheXpPasses()
	{
		// An XP equal to a threshold does not pass it: 2 stays at rank 1 and 3000 at 33, while 3
		// and 3001 move up one.
		Assert.Equal(1, GlobalManager.CalculateRankFromXP(0));
		Assert.Equal(1, GlobalManager.CalculateRankFromXP(2));
		Assert.Equal(2, GlobalManager.CalculateRankFromXP(3));
		Assert.Equal(33, GlobalManager.CalculateRankFromXP(3000));
		Assert.Equal(34, GlobalManager.CalculateRankFromXP(3001));
	}

	[Fact]
	public void BeatingAHigherRankEarnsTheDifferenceAndALowerOneEarnsOne()
	{
		GlobalManager.rankingXP = 10;
		GlobalManager.ranking = GlobalManager.CalculateRankFromXP(10);
		GlobalManager.enemyRank = GlobalManager.ranking + 6;
		Assert.Equal(6, GlobalManager.CalculateRank());
		Assert.Equal(16, PlayerPrefs.GetInt("rankingXP"));
		Assert.Equal(GlobalManager.CalculateRankFromXP(16), PlayerPrefs.GetInt("ranking"));

		// This continues from the 16 XP left above, so the one point for beating a lower rank
		// gives 17.
		GlobalManager.enemyRank = 1;
		Assert.Equal(1, GlobalManager.CalculateRank());
		Assert.Equal(17, GlobalManager.rankingXP);
	}

	[Fact]
	public void StatsAddUpOverTheActivePartsOnly()
	{
		GameObject robot = new GameObject("Robot");
		CharacterStats stats = robot.AddComponent<CharacterStats>();
		GameObject marine = new GameObject("marine");
		marine.transform.parent = robot.transform;
		float[] armour = { 10, 5, 100 };
		for (int i = 0; i < armour.Length; ++i)
		{
			GameObject part = new GameObject("part" + i);
			part.transform.parent = marine.transform;
			Stats partStats = part.AddComponent<Stats>();
			partStats.armor = armour[i];
			partStats.damage = 100;
			// The third part, with armour 100, is inactive, so armour adds up to 10 + 5 = 15.
			part.SetActive(i < 2);
		}
		stats.CalculateStats();
		Assert.Equal(15, stats.armor);
		Assert.Equal(20, stats.damage, 3);
		UnityEngine.Object.DestroyImmediate(robot);
	}
}

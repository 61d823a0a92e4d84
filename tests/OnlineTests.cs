using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

/// <summary>
/// Job 12: copies of the game (host processes, one device each) meet through the servers program
/// (SmartFox and web backend stand-ins), started here on free ports.
/// </summary>
public class OnlineTests
{
	static OnlineTests()
	{
		Environment.SetEnvironmentVariable("GAME_PREFS_FILE", Path.Combine(Path.GetTempPath(), "online-" + Guid.NewGuid().ToString("N") + ".txt"));
	}

	class Servers : ServersRun
	{
		// A copy of the game with 1000 gold and both armours on, on device "device" + name.
		public Task<string> Play(string name, int delayMs, string commands)
		{
			HostRun host = new HostRun { deviceId = "device" + name, proxy = Proxy };
			File.WriteAllText(host.Prefs, "i\tnGold\t1000\ni\tLeftArmorIndex\t1\ni\tRightArmorIndex\t1\n");
			Environment.SetEnvironmentVariable("SFS_PORT", sfsPort.ToString());
			return Task.Run(() => { Thread.Sleep(delayMs); return host.Run("frames 3; " + commands); });
		}

		public string HiScores()
		{
			HttpClient web = new HttpClient(new HttpClientHandler { Proxy = new WebProxy(Proxy), UseProxy = true });
			return web.PostAsync(GlobalManager.serverHighscoreURL, new StringContent("pw=x")).Result.Content.ReadAsStringAsync().Result;
		}
	}

	[Fact]
	public void TwoCopiesPlayAMatchAndTheSurvivorWins()
	{
		using (Servers servers = new Servers())
		{
			// Alice (user 1) makes the room and keeps hitting Bob (user 2), who steps back into reach.
			string attacks = string.Concat(Enumerable.Repeat("tap 550 80; wait 0.8; ", 16));
			Task<string> alice = servers.Play("A", 0, "type NetworkUsername Alice; click Online; click Bet100; wait 9; objects remote_2; objects ArmorL; screen; " + attacks + "objects remote_2; wait 3; screen; prefs");
			Task<string> bob = servers.Play("B", 1000, "type NetworkUsername Bob; click Online; click Bet100; wait 8; drag 100 100 100 40 20; wait 16; screen; prefs");
			string a = alice.Result, b = bob.Result;

			Assert.Contains("trying to create a room: deviceA", a);
			Assert.Contains("trying to join room: deviceA", b);
			// Each side sees the other with its name ("name"), its armour ("tu") and its moves ("t").
			Assert.Contains("remote_2/marine/ArmorL", a);
			Assert.Contains("TextMesh Name: Bob", a);
			string[] seen = a.Split('\n').Where(l => l.StartsWith("remote_2 (")).ToArray();
			Assert.Equal(2, seen.Length);
			Assert.NotEqual(seen[0].Substring(0, 30), seen[1].Substring(0, 30));
			Assert.DoesNotContain("Exception", a + b);

			// Alice's hits ("damaged") killed Bob: he lost his bet, she won three times hers.
			Assert.Contains("UILabel WinLoseTitle: You Win", a);
			Assert.Contains("UILabel Money: 300", a);
			Assert.Contains("UILabel WinLoseTitle: You Lost", b);
			Assert.DoesNotContain("UILabel DamageTaken: 0", b);
			Assert.Contains("UILabel Money: 0", b);
			// He paid his bet; his body, tipping over as he died, took the cash power-up.
			Assert.Contains("nGold = 910", b);
			Assert.Contains("{\"userName\":\"Alice\",\"matches\":1,\"wins\":1,\"level\":1}", servers.HiScores());
			Assert.Contains("{\"userName\":\"Bob\",\"matches\":1,\"wins\":0", servers.HiScores());
		}
	}

	[Fact]
	public void TheLobbyJoinsAnOpenRoomAndSkipsAFullOrLockedOne()
	{
		using (Servers servers = new Servers())
		{
			// A leaves before anyone comes; B then finds no room, C joins B; A, back, skips that room.
			Task<string> a = servers.Play("A", 0, "click Online; click Bet100; wait 1.5; click LobbyBack; wait 10; click Online; click Bet500; wait 2; screen");
			Task<string> b = servers.Play("B", 3000, "click Online; click Bet100; wait 10");
			Task<string> c = servers.Play("C", 4000, "click Online; click Bet100; wait 9");

			Assert.Contains("trying to create a room: deviceB", b.Result);
			Assert.Contains("trying to join room: deviceB", c.Result);
			Assert.Contains("EnterLobby: BeginGame", b.Result);
			Assert.Contains("EnterLobby: BeginGame", c.Result);
			string first = a.Result.Substring(0, a.Result.IndexOf("leaving lobby"));
			string second = a.Result.Substring(first.Length);
			Assert.Contains("trying to create a room: deviceA", first);
			Assert.Contains("trying to create a room: deviceA", second);
			Assert.DoesNotContain("trying to join", a.Result);
			// No match began for A, so no bet was charged.
			Assert.Contains("UILabel LobbyStatus: Waiting for players.", second);
			Assert.Contains("UILabel GoldLabel: Gold: 1000", second);
		}
	}

	[Fact]
	public void AKillCountsOncePerNameUntilTheNextGame()
	{
		GameObject counter = new GameObject("KillCounter");
		DamageSynchronizer damage = counter.AddComponent<DamageSynchronizer>();
		GlobalManager.EnemyKilled(100, "remote_2");
		GlobalManager.EnemyKilled(100, "remote_2");
		Assert.Equal(1, damage.nEnemiesKilled);
		GlobalManager.EnemyKilled(100, "remote_3");
		Assert.Equal(2, damage.nEnemiesKilled);
		GlobalManager.StartGame(0);
		Assert.Equal(0, damage.nEnemiesKilled);
		GlobalManager.EnemyKilled(100, "remote_2");
		Assert.Equal(1, damage.nEnemiesKilled);
		UnityEngine.Object.DestroyImmediate(counter);
	}
}

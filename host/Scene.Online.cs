using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Job 12, the online match: the bet buttons (RoomInfo), the matchmaking lobby (EnterLobby) with its
/// back button and Leave receiver (LeaveLobby, LeaveGame), the win/lose screen, NetworkController
/// under the GameState object (so it runs while a game runs), the synchronizers on the local player
/// and the remote player prefab that PlayerSpawnController copies as remote_&lt;id&gt;. The lobby reaches the SmartFox server stand-in on
/// 127.0.0.1 at SFS_PORT (default 9933).
/// </summary>
public static partial class Scene
{
	public static GameObject onlineButton, onlinePanel, lobby, winLose, networkController, remotePlayerPrefab;

	static partial void BuildOnline()
	{
		UIPlayTween Tween(GameObject button, GameObject target)
		{
			UIPlayTween tween = button.AddComponent<UIPlayTween>();
			tween.tweenTarget = target;
			return tween;
		}

		GameState game = gameState.GetComponent<GameState>();

		// `click Online` shows the bets; a bet (`click Bet100`) keeps its value and, with enough gold,
		// its tween opens the lobby 0.2 s later (RoomInfo re-sends OnClick once the tween is enabled).
		onlineButton = Obj("Online");
		onlineButton.AddComponent<UILabel>().text = "Online";
		onlinePanel = Obj("OnlinePanel");
		Tween(onlineButton, onlinePanel);
		Message(onlineButton, globalManager, "MultiPlayer");

		lobby = Obj("Lobby", onlinePanel);
		foreach (int bet in new int[] { 100, 500 })
		{
			GameObject button = Obj("Bet" + bet, onlinePanel);
			button.AddComponent<UILabel>().text = "Bet " + bet;
			RoomInfo info = button.AddComponent<RoomInfo>();
			info.betAmount = bet;
			// The tween comes first, so the first click finds it still disabled.
			info.tweens = new UIPlayTween[] { Tween(button, lobby) };
			Message(button, button, "SetData");
		}

		EnterLobby enter = lobby.AddComponent<EnterLobby>();
		int port;
		enter.port = int.TryParse(Environment.GetEnvironmentVariable("SFS_PORT"), out port) ? port : 9933;
		enter.zone = "BattleCraft";
		enter.player = player.transform;
		NetworkUsername name = UnityEngine.Object.FindObjectOfType<NetworkUsername>();
		enter.username = name != null ? name.username : Label("LobbyName", lobby);
		enter.statusMessage = Label("LobbyStatus", lobby);
		GameObject spawns = Obj("SpawnPoints");
		Obj("SpawnA", spawns, 0, 0, -1.5f);
		Obj("SpawnB", spawns, 0, 0, 1.5f);
		enter.spawnPointsRoot = spawns.transform;
		enter.playTweens = new UIPlayTween[] { Tween(lobby, lobby) };
		// `click LobbyBack`: Back hides the lobby, then sends Leave to backButton, which therefore
		// stays active outside the lobby: it logs out and goes back to single player.
		Message(Obj("LobbyBack", lobby), lobby, "Back");
		enter.backButton = Obj("OnlineLeave");
		LeaveLobby leave = enter.backButton.AddComponent<LeaveLobby>();
		leave.objects = new GameObject[] { globalManager };
		leave.objectsMessages = new string[] { "SinglePlayer" };
		enter.backButton.AddComponent<LeaveGame>();
		// Back and BeginGame turn these off again: first the lobby itself, then the bets.
		enter.activateOnEnable = new GameObject[] { lobby, onlinePanel };
		enter.deactivateOnEnable = new GameObject[] { menuRoot, onlineButton, fightButton };
		lobby.SetActive(false);
		onlinePanel.SetActive(false);

		// The match starts as a press on the fight button does; the result screen shows when it ends
		// (and when a single-player game is lost), and its OK button goes back to single player.
		enter.uiMessage = Message(lobby, fightButton, "OnClick");
		game.menu = new List<GameObject>(game.menu) { onlineButton }.ToArray();
		game.winlose = winLose = Obj("WinLose");

		WinLoseScreen screen = winLose.AddComponent<WinLoseScreen>();
		screen.titleLabel = Label("WinLoseTitle", winLose);
		screen.killsLabel = Label("Kills", winLose);
		screen.damageTakenLabel = Label("DamageTaken", winLose);
		screen.damageDealtLabel = Label("DamageDealt", winLose);
		screen.timeLabel = Label("Time", winLose);
		screen.moneyLabel = Label("Money", winLose);
		screen.xpLabel = Label("XP", winLose);
		screen.timeStat = GameObject.Find("FPS").GetComponent<FPSStorage>();
		GameObject ok = Obj("WinLoseOK", winLose);
		Activate(ok, winLose, false);
		Message(ok, globalManager, "SinglePlayer");
		winLose.SetActive(false);

		// The local player sends; every synchronizer is on its root, as the messages are sent there.
		Transform body = marine.transform;
		CharacterLife life = player.GetComponent<CharacterLife>();
		screen.damageStat = OnlineSynchronizers(player, body, life, player.GetComponent<Player>());
		player.AddComponent<NetworkTransformSender>();

		remotePlayerPrefab = RemotePlayerPrefab();

		// A child of GameState: switched on when a game starts, off when it ends.
		networkController = Obj("NetworkController", gameState);
		networkController.AddComponent<NetworkController>().game = game;
		PlayerSpawnController spawner = networkController.AddComponent<PlayerSpawnController>();
		spawner.localPlayer = player;
		spawner.remotePlayerPrefab = remotePlayerPrefab;
		networkController.SetActive(false);
	}

	static DamageSynchronizer OnlineSynchronizers(GameObject root, Transform body, CharacterLife life, Player script)
	{
		root.AddComponent<AnimationSynchronizer>().animators = body.GetComponentsInChildren<Animator>(true);
		StatsSynchronizer stats = root.AddComponent<StatsSynchronizer>();
		stats.trans = body;
		stats.life = life;
		stats.charStats = root.GetComponent<CharacterStats>();
		DamageSynchronizer damage = root.AddComponent<DamageSynchronizer>();
		damage.life = life;
		SoundSynchronizer sound = root.AddComponent<SoundSynchronizer>();
		sound.soundObject = root;
		AttackSynchronizer attack = root.AddComponent<AttackSynchronizer>();
		attack.trans = body;
		attack.player = script;
		root.AddComponent<ChildTransformsSynchronizer>().trans = body;
		root.AddComponent<OtherSynchronizer>();
		return damage;
	}

	/// <summary>
	/// The other player as this copy sees it: tagged like the enemies the local weapons hit, with
	/// copies of the local parts (switched on by ChildTransformsSynchronizer) whose weapons only show.
	/// </summary>
	static GameObject RemotePlayerPrefab()
	{
		GameObject remote = new GameObject("RemotePlayer");
		Resources.Register("Prefabs/RemotePlayer", remote);
		remote.tag = "enemy";
		remote.AddComponent<BoxCollider>().size = new Vector3(1, 2, 1);
		remote.GetComponent<BoxCollider>().center = new Vector3(0, 1, 0);
		remote.AddComponent<Rigidbody>().isKinematic = true;
		remote.AddComponent<AudioSource>();
		remote.AddComponent<CharacterStats>();
		CharacterLife life = remote.AddComponent<CharacterLife>();
		life.health = 200;
		life.deathSound = Clip("death");
		remote.AddComponent<NetworkTransformReceiver>();
		remote.AddComponent<RemotePlayerController>();

		GameObject body = Obj("marine", remote);
		body.AddComponent<Animator>();
		Material gear = new Material { name = "RemoteGear" }, skin = new Material { name = "RemoteSkin" };
		Obj("Body", body).AddComponent<MeshRenderer>().sharedMaterials = new Material[] { gear, skin };
		foreach (GameObject part in parts.Values)
		{
			GameObject copy = (GameObject)UnityEngine.Object.Instantiate(part);
			copy.name = part.name;
			copy.transform.parent = body.transform;
			copy.transform.localPosition = part.transform.localPosition;
			if (copy.GetComponent<Animations>() != null)
				copy.GetComponent<Animations>().isPlayer = false;
			if (copy.GetComponent<WeaponAttack>() != null)
			{
				copy.GetComponent<WeaponAttack>().isPlayer = false;
				copy.GetComponent<WeaponAttack>().targetTag = "Player";
			}
		}

		// Player is only here for its PlaySound/StopSound, which SoundSynchronizer sends to soundObject.
		Player script = remote.AddComponent<Player>();
		script.enabled = false;
		script.jetpackFlameLeft = Obj("JetpackL", remote);
		script.jetpackFlameRight = Obj("JetpackR", remote);
		script.jetpackSound = Clip("jetpack");
		script.jetpackFlameLeft.SetActive(false);
		script.jetpackFlameRight.SetActive(false);
		OnlineSynchronizers(remote, body.transform, life, script);
		remote.GetComponent<OtherSynchronizer>().gearMats = new Material[] { gear };
		remote.GetComponent<OtherSynchronizer>().skinMats = new Material[] { skin };
		TextMesh nameText = Obj("Name", remote, 0, 2.3f, 0).AddComponent<TextMesh>();
		remote.GetComponent<SoundSynchronizer>().textName = nameText;
		return remote;
	}
}

using UnityEngine;

/// <summary>
/// Job 9, the single-player fight: GameState with its HUD, help screen, fight and build buttons;
/// the Player script with its touch controls; the Enemy prefab with the gear it rolls; grenade and
/// rocket prefabs; power-up spawners (children of GameState, so they run only while a game does).
/// The win/lose screen GameState shows when a game is lost is the online match's (Scene.Online.cs).
/// Layout: fight button 410,400 in the menu row; in a game the build button 720,400, the move pad
/// 20,20 and the turn pad 620,20 (160x160 each), attack 500,30 (100x100) and jump 500,150 (100x70).
/// </summary>
public static partial class Scene
{
	public static GameObject gameState, fightButton, buildButton;

	static partial void BuildFight()
	{
		// The box rests 5 cm lower than the robot's origin, so its ground ray starts above the ground;
		// a trigger below the feet (Ignore Raycast, so no sweep or ray meets it) is what the jump's
		// explosion force, centred 3 below and 1 behind, reaches.
		player.GetComponent<BoxCollider>().center = new Vector3(0, 0.95f, 0);
		player.GetComponent<Rigidbody>().mass = 100;
		GameObject feet = Obj("Feet", player, 0, -1.1f, 0);
		feet.layer = 2;
		feet.AddComponent<BoxCollider>().isTrigger = true;

		Player p = player.AddComponent<Player>();
		p.enabled = false;
		p.rotPlayerScript = player.GetComponent<RotatePlayer>();
		p.playerCamera = mainCamera.transform;
		p.jetpackSound = Clip("jetpack");
		p.jetpackFlameLeft = Obj("JetpackFlameL", player, -0.3f, 1.2f, -0.5f);
		p.jetpackFlameRight = Obj("JetpackFlameR", player, 0.3f, 1.2f, -0.5f);
		p.jetpackFlameLeft.SetActive(false);
		p.jetpackFlameRight.SetActive(false);
		p.crosshair = Obj("Crosshair");
		Button2D(p.crosshair, 390, 230, 20, 20);
		p.crosshair.SetActive(false);
		p.attackButton = Tex("GUI/Attack");
		p.jumpButton = Tex("GUI/Jump");
		p.leftAnalog = Control("LeftAnalog", null, 20, 20, 160, 160, TouchControl.eControl.MOVE);
		p.rightAnalog = Control("RightAnalog", null, 620, 20, 160, 160, TouchControl.eControl.ROTATE);
		p.rightAnalog.GetComponent<TouchControl>().speed = new Vector2(90, 45);
		Control("Attack", p.rightAnalog, 500, 30, 100, 100, TouchControl.eControl.ATTACK);
		Control("Jump", p.rightAnalog, 500, 150, 100, 70, TouchControl.eControl.JUMP);
		p.leftAnalog.SetActive(false);
		p.rightAnalog.SetActive(false);

		// The player's weapons: trails, muzzle flashes and shot timings.
		foreach (string name in new string[] { "Sword2H", "Flamethrower", "Pistol_01", "SwordL", "GunR" })
			Arm(parts[name].GetComponent<WeaponAttack>(), 0);
		parts["GunR"].GetComponent<WeaponAttack>().objectSpawnDelays = new float[] { 0, 0.1f, 0.2f };

		gameState = Obj("GameState");
		GameState gs = gameState.AddComponent<GameState>();
		gs.playerScript = p;
		gs.rotatePlayerScript = p.rotPlayerScript;
		gs.player = player.transform;
		gs.spawnPoint = Obj("PlayerSpawn", null, 0, 0.05f, 0).transform;
		gs.cam = gs.cameraTrans = mainCamera.transform;
		// The camera's place behind the player in a game: high enough that the gun ray from the
		// screen centre passes over the robot's head.
		gs.cameraPref = Obj("CameraPref", null, 0, 3, -5).transform;
		gs.cameraPref.localRotation = Quaternion.Euler(8, 0, 0);
		Zoom zoom = mainCamera.GetComponent<Zoom>();
		gs.menu = new GameObject[] { menuRoot, zoom.zoomIn.gameObject, zoom.zoomOut.gameObject, storeButton };

		GameObject spawns = Obj("EnemySpawns");
		Obj("EnemySpawn1", spawns, -3, 0.05f, 12);
		Obj("EnemySpawn2", spawns, 3, 0.05f, 12);
		Obj("EnemySpawn3", spawns, 0, 0.05f, 15);
		Obj("EnemySpawn4", spawns, -8, 0.05f, 9);
		Obj("EnemySpawn5", spawns, 8, 0.05f, 9);
		gs.rootEnemySpawnLocation = spawns.transform;
		gs.numEnemiesPerTier = new int[] { 1, 2, 3 };
		gs.enemyPref = EnemyPrefab();

		gs.playerHUD = Obj("PlayerHUD");
		gs.score = Text("Score", gs.playerHUD, 0.02f, 0.95f);
		gs.highscore = Text("Highscore", gs.playerHUD, 0.02f, 0.9f);
		gs.goldText = Text("Gold", gs.playerHUD, 0.02f, 0.85f);
		gs.playerHUD.SetActive(false);
		gs.playerHealth = Obj("PlayerHealth");
		CharacterLife life = player.GetComponent<CharacterLife>();
		life.healthSlider = gs.playerHealth.AddComponent<UISlider>();
		life.healthTextLabel = gs.playerHealth.AddComponent<UILabel>();
		gs.playerHealth.SetActive(false);

		gs.countdown3 = Clip("countdown3");
		gs.countdown2 = Clip("countdown2");
		gs.countdown1 = Clip("countdown1");
		gs.MogaPocket = Tex("GUI/MogaPocket");
		gs.MogaPro = Tex("GUI/MogaPro");
		gs.HelpScreen = Obj("HelpScreen");
		Button2D(gs.HelpScreen, 100, 60, 600, 360);
		Text("HelpText", gs.HelpScreen, 0.5f, 0.5f).text = "Left pad: move. Right pad: turn. Attack and Jump buttons. Tap to begin!";
		gs.HelpScreen.SetActive(false);

		gs.fightButton = fightButton = Obj("FightButton");
		Button2D(fightButton, 410, 400, 100, 70);
		fightButton.AddComponent<FightButton>();
		gs.buildButton = buildButton = Obj("BuildButton");
		Button2D(buildButton, 720, 400, 70, 70);
		buildButton.AddComponent<BuildButton>();
		buildButton.SetActive(false);

		// Power-ups, one prefab a kind in Powerup.ePowerup order.
		string[] kinds = { "PowerupHealth", "PowerupSpeed", "PowerupDamage", "PowerupCash" };
		GameObject[] powerups = new GameObject[kinds.Length];
		for (int i = 0; i < kinds.Length; i++)
		{
			powerups[i] = Prefab(kinds[i]);
			powerups[i].tag = "powerup";
			powerups[i].AddComponent<SphereCollider>().isTrigger = true;
			powerups[i].AddComponent<PowerupChild>().pickupSound = Clip("pickup");
		}
		Obj("PowerupSpawner1", gameState, 0, 0, -3).AddComponent<Powerup>().powerups = powerups;
		Obj("PowerupSpawner2", gameState, -5, 0, -3).AddComponent<Powerup>().powerups = powerups;
		foreach (Transform spawner in gameState.transform)
			spawner.gameObject.SetActive(false);
	}

	static GameObject Control(string name, GameObject parent, float x, float y, float w, float h, TouchControl.eControl control)
	{
		GameObject go = Obj(name, parent);
		Button2D(go, x, y, w, h);
		go.AddComponent<TouchControl>().control = control;
		return go;
	}

	static GUIText Text(string name, GameObject parent, float x, float y)
	{
		GameObject go = Obj(name, parent, x, y, 0);
		return go.AddComponent<GUIText>();
	}

	/// <summary>
	/// A prefab template: Instantiate copies it.
	/// </summary>
	static GameObject Prefab(string name)
	{
		GameObject prefab = new GameObject(name);
		Resources.Register("Prefabs/" + name, prefab);
		return prefab;
	}

	/// <summary>
	/// Fills in what each kind of weapon reads: the trail for a sword, the flame object for the
	/// flamethrower, the flash, spawn point and shot timings for guns and launchers.
	/// </summary>
	static GameObject muzzleFlash;

	static void Arm(WeaponAttack weapon, float shotDelay)
	{
		weapon.baseTrail = weapon.gameObject;
		weapon.tailTrail = weapon.collisionPoint.gameObject;
		weapon.objectSpawnLocation = weapon.collisionPoint;
		weapon.objectSpawnDelays = new float[] { shotDelay };
		weapon.hitEnemy = Clip("hit_enemy");
		if (weapon.bFlamethrower)
		{
			weapon.muzzleFlash = Obj("Flame", weapon.collisionPoint.gameObject);
			weapon.muzzleFlash.SetActive(false);
		}
		else
		{
			if (muzzleFlash == null)
				muzzleFlash = Prefab("MuzzleFlash");
			weapon.muzzleFlash = muzzleFlash;
		}
	}

	/// <summary>
	/// One part of the enemy's gear. Stats take the part's values from GlobalManager's tables by the
	/// part's name, so the launchers carry the names of the two guns.
	/// </summary>
	static GameObject Gear(GameObject model, string name, string attack = null, float range = 0)
	{
		GameObject part = Obj(name, model);
		part.AddComponent<Stats>().isPlayer = false;
		if (attack != null)
		{
			GameObject tip = Obj("Tip", part, 0, 1.2f, 0.8f);
			tip.AddComponent<MeleeWeaponTrail>();
			Animations anims = part.AddComponent<Animations>();
			anims.isPlayer = false;
			anims.idle = "idle";
			anims.walk = "walk";
			anims.jump = "jump";
			anims.attackL = attack;
			anims.attackR = string.Empty;
			anims.attackDistanceMax = range;
			WeaponAttack weapon = part.AddComponent<WeaponAttack>();
			weapon.isPlayer = false;
			weapon.targetTag = "Player";
			weapon.collisionPoint = tip.transform;
			weapon.sounds = new AudioClip[] { Clip(name + "_attack") };
		}
		return part;
	}

	static GameObject EnemyPrefab()
	{
		GameObject enemy = Prefab("Enemy");
		enemy.tag = "enemy";
		BoxCollider box = enemy.AddComponent<BoxCollider>();
		box.center = new Vector3(0, 1, 0);
		box.size = new Vector3(1, 2, 1);
		enemy.AddComponent<Rigidbody>().isKinematic = true;
		enemy.AddComponent<NavMeshAgent>();
		enemy.AddComponent<AudioSource>();
		enemy.AddComponent<CharacterStats>();
		CharacterLife life = enemy.AddComponent<CharacterLife>();
		life.health = 30;
		life.deathSound = Clip("enemy_death");
		Enemy e = enemy.AddComponent<Enemy>();

		GameObject model = Obj("marine", enemy);
		e.anims = new Animator[] { model.AddComponent<Animator>() };
		Obj("Bip01", model);
		GameObject body = Obj("Body", model);
		MeshRenderer renderer = body.AddComponent<MeshRenderer>();
		renderer.sharedMaterial = new Material();
		e.renderers = new Renderer[] { renderer };
		e.thingsToEnable = new GameObject[] { body };
		e.randomSkins = new Texture2D[] { Tex("Textures/GladiatorSkinFree/warbot-02"), Tex("Textures/GladiatorSkinFree/warbot-03") };

		e.weapons1h = new GameObject[] { Gear(model, "SwordL", "attackL", 2.5f), Gear(model, "Pistol_01", "attackPistol", 3), Gear(model, "GunR", "attackR", 3) };
		e.weaponOffhand = new GameObject[0];
		e.weapons2h = new GameObject[] { Gear(model, "Sword2H", "attack2H", 2.5f), Gear(model, "Flamethrower", "attackFlame", 3) };
		e.weapons1h[0].GetComponent<WeaponAttack>().bMelee = true;
		e.weapons2h[0].GetComponent<WeaponAttack>().bMelee = true;
		e.weapons2h[1].GetComponent<WeaponAttack>().bFlamethrower = true;
		foreach (GameObject weapon in e.weapons1h)
			Arm(weapon.GetComponent<WeaponAttack>(), 0.3f);
		foreach (GameObject weapon in e.weapons2h)
			Arm(weapon.GetComponent<WeaponAttack>(), 0.3f);

		WeaponAttack grenades = e.weapons1h[1].GetComponent<WeaponAttack>();
		grenades.grenadeLauncher = true;
		grenades.objectToSpawn = Projectile("Grenade", false, 2.5f);
		WeaponAttack rockets = e.weapons1h[2].GetComponent<WeaponAttack>();
		rockets.rocketLauncher = true;
		rockets.objectToSpawn = Projectile("Rocket", true, 1);

		e.helmet = new GameObject[] { Gear(model, "Helmet") };
		e.armorsL = new GameObject[] { Gear(model, "ArmorL") };
		e.armorsR = new GameObject[] { Gear(model, "ArmorR") };
		return enemy;
	}

	static GameObject Projectile(string name, bool rocket, float mass)
	{
		GameObject shell = Prefab(name);
		shell.AddComponent<SphereCollider>().radius = 0.15f;
		Rigidbody body = shell.AddComponent<Rigidbody>();
		body.mass = mass;
		body.useGravity = !rocket;
		Grenade grenade = shell.AddComponent<Grenade>();
		grenade.bRocket = rocket;
		grenade.forwardForce = 20;
		grenade.explosion = Prefab(name + "Explosion");
		GameObject sound = Prefab(name + "ExplosionSound");
		sound.AddComponent<AudioSource>().clip = Clip("explosion");
		grenade.explosionSound = sound.AddComponent<SpawnSound>();
		return shell;
	}
}

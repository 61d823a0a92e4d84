using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game scene, built in code: the objects, components and field values a scene file would
/// hold, with blank placeholder art. The host runs it; the tests build it through the host.
/// Screen points are the engine's (origin bottom-left) on the default 800x480 screen.
/// </summary>
public static partial class Scene
{
	public const int PartButtonLayer = 8;

	public static GameObject globalManager, player, marine, menuRoot, mainCamera, cursor, collisionNodes;
	public static GameObject menuTwoHand, menuLeftArm, menuRightArm, menuHelmet, menuLeftArmor, menuRightArmor, menuSkin;
	public static readonly Dictionary<string, GameObject> parts = new Dictionary<string, GameObject>();
	static TextMesh statText;

	public static void Build()
	{
		Engine.Loading = true;
		BuildGlobals();
		BuildWorld();
		BuildPlayer();
		BuildMenu();
		BuildStore();
		BuildFight();
		BuildProfile();
		BuildOnline();
		BuildLan();
		BuildExtras();
		Engine.Loading = false;
	}

	// Each job's part of the scene lives in its own file (Scene.Store.cs, Scene.Fight.cs, ...).
	static partial void BuildStore();
	static partial void BuildFight();
	static partial void BuildProfile();
	static partial void BuildOnline();
	static partial void BuildLan();
	static partial void BuildExtras();

	public static GameObject Obj(string name, GameObject parent = null, float x = 0, float y = 0, float z = 0)
	{
		GameObject go = new GameObject(name);
		if (parent != null)
			go.transform.parent = parent.transform;
		go.transform.localPosition = new Vector3(x, y, z);
		return go;
	}

	public static Texture2D Tex(string path)
	{
		return (Texture2D)Resources.Load(path, typeof(Texture2D));
	}

	public static AudioClip Clip(string name)
	{
		AudioClip clip = new AudioClip();
		clip.name = name;
		return clip;
	}

	/// <summary>
	/// A GUITexture button covering a screen rect (x, y from the bottom-left corner).
	/// </summary>
	public static GUITexture Button2D(GameObject go, float x, float y, float w, float h)
	{
		// Scale 1 at the origin covers the screen centred on its lower-left corner; the inset moves
		// and shrinks that to the rect, and children keep their own 3D placement.
		GUITexture tex = go.AddComponent<GUITexture>();
		tex.texture = Tex("GUI/" + go.name);
		tex.pixelInset = new Rect(x + Screen.width * 0.5f, y + Screen.height * 0.5f, w - Screen.width, h - Screen.height);
		return tex;
	}

	public static UILabel Label(string name, GameObject parent, string text = "")
	{
		UILabel label = Obj(name, parent).AddComponent<UILabel>();
		label.text = text;
		return label;
	}

	/// <summary>
	/// An NGUI button that switches target on or off when clicked.
	/// </summary>
	public static void Activate(GameObject button, GameObject target, bool state)
	{
		UIButtonActivate activate = button.AddComponent<UIButtonActivate>();
		activate.target = target;
		activate.state = state;
	}

	/// <summary>
	/// An NGUI button that sends functionName to target when clicked.
	/// </summary>
	public static UIButtonMessage Message(GameObject button, GameObject target, string functionName)
	{
		UIButtonMessage message = button.AddComponent<UIButtonMessage>();
		message.target = target;
		message.functionName = functionName;
		return message;
	}

	public static GUIStyle Style()
	{
		GUIStyle style = new GUIStyle();
		style.font = new Font();
		return style;
	}

	static DoubleArray Table(int first)
	{
		DoubleArray table = new DoubleArray();
		table.arr = new int[11];
		for (int i = 0; i < table.arr.Length; ++i)
			table.arr[i] = first + first * i / 2;
		return table;
	}

	static void BuildGlobals()
	{
		globalManager = Obj("GlobalManager");
		GlobalManager gm = globalManager.AddComponent<GlobalManager>();
		gm.s_healthUpgrades = new int[] { 200, 250, 300, 350, 400, 500 };
		gm.s_speedUpgrades = new float[] { 1.0f, 1.1f, 1.2f, 1.3f, 1.4f };
		// Awake drops the fourth damage table (a retired weapon), so the two lists line up after it.
		gm.s_weaponUpgradePlayerPrefs = new string[] { "Sword2H", "Flamethrower", "Pistol_01", "SwordL", "GunR" };
		gm.s_weaponUpgradeStoreNames = new string[] { "Great Sword", "Flamethrower", "Pistol", "Sword", "Gun" };
		gm.s_damageUpgrades = new DoubleArray[] { Table(60), Table(40), Table(20), Table(1), Table(30), Table(25) };
		gm.s_weaponUpgradeTextures = new Texture2D[] { Tex("Store/Sword2H"), Tex("Store/Flamethrower"), Tex("Store/Pistol_01"), Tex("Store/SwordL"), Tex("Store/GunR") };
		gm.s_armorUpgradePlayerPrefs = new string[] { "Helmet", "ArmorL", "ArmorR" };
		gm.s_armorUpgradeStoreNames = new string[] { "Helmet", "Left Armour", "Right Armour" };
		gm.s_armorUpgrades = new DoubleArray[] { Table(10), Table(8), Table(8) };
		gm.s_armorUpgradeTextures = new Texture2D[] { Tex("Store/Helmet"), Tex("Store/ArmorL"), Tex("Store/ArmorR") };

		GameObject ads = Obj("AdsManager");
		ads.tag = "AdsManager";
		ads.AddComponent<AdsManager>();

		Obj("FPS").AddComponent<FPSStorage>();

		cursor = Obj("Cursor");
		ControllerMenuManager cmm = cursor.AddComponent<ControllerMenuManager>();
		cmm.cursor = Tex("GUI/cursor");

		GUIManager gui = Obj("GUIManager").AddComponent<GUIManager>();
		gui.buttonStyle = Style();
		gui.labelStyle = Style();
		gui.largerFont = new Font();
		gui.defaultButtonSize = new Vector2(20, 10);
		gui.s_controllerManager = cmm;

		GameObject sound = Obj("SoundManager");
		sound.AddComponent<AudioSource>();
		SoundManager sm = sound.AddComponent<SoundManager>();
		sm.clickSound = Clip("click");
		sm.backgroundMusicBuild = Clip("music_build");
		sm.backgroundMusicGame = Clip("music_game");
		sm.gameover = Clip("gameover");
		sm.playerSource = sound.AddComponent<AudioSource>();

		Text2DSpawn spawn = Obj("Text2DSpawn").AddComponent<Text2DSpawn>();
		spawn.alertIMG = Tex("GUI/alert");
		spawn.textFont = new Font();
	}

	static void BuildWorld()
	{
		GameObject ground = Obj("Ground", null, 0, -0.5f, 0);
		ground.transform.localScale = new Vector3(200, 1, 200);
		ground.AddComponent<BoxCollider>();

		mainCamera = Obj("Main Camera", null, 0, 1.2f, -6);
		mainCamera.tag = "MainCamera";
		Camera cam = mainCamera.AddComponent<Camera>();
		cam.fieldOfView = 60;
		mainCamera.AddComponent<AudioListener>();
		MyInputBehavior input = mainCamera.AddComponent<MyInputBehavior>();
		input.cam = cam;
		Zoom zoom = mainCamera.AddComponent<Zoom>();
		zoom.zoomIn = Button2D(Obj("ZoomIn"), 740, 300, 50, 50);
		zoom.zoomOut = Button2D(Obj("ZoomOut"), 740, 240, 50, 50);
		cursor.GetComponent<ControllerMenuManager>().camera3D = cam;

		GameObject demo = Obj("DemoCamera", null, 0, 10, -10);
		demo.AddComponent<DemoCameraController>().cameraType = DemoCameraController.CameraType.xz;
	}

	static GameObject Part(string name, float damage, float armor, int pack)
	{
		GameObject part = Obj(name, marine);
		part.AddComponent<BoxCollider>().size = new Vector3(0.3f, 0.3f, 0.3f);
		part.GetComponent<BoxCollider>().enabled = false;
		Stats stats = part.AddComponent<Stats>();
		stats.damage = damage;
		stats.armor = armor;
		// Its "Damage:" / "Armor:" labels are copies of one TextMesh template, kept under the part.
		stats.text = statText;
		stats.statNode = Obj("StatNode", part).transform;
		CustomPart custom = part.AddComponent<CustomPart>();
		custom.packNumber = pack;
		custom.price = 1000;
		part.SetActive(false);
		parts[name] = part;
		return part;
	}

	static GameObject Weapon(string name, float damage, int pack, string attack)
	{
		GameObject part = Part(name, damage, 0, pack);
		GameObject tip = Obj("Tip", part, 0, 0, 1);
		tip.AddComponent<MeleeWeaponTrail>();
		Animations anims = part.AddComponent<Animations>();
		anims.idle = "idle";
		anims.walk = "walk";
		anims.jump = "jump";
		anims.attackL = attack;
		anims.attackR = attack;
		anims.attackDistanceMin = 0.1f;
		anims.attackDistanceMax = 1.5f;
		WeaponAttack weapon = part.AddComponent<WeaponAttack>();
		weapon.collisionPoint = tip.transform;
		weapon.targetTag = "enemy";
		weapon.sounds = new AudioClip[] { Clip(name + "_attack") };
		if (name == "Flamethrower")
			weapon.bFlamethrower = true;
		else if (name == "GunR" || name == "Pistol_01")
			weapon.bRange = true;
		else
			weapon.bMelee = true;
		return part;
	}

	static void BuildPlayer()
	{
		player = Obj("Player");
		player.tag = "Player";
		player.AddComponent<BoxCollider>().size = new Vector3(1, 2, 1);
		player.GetComponent<BoxCollider>().center = new Vector3(0, 1, 0);
		Rigidbody body = player.AddComponent<Rigidbody>();
		body.isKinematic = true;
		player.AddComponent<AudioSource>();
		player.AddComponent<CharacterStats>();
		CharacterLife life = player.AddComponent<CharacterLife>();
		life.isPlayer = true;
		life.health = 200;
		life.deathSound = Clip("death");
		player.AddComponent<RotatePlayer>();

		marine = Obj("marine", player);
		statText = Prefab("StatText").AddComponent<TextMesh>();
		statText.gameObject.AddComponent<MeshRenderer>();
		Animator animator = marine.AddComponent<Animator>();
		GameObject body3D = Obj("Body", marine);
		body3D.AddComponent<MeshRenderer>().sharedMaterial = new Material();

		Weapon("Sword2H", 150, 0, "attack2H");
		Weapon("Flamethrower", 120, 1, "attackFlame");
		Weapon("Pistol_01", 60, 0, "attackPistol");
		Weapon("SwordL", 80, 1, "attackL");
		Weapon("GunR", 70, 1, "attackR");
		Part("Helmet", 0, 10, 0);
		Part("ArmorL", 0, 8, 1);
		Part("ArmorR", 0, 8, 1);

		// One node a part, named after it: a strip switches the old part's node off and the new one's on.
		collisionNodes = Obj("CollisionNodes", player);
		foreach (string name in parts.Keys)
			Obj(name, collisionNodes).SetActive(false);

		BuildPlayer build = player.AddComponent<BuildPlayer>();
		build.bIsPlayer = true;
		build.animators = new Animator[] { animator };
		build.BodyWithTexture = body3D;
	}

	static GameObject PartButton(string name, GameObject parent, float x, float y, GameObject scrollbar, params GameObject[] objects)
	{
		GameObject button = Obj(name, parent, x, y, -2);
		button.layer = PartButtonLayer;
		button.AddComponent<BoxCollider>().size = new Vector3(0.5f, 0.5f, 0.1f);
		if (scrollbar != null)
		{
			SpawnScrollbar spawn = button.AddComponent<SpawnScrollbar>();
			spawn.cam = mainCamera.GetComponent<Camera>();
			spawn.scrollbar = scrollbar;
			spawn.optionalPassInObjects = objects;
			spawn.optionalPassInCollisionNodes = new GameObject[] { collisionNodes };
			spawn.layerNum = PartButtonLayer;
		}
		return button;
	}

	/// <summary>
	/// A PartsScroll prefab: Instantiate copies it when its button is tapped.
	/// </summary>
	static GameObject PartsStrip(string name, string pref)
	{
		GameObject prefab = new GameObject(name);
		Resources.Register("Prefabs/" + name, prefab);
		PartsScroll strip = prefab.AddComponent<PartsScroll>();
		strip.optionsSkin = new GUISkin();
		strip.rowSelectedStyle = Style();
		strip.textureFolder = "Icons/";
		strip.itemName = name;
		strip.partPlayerPref = pref;
		strip.lockImages = new Texture2D[] { Tex("GUI/lock"), Tex("GUI/lock") };
		strip.backgroundImage = Tex("GUI/stripBG");
		strip.noneObject = Tex("GUI/none");
		// Sizes are fractions of the screen, rows are pixels: a strip along the bottom edge. A tap
		// finds its row by windowMargin, so it equals windowLoc.x: rows 0, 1, ... start at x 48, 148, ...
		strip.rowSize = new Vector2(100, 100);
		strip.windowMargin = new Vector2(0.05f, 0.01f);
		strip.listMargin = new Vector2(0.01f, 0.01f);
		strip.windowSize = new Vector2(0.9f, 0);
		strip.windowLoc = new Vector2(0.05f, 1);
		return prefab;
	}

	/// <summary>
	/// The TextureScroll prefab of the body's skins: the free folder first, then the store's pack.
	/// Its preview maker (a camera over a model) hands back cached previews from Textures/Cache.
	/// </summary>
	static GameObject SkinStrip(Material body)
	{
		GameObject maker = new GameObject("SkinPreview");
		Resources.Register("Prefabs/SkinPreview", maker);
		maker.AddComponent<Camera>();
		CreateMinecraftTexture create = maker.AddComponent<CreateMinecraftTexture>();
		create.fScreenPercentX = create.fScreenPercentY = 0.25f;
		create.skins = new List<Texture2D>();
		GameObject model = Obj("Model", maker, 0, 0, 2);
		// The skin's model is on screen only while its strip is open: a one-finger drag spins it.
		model.AddComponent<ModelSpin>();
		model.AddComponent<MeshRenderer>().sharedMaterial = new Material();
		create.matsToChange = new Renderer[] { model.renderer };

		GameObject prefab = new GameObject("Skin");
		Resources.Register("Prefabs/Skin", prefab);
		TextureScroll strip = prefab.AddComponent<TextureScroll>();
		strip.optionsSkin = new GUISkin();
		strip.rowSelectedStyle = Style();
		strip.folders = new string[] { "Textures/GladiatorSkinFree", "Textures/GladiatorSkinPack1" };
		strip.prefToUnlock = new string[] { "GladiatorSkinFree", "GladiatorSkinPack1" };
		strip.itemPref = maker;
		strip.lockImage = Tex("GUI/lock");
		strip.backgroundImage = Tex("GUI/stripBG");
		strip.matsToChange = new Material[] { body };
		strip.prefName = "GearSkin";
		strip.rowSize = new Vector2(100, 100);
		strip.windowMargin = new Vector2(0.05f, 0.01f);
		strip.listMargin = new Vector2(0.01f, 0.01f);
		strip.windowSize = new Vector2(0.9f, 0);
		strip.windowLoc = new Vector2(0.05f, 1);
		return prefab;
	}

	static void BuildMenu()
	{
		// MenuRoot's own button opens the build, character and store entries; each opens its own.
		menuRoot = Obj("MenuRoot");
		Button2D(menuRoot, 10, 400, 70, 70);
		menuRoot.AddComponent<Menu3DContainer>();
		menuRoot.AddComponent<MenuRoot>();

		GameObject build = Obj("BuildMenu", menuRoot);
		Button2D(build, 90, 400, 70, 70);
		build.AddComponent<Menu3DContainer>();

		menuTwoHand = PartButton("2H", build, -1.6f, 2.1f, PartsStrip("2H", "TwoHandIndex"), parts["Sword2H"], parts["Flamethrower"]);
		menuLeftArm = PartButton("LeftArm", build, -1.6f, 1.3f, PartsStrip("LeftArm", "LeftArmIndex"), parts["Pistol_01"], parts["SwordL"]);
		menuRightArm = PartButton("RightArm", build, 1.6f, 1.3f, PartsStrip("RightArm", "RightArmIndex"), null, parts["GunR"]);
		menuHelmet = PartButton("Head", build, 0, 2.4f, PartsStrip("Head", "HelmetIndex"), null, parts["Helmet"]);
		menuLeftArmor = PartButton("LArmor", build, -1.6f, 0.5f, PartsStrip("LArmor", "LeftArmorIndex"), null, parts["ArmorL"]);
		menuRightArmor = PartButton("RArmor", build, 1.6f, 0.5f, PartsStrip("RArmor", "RightArmorIndex"), null, parts["ArmorR"]);
		GameObject body = player.GetComponent<BuildPlayer>().BodyWithTexture;
		menuSkin = PartButton("Skin", build, 1.6f, 2.1f, SkinStrip(body.renderer.sharedMaterial));
		menuSkin.GetComponent<SpawnScrollbar>().optionalPassInObject = body;

		// The mode buttons: one-handed shows the two arm buttons, two-handed the 2H button.
		OneHandMenu one = PartButton("OneHand", build, -0.6f, -0.4f, null).AddComponent<OneHandMenu>();
		TwoHandMenu two = PartButton("TwoHand", build, 0.6f, -0.4f, null).AddComponent<TwoHandMenu>();
		one.cam = two.cam = mainCamera.GetComponent<Camera>();
		one.LeftArm = two.LeftArm = menuLeftArm;
		one.RightArm = two.RightArm = menuRightArm;
		one.TwoHand = two.TwoHand = menuTwoHand;
		one.twoHandScript = two.twoHandScript = menuTwoHand.GetComponent<SpawnScrollbar>();
		one.oneHandLeft = two.oneHandLeft = menuLeftArm;
		one.oneHandRight = two.oneHandRight = menuRightArm;
		one.colliderForTwoHand = two.colliderForTwoHand = menuTwoHand.GetComponent<Collider>();
		WeaponsCheck check = player.AddComponent<WeaponsCheck>();
		check.twoHandScript = one.twoHandScript;
		check.oneHandLeft = menuLeftArm;
		check.oneHandRight = menuRightArm;

		BuildPlayer bp = player.GetComponent<BuildPlayer>();
		bp.MenuTwoHand = menuTwoHand;
		bp.MenuLeftArm = menuLeftArm;
		bp.MenuRightArm = menuRightArm;
		bp.MenuHelmet = menuHelmet;
		bp.MenuLeftArmor = menuLeftArmor;
		bp.MenuRightArmor = menuRightArmor;
		bp.MenuBase = build;

		GameObject character = Obj("CharacterMenu", menuRoot);
		Button2D(character, 170, 400, 70, 70);
		character.AddComponent<Menu3DContainer>();
		GameObject screen = Obj("CharacterScreen", character);
		// Opening the menu activates only its direct children; this shows the screen's labels too.
		screen.AddComponent<MenuActivateChildren>();
		CharacterScreen cs = screen.AddComponent<CharacterScreen>();
		cs.username = Label("Name", screen);
		cs.rank = Label("Rank", screen);
		cs.damage = Label("Damage", screen);
		cs.armor = Label("Armour", screen);
		cs.health = Label("Health", screen);
		cs.wins = Label("Wins", screen);
		cs.loses = Label("Losses", screen);
		cs.matches = Label("Matches", screen);
		cs.playerStats = player.GetComponent<CharacterStats>();
		cs.playerLife = player.GetComponent<CharacterLife>();
		GameObject bar = Obj("RankBar", screen);
		bar.AddComponent<GUI_UpdateProgressBarFromPlayerPref>().sprite = bar.AddComponent<UISprite>();

		ControllerMenuManager cmm = cursor.GetComponent<ControllerMenuManager>();
		cmm.objects3D = new GameObject[] { menuTwoHand, menuLeftArm, menuRightArm, menuHelmet, menuLeftArmor, menuRightArmor, menuSkin, one.gameObject, two.gameObject };
		cmm.objects2D = new GUITexture[0];
	}
}

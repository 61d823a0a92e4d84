/*
 * Holds game-wide state in statics: inspector-set upgrade tables that Awake copies into static
 * arrays, gold and unlock flags kept in PlayerPrefs, multiplayer profile fields synced with a web
 * server, and static events that other scripts subscribe to and fire through small wrapper
 * methods. Awake must run before any static upgrade lookup, because the static arrays are null
 * until it copies them in. Profile values load from PlayerPrefs first. UpdateDataFromServer then
 * overwrites them once the request finishes, and UpdatedUserData writes them back and notifies
 * listeners. Each frame, Update clears the GUI click flag, raises doGUIUpdate and flushes
 * debugQueue.
 */
using System.Security.Cryptography;
using System.Text;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GlobalManager : MonoBehaviour
{
	public enum eGameType
	{
		SINGLEPLAYER,
		MULTIPLAYER,
	};
	/// <summary>
	/// Inspector-set tables. Awake copies each s_ array into the matching static field below, and
	/// the static accessors only ever read the static copies.
	/// </summary>
	public int[] s_healthUpgrades;

	public string[] s_weaponUpgradePlayerPrefs;
	public string[] s_weaponUpgradeStoreNames;
	public DoubleArray[] s_damageUpgrades;

	public string[] s_armorUpgradePlayerPrefs;
	public string[] s_armorUpgradeStoreNames;
	public DoubleArray[] s_armorUpgrades;

	public Texture2D[] s_weaponUpgradeTextures;
	public Texture2D[] s_armorUpgradeTextures;

	public float[] s_speedUpgrades;

	/// <summary>
	/// Static despite its prefix. Awake gives it one entry per weapon store name, each set to 1000,
	/// and SetPurchasePrice overwrites entries by matching pref key.
	/// </summary>
	public static int[] s_weaponPurchasePrices;

	public static int[] healthUpgrades;

	public static string[] weaponUpgradePlayerPrefs;
	public static string[] weaponUpgradeStoreNames;
	public static DoubleArray[] damageUpgrades;

	public static string[] armorUpgradePlayerPrefs;
	public static string[] armorUpgradeStoreNames;
	public static DoubleArray[] armorUpgrades;

	public static Texture2D[] weaponUpgradeTextures;
	public static Texture2D[] armorUpgradeTextures;

	public static float[] speedUpgrades;
	/// <summary>
	/// One price per armor pref key. Awake starts every entry at 0 until SetPurchasePrice sets a
	/// real price.
	/// </summary>
	public static int[] armorPurchasePrices;

	/// <summary>
	/// Objects whose active flag SaveStates records and RestoreStates puts back. The list may hold
	/// duplicates, because registering does not check for them.
	/// </summary>
	static List<SaveStateObject> savedObjects = new List<SaveStateObject>();
	public GameObject adBanner;
	GameObject instMobclix;
	/// <summary>
	/// Any code may append messages here. Update prints them all once per frame and then empties
	/// the list.
	/// </summary>
	public static List<string> debugQueue = new List<string>();
	public static bool bOneHandedWeapon = true;
	/// <summary>
	/// Set through ClickedGUIElement and cleared at the start of each Update, so it only reports
	/// clicks made since this component's last Update.
	/// </summary>
	static bool bClickedGUIElement = false;
	/// <summary>
	/// In-memory gold, loaded from the nGold pref in Awake. Every method that changes it writes the
	/// new total back to that pref straight away.
	/// </summary>
	static int s_nGold = 0;

	// Multiplayer
	public static string username = "default";
	public static int matches = 0;
	public static int wins = 0;
	public static int rankingXP = 0;
	public static int ranking = 0;
	public static int enemyMatches = 0;
	public static int enemyWins = 0;
	/// <summary>
	/// Set by other code for the current opponent. CalculateRank compares enemyRank with ranking to
	/// decide how much XP a win is worth.
	/// </summary>
	public static int enemyRank = 0;
	public static string pw = "<server-password>";
	/// <summary>
	/// Filled in by UpdateDataFromServer from a hash of the device identifier, and sent with every
	/// server request.
	/// </summary>
	public static string userID = "";
	/// <summary>
	/// Ascending XP thresholds, 34 entries. CalculateRankFromXP gives rank i+1 for the highest
	/// threshold i that xp strictly exceeds, so the top rank is 34 and is reached above 3000 XP.
	/// </summary>
	public static int[] rankXP = new int[]{
		1,
		2,
		4,
		6,
		12,
		20,
		30,
		40,
		55,
		65,
		80,
		100,
		120,
		140,
		170,
		200,
		230,
		300,
		350,
		420,
		500,
		600,
		700,
		800,
		900,
		1000,
		1100,
		1300,
		1500,
		1700,
		2000,
		2200,
		2500,
		3000
	};
	public static string serverRankURL = "http://renmeza.example/minecraft/battlecraft/updateLevel.php";
	public static string serverGetDataURL = "http://renmeza.example/minecraft/battlecraft/getInfo.php";
	public static string serverUsernameURL = "http://www.renmeza.example/minecraft/battlecraft/createName.php";
	public static string serverHighscoreURL = "http://www.renmeza.example/minecraft/battlecraft/hiScores.php";

	/// <summary>
	/// Chooses which endpoint SendDataToServer and GetDataFromServer post to.
	/// </summary>
	public enum SERVER_URL_TYPE
	{
		SERVER_RANK,
		SERVER_GET_DATA,
		SERVER_USERNAME,
		SERVER_HIGHSCORE
	};
	public static eGameType s_gameType = eGameType.SINGLEPLAYER;

	/// <summary>
	/// Static events. Each wrapper method checks for null first, so raising an event with no
	/// subscribers does nothing.
	/// </summary>
	public static event Action doGUIUpdate;
	public static event Action userDataUpdated;
	public static event Action<Vector3> leftJoystickMoved;
	public static event Action<Vector3> rightJoystickMoved;
	public static event Action<int, string> enemyKilled;
	public static event Action jetpackBought;
	public static event Action removeGUIItems;
	public static event Action adremoved;
	public static event Action<int> gameStarted;
	public static event Action gameEnded;

	
	public static void JetpackBought() {
		if (jetpackBought != null)
			jetpackBought();		
	}

	/// <summary>
	/// Awards XP for a win. Beating a higher-ranked enemy earns the rank gap, for example enemy 7
	/// against mine 4 gives 3; otherwise the win earns 1. It then recomputes the rank, persists
	/// both values and returns the XP earned.
	/// </summary>
	public static int CalculateRank(){
		int enemyRanking = GlobalManager.enemyRank;
		int myRanking = GlobalManager.ranking;
		
		int diff = Mathf.Abs(enemyRanking-myRanking);

		int earnedXP;
		if(enemyRanking > myRanking)
			earnedXP = diff;
		else
			earnedXP = 1;

		GlobalManager.rankingXP += earnedXP;
		GlobalManager.ranking = GlobalManager.CalculateRankFromXP(GlobalManager.rankingXP);
		PlayerPrefs.SetInt("rankingXP", GlobalManager.rankingXP);
		PlayerPrefs.SetInt("ranking", GlobalManager.ranking);
		
		return earnedXP;
		
	}

	/// <summary>
	/// The loop does not break early. Because the thresholds ascend, it ends with the count of
	/// thresholds below xp, and never less than 1. Example: xp 5 exceeds 1, 2 and 4 but not 6, so
	/// the rank is 3. Both xp 0 and xp 2 give rank 1.
	/// </summary>
	public static int CalculateRankFromXP(int xp) {
		int rank = 1;
		for (int i = 0; i < rankXP.Length; ++i) {
			if (xp > rankXP[i])
				rank = i + 1;
		}
		return rank;
	}

	void Awake()
	{
        // Missing pref keys read as "" or 0 here. On a first launch the name is then replaced
        // further down.
        username = PlayerPrefs.GetString("CharName");
        matches = PlayerPrefs.GetInt("matches");
        wins = PlayerPrefs.GetInt("wins");
        rankingXP = PlayerPrefs.GetInt("rankingXP");
        ranking = PlayerPrefs.GetInt("ranking");

        // The coroutine runs synchronously up to its first yield, so userID is already set before
        // the rest of Awake continues. Server data arrives later and overwrites these profile
        // fields.
        StartCoroutine(UpdateDataFromServer());

		healthUpgrades = s_healthUpgrades;

		weaponUpgradePlayerPrefs = s_weaponUpgradePlayerPrefs;
		weaponUpgradeStoreNames = s_weaponUpgradeStoreNames;
		damageUpgrades = s_damageUpgrades;

		armorUpgradePlayerPrefs = s_armorUpgradePlayerPrefs;
		armorUpgradeStoreNames = s_armorUpgradeStoreNames;
		armorUpgrades = s_armorUpgrades;

		weaponUpgradeTextures = s_weaponUpgradeTextures;
		armorUpgradeTextures = s_armorUpgradeTextures;

		speedUpgrades = s_speedUpgrades;
		// Sized from the armor pref keys, so s_armorUpgradePlayerPrefs must be assigned in the
		// inspector.
		armorPurchasePrices = new int[armorUpgradePlayerPrefs.Length];
		for (int i = 0; i < armorPurchasePrices.Length; ++i) {
			armorPurchasePrices[i] = 0;
		}

		// Rebuilds each weapon's damage table from its first entry, making each level 1.3 times
		// the previous one, truncated. Example: base 10 gives 10, 13, 16, 20, because 13*1.3=16.9
		// becomes 16 and 16*1.3=20.8 becomes 20. Only arr[0] of each inspector entry matters.
		for (int i = 0; i < damageUpgrades.Length; ++i) {
			int value = damageUpgrades[i].arr[0];
			for (int j = 1; j < damageUpgrades[i].arr.Length; ++j) {
				damageUpgrades[i].arr[j] = (int)(damageUpgrades[i].arr[j - 1] * 1.3f);
			}
		}


		s_weaponPurchasePrices = new int[s_weaponUpgradeStoreNames.Length];
		for (int i = 0; i < s_weaponPurchasePrices.Length; ++i) {
			s_weaponPurchasePrices[i] = 1000;
		}

		// GetInt returns 0 for a missing key, so this block runs once per install and writes
		// default hand and arm choices.
		if (PlayerPrefs.GetInt("bFirstTime") == 0) {
			PlayerPrefs.SetInt("bFirstTime", 1);
			PlayerPrefs.SetInt("bOneHanded", 0);
			PlayerPrefs.SetInt("TwoHandIndex", 0);
			PlayerPrefs.SetInt("LeftArmIndex", 0);
			PlayerPrefs.SetInt("RightArmIndex", 0);
		}

        // A second one-time block that gives the player a random "User" name, marks the skin as
        // local and notifies listeners so displays can pick up the new name.
        if (PlayerPrefs.GetInt("bSecondTime") == 0) {
            PlayerPrefs.SetInt("bSecondTime", 1);
            PlayerPrefs.SetString("CharName", "User" + new System.Random().Next());
            username = PlayerPrefs.GetString("CharName");
            PlayerPrefs.SetInt("SkinIsLocal", 1);
            if (userDataUpdated != null)
                userDataUpdated();
        }

		s_nGold = PlayerPrefs.GetInt("nGold");

		// Removes the fourth weapon table after scaling, so damageUpgrades needs at least four
		// entries. From index 3 on, damageUpgrades[i] holds what was inspector entry i+1, while
		// weaponUpgradePlayerPrefs keeps its original order.
		List<DoubleArray> list = new List<DoubleArray>();

		for (int i = 0; i < damageUpgrades.Length; ++i) {
			list.Add(damageUpgrades[i]);
		}

		list.RemoveAt(3);

		damageUpgrades = list.ToArray();
	}

    /// <summary>
    /// Notifies listeners first, then persists the current profile statics to PlayerPrefs.
    /// </summary>
    public static void UpdatedUserData() {
        if (userDataUpdated != null)
            userDataUpdated();

        PlayerPrefs.SetString("CharName", username);
        PlayerPrefs.SetInt("matches", matches);
        PlayerPrefs.SetInt("wins", wins);
        PlayerPrefs.SetInt("rankingXP", rankingXP);
        PlayerPrefs.SetInt("ranking", ranking);
    }

    /// <summary>
    /// Hashes the ASCII bytes of input with SHA-512 and converts the 64-byte digest back to a
    /// string with ASCII decoding. The result is what gets sent as userID.
    /// </summary>
    private string HashString(string input) {
        byte[] data = Encoding.ASCII.GetBytes(input);
		SHA512 sha512 = SHA512.Create();
        data = sha512.ComputeHash(data);
        string result = Encoding.ASCII.GetString(data);
        return result;
    }

    /// <summary>
    /// Returns Unity's device unique identifier, which UpdateDataFromServer hashes into userID.
    /// </summary>
    private string GetMacAddress() {
        return SystemInfo.deviceUniqueIdentifier;
    }

    /// <summary>
    /// Posts pw and userID to the get-data endpoint. On a response without an error that parses and
    /// carries success true, it copies the name, match count, win count and XP from the data
    /// object. The server's "level" field is read as XP and the rank is recomputed locally. The
    /// response must contain a "success" key, and the data object must have all four keys read
    /// below.
    /// </summary>
    private IEnumerator UpdateDataFromServer()
    {
        string macAddress = GetMacAddress();

        userID = HashString(macAddress);

        WWWForm form = new WWWForm();
        form.AddField("pw", pw);
        form.AddField("userID", userID);

        WWW www = new WWW(serverGetDataURL, form);

        yield return www;

        if (string.IsNullOrEmpty(www.error)) {

            JSONObject obj = new JSONObject(www.text, false);

            Dictionary<string, string> jsonReturn = obj.ToDictionary();

            bool bsuccess = false;

            // If TryParse fails, bsuccess stays false and the response is ignored.
            bool.TryParse(jsonReturn["success"], out bsuccess);

            if (bsuccess) {

                JSONObject data = obj.GetField("data");

                Dictionary<string, string> dataEntries = data.ToDictionary();

                username = dataEntries["userName"];
                int.TryParse(dataEntries["matches"], out matches);
                int.TryParse(dataEntries["wins"], out wins);
                int.TryParse(dataEntries["level"], out rankingXP);
                ranking = CalculateRankFromXP(rankingXP);

                print("matches: " + matches);
                print("wins: " + wins);
                print("rankingXP: " + rankingXP);
                print("ranking: " + ranking);

                UpdatedUserData();
            }
        }
    }


    /// <summary>
    /// Static coroutine, so callers must run it through StartCoroutine on some MonoBehaviour. It
    /// always sends pw and userID, then each caller entry; a caller key that repeats one of these
    /// is added as a second field. An unmatched type falls back to the get-data URL. The callback
    /// receives the parsed reply only when the request has no error, and failures pass nothing
    /// back.
    /// </summary>
    public static IEnumerator SendDataToServer(Dictionary<string, string> data, SERVER_URL_TYPE type, Action<Dictionary<string, string>> result = null) {
        string url = serverGetDataURL;
        switch (type) {
            case SERVER_URL_TYPE.SERVER_GET_DATA:
                url = serverGetDataURL;
                break;
            case SERVER_URL_TYPE.SERVER_RANK:
                url = serverRankURL;
                break;
            case SERVER_URL_TYPE.SERVER_USERNAME:
                url = serverUsernameURL;
                break;
            case SERVER_URL_TYPE.SERVER_HIGHSCORE:
                url = serverHighscoreURL;
                break;
            default:
                break;
        }

        WWWForm form = new WWWForm();
        form.AddField("pw", pw);
        form.AddField("userID", userID);
        foreach (var entry in data) {
            form.AddField(entry.Key, entry.Value);
        }

        WWW www = new WWW(url, form);

        yield return www;

        if (result != null && string.IsNullOrEmpty(www.error)) {

            JSONObject obj = new JSONObject(www.text, false);

            result(obj.ToDictionary());
        }
    }

    /// <summary>
    /// Same endpoint choice and credentials as SendDataToServer, but with no extra fields. The raw
    /// JSONObject goes to the callback on success, and on failure the error text is printed
    /// instead.
    /// </summary>
    public static IEnumerator GetDataFromServer(SERVER_URL_TYPE type, Action<JSONObject> data) {
        string url = serverGetDataURL;
        switch (type) {
            case SERVER_URL_TYPE.SERVER_GET_DATA:
                url = serverGetDataURL;
                break;
            case SERVER_URL_TYPE.SERVER_RANK:
                url = serverRankURL;
                break;
            case SERVER_URL_TYPE.SERVER_USERNAME:
                url = serverUsernameURL;
                break;
            case SERVER_URL_TYPE.SERVER_HIGHSCORE:
                url = serverHighscoreURL;
                break;
            default:
                break;
        }

        WWWForm form = new WWWForm();
        form.AddField("pw", pw);
        form.AddField("userID", userID);

        WWW www = new WWW(url, form);

        yield return www;

        if (string.IsNullOrEmpty(www.error)) {

            JSONObject obj = new JSONObject(www.text, false);

            if (data != null)
                data(obj);

        }
        else {
            print(www.error);
        }

       
    }

    /// <summary>
    /// Looks the name up in both the weapon and armor pref-key lists and sets the price for every
    /// match, so a key found in both lists updates both prices.
    /// </summary>
    public static void SetPurchasePrice(int p, string name)
    {
        for (int i = 0; i < weaponUpgradePlayerPrefs.Length; ++i)
        {
            if (weaponUpgradePlayerPrefs[i] == name)
            {
                s_weaponPurchasePrices[i] = p;
            }
        }

        for (int i = 0; i < armorUpgradePlayerPrefs.Length; ++i)
        {
            if (armorUpgradePlayerPrefs[i] == name)
            {
                armorPurchasePrices[i] = p;
            }
        }
    }

	void Update()
	{
		// Cleared before the GUI handlers run, so a ClickedGUIElement call made inside one of them
		// stays visible for the rest of the frame.
		bClickedGUIElement = false;
		if (doGUIUpdate != null)
			doGUIUpdate();

		for (int i = 0; i < debugQueue.Count; ++i) {
			print (debugQueue[i]);
		}

		debugQueue.Clear();
	}

	public static void RemoveGUIItems()
	{
		if (removeGUIItems != null)
			removeGUIItems();
	}

	/// <summary>
	/// Appends without checking for duplicates. UnRegisterToSavedState removes only the first
	/// matching entry.
	/// </summary>
	public static void RegisterToSavedState(GameObject obj)
	{
		savedObjects.Add(new SaveStateObject(obj));
		
	}

	public static void UnRegisterToSavedState(GameObject obj)
	{
		for (int i = 0; i < savedObjects.Count; ++i)
		{
			if (savedObjects[i].obj == obj)
			{
				savedObjects.RemoveAt(i);
				break;
			}
		}
	}

	/// <summary>
	/// Call this before TurnOffObjects. RestoreStates puts back whatever active flags were last
	/// recorded here.
	/// </summary>
	public static void SaveStates()
	{
		for (int i = 0; i < savedObjects.Count; ++i)
		{
			savedObjects[i].bIsOn = savedObjects[i].obj.active;
		}
	}

	public static void TurnOffObjects()
	{
		for (int i = 0; i < savedObjects.Count; ++i)
		{
			savedObjects[i].obj.active = false; 
		}
	}

	public static void RestoreStates()
	{
		for (int i = 0; i < savedObjects.Count; ++i)
		{
			savedObjects[i].obj.active = savedObjects[i].bIsOn;
		}
	}


	public static void ClickedGUIElement()
	{
		bClickedGUIElement = true;
	}

	public static bool IsGUIElementClicked()
	{
		return bClickedGUIElement;
	}

	public static void LeftJoystickMoved(Vector3 pos)
	{
		if (leftJoystickMoved != null)
			leftJoystickMoved(pos);

	}
	public static void RightJoystickMoved(Vector3 pos)
	{
		if (rightJoystickMoved != null)
			rightJoystickMoved(pos);
	}


	/// <summary>
	/// Both branches return 0.
	/// </summary>
	public static float GetAdSize()
	{
		if (PlayerPrefs.GetInt("AdRemoval") == 1)
			return 0f;

		return 0f;
	}

	public static void RemoveAd()
	{
		PlayerPrefs.SetInt("AdRemoval", 1);
		if (adremoved != null)
			adremoved();
	}

	public static void BoughtGold(int gold)
	{
		s_nGold += gold;
		PlayerPrefs.SetInt("nGold", s_nGold);
	}

	/// <summary>
	/// Only name is read. Any pref value of 1 or more counts as unlocked.
	/// </summary>
	public static bool IsUnlocked(string item, string name)
	{  
		if (PlayerPrefs.GetInt(name) >= 1)
			return true;
		else
			return false;
	}

	public static void Unlocked(string name)
	{
		// Writes 1 only when the key is below 1, so a higher stored value is kept.
		if (IsUnlocked(name,name) == false)
			PlayerPrefs.SetInt(name, 1);
	}

	void SinglePlayer()
	{
		s_gameType = eGameType.SINGLEPLAYER;
	}
	/// <summary>
	/// Sets the static game type shared by all code that reads s_gameType.
	/// </summary>
	void MultiPlayer()
	{
		s_gameType = eGameType.MULTIPLAYER;
	}

	/// <summary>
	/// Forwards the tier number unchanged to every gameStarted handler.
	/// </summary>
	public static void StartGame(int ntier)
	{
		if (gameStarted != null)
			gameStarted(ntier);

	}

	public static void EndGame()
	{
		if (gameEnded != null)
			gameEnded();
	}

	/// <summary>
	/// Adds the points to gold and persists them before handlers run, so handlers that read GetGold
	/// see the new total.
	/// </summary>
	public static void EnemyKilled(int points, string name)
	{
		s_nGold += points;
		PlayerPrefs.SetInt("nGold", s_nGold);
		if (enemyKilled != null)
			enemyKilled(points,name);
	}

	public static void GainedMoney(int m)
	{
		s_nGold += m;
		PlayerPrefs.SetInt("nGold", s_nGold);
	}

	/// <summary>
	/// Marks the weapon as owned by setting its pref to 1. Gold is not changed here.
	/// </summary>
	public static void BoughtWeapon(string weaponName, int gold)
	{
		if (PlayerPrefs.GetInt(weaponName) == 0)
			PlayerPrefs.SetInt(weaponName, 1);
	}

	public static int GetGold()
	{
		return s_nGold;
	}

	public static bool CanPurchase(int gold)
	{
		return (s_nGold >= gold);
	}

	/// <summary>
	/// Does not check the balance, so gold can go negative unless the caller checks CanPurchase
	/// first.
	/// </summary>
	public static void Purchase(int gold)
	{
		s_nGold -= gold;
		PlayerPrefs.SetInt("nGold", s_nGold);
	}

	public static bool IsWeaponBought(string weapName)
	{
		return (PlayerPrefs.GetInt(weapName) != 0);
	}

	public static void BoughtSkinPack()
	{
	}
	
	public static bool IsSkinPackUnlocked()
	{
		return (PlayerPrefs.GetInt("GladiatorSkinPack1") != 0);
	}

	public static int GetWeaponUpgradeLevel(int weapIndex)
	{
		return PlayerPrefs.GetInt(weaponUpgradePlayerPrefs[weapIndex]);
	}

	public static int GetWeaponMaxUpgradeLevel()
	{
		return 10;
	}

	/// <summary>
	/// Adds one to the stored level with no cap. GetWeaponMaxUpgradeLevel supplies the limit of 10
	/// for callers to compare against.
	/// </summary>
	public static void PurchaseWeaponUpgrade(int weapIndex)
	{
		PlayerPrefs.SetInt(weaponUpgradePlayerPrefs[weapIndex], PlayerPrefs.GetInt(weaponUpgradePlayerPrefs[weapIndex]) + 1);

	}

	public static int GetArmorUpgradeLevel(int armorIndex)
	{
		return PlayerPrefs.GetInt(armorUpgradePlayerPrefs[armorIndex]);
	}

	public static int GetArmorAtLevel(int armorIndex, int upgradeIndex) {
		return armorUpgrades[armorIndex].arr[upgradeIndex];
	}

    public static int GetArmorAtLevel(string armorName, int upgradeIndex) {
        for (int i = 0; i < armorUpgradePlayerPrefs.Length; ++i) {
            if (armorName == armorUpgradePlayerPrefs[i]) {
                return armorUpgrades[i].arr[upgradeIndex];
            }
        }
        return 0;
    }

	public static int GetDamageAtLevel(int weapIndex, int upgradeIndex)
	{
		return damageUpgrades[weapIndex].arr[upgradeIndex];
	}

    /// <summary>
    /// Returns 0 when no pref key matches. The matching position i is also used as the index into
    /// damageUpgrades.
    /// </summary>
    public static int GetDamageAtLevel(string weapName, int upgradeIndex) {

        for (int i = 0; i < weaponUpgradePlayerPrefs.Length; ++i) {
            if (weapName == weaponUpgradePlayerPrefs[i]) {
                return damageUpgrades[i].arr[upgradeIndex];
            }
        }
        return 0;
    }

	public static int GetArmorMaxUpgradeLevel()
	{
		return 10;
	}
	
	public static void PurchaseArmorUpgrade(int armorIndex)
	{
		PlayerPrefs.SetInt(armorUpgradePlayerPrefs[armorIndex], PlayerPrefs.GetInt(armorUpgradePlayerPrefs[armorIndex]) + 1);
		
	}

	/// <summary>
	/// Uses the weapon's stored upgrade level as the index into its damage table, so that level
	/// must stay below the table length. Returns 0 for an unknown name.
	/// </summary>
	public static int GetWeaponDamage(string weapName)
	{
		for (int i = 0; i < weaponUpgradePlayerPrefs.Length; ++i)
		{
			if (weapName == weaponUpgradePlayerPrefs[i])
			{
				return damageUpgrades[i].arr[PlayerPrefs.GetInt(weaponUpgradePlayerPrefs[i])];
			}
		}
		return 0;
	}

	/// <summary>
	/// Same lookup as GetWeaponDamage, using the armor tables and the armor's stored level.
	/// </summary>
	public static int GetArmor(string armorName)
	{
		for (int i = 0; i < armorUpgradePlayerPrefs.Length; ++i)
		{
			if (armorName == armorUpgradePlayerPrefs[i])
			{
				return armorUpgrades[i].arr[PlayerPrefs.GetInt(armorUpgradePlayerPrefs[i])];
			}
		}
		return 0;
	}

	/// <summary>
	/// Stores the given index as the level instead of incrementing it. GetHealth then reads
	/// healthUpgrades at that index, or at 0 if it was never set.
	/// </summary>
	public static void PurchaseHealthUpgrade(int healthIndex)
	{
		PlayerPrefs.SetInt("nHealthUpgrade", healthIndex);
	}

	public static int GetHealth()
	{
		return healthUpgrades[PlayerPrefs.GetInt("nHealthUpgrade")];
	}

	public static int GetHealth(int index)
	{
		return healthUpgrades[index];
	}

	public static int GetHealthUpgradeLevel()
	{
		return PlayerPrefs.GetInt("nHealthUpgrade");
	}


	/// <summary>
	/// Stores the index directly, like PurchaseHealthUpgrade. GetSpeed reads speedUpgrades at that
	/// index, or at 0 if it was never set.
	/// </summary>
	public static void PurchaseSpeedUpgrade(int speedIndex)
	{
		PlayerPrefs.SetInt("nSpeedUpgrade", speedIndex);
	}
	
	public static float GetSpeed()
	{
		return speedUpgrades[PlayerPrefs.GetInt("nSpeedUpgrade")];		
	}
		
	public static float GetSpeed(int index)
	{
		return speedUpgrades[index];		
	}

	public static int GetSpeedUpgradeLevel()
	{
		return PlayerPrefs.GetInt("nSpeedUpgrade");
	}
}

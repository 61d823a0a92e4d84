using UnityEngine;
using System.Collections.Generic;

public class GameState : MonoBehaviour
{
	public Player playerScript;
	public RotatePlayer rotatePlayerScript;	// Currently Not in use
	public Transform player;
	public Transform spawnPoint;
	
	public GameObject[] menu;
	public Transform cam;
	
	public Transform rootEnemySpawnLocation;
	public int[] numEnemiesPerTier;
    public GameObject enemyPref;
    public Transform cameraTrans;
    public Transform cameraPref;
	
	public GUIText score;
	public GUIText highscore;
    public GameObject playerHUD;
    public GameObject playerHealth;
	public GUIText goldText;
	
	public AudioClip countdown3;
	public AudioClip countdown2;
	public AudioClip countdown1;

    
	private Vector3 oldPlayerPosition;
	private Quaternion oldPlayerRotation;
	private Vector3 oldCameraPosition;
	private Quaternion oldCameraRotation;
	
	private static int nTierLevel;
	private int nScore;
	private int nHighscore;
	private static bool s_bPlaying = false;
	private static List<GameObject> enemies = new List<GameObject>();
	private bool bPlaying;
    private int nNumEnemiesThisLevel;
	private float originalPlayerLife;
	private CharacterLife playerLifeScript;
	
	// For touchcontrols script:
	private static Player s_playerScript;
	
	// For blinking help text
	private float fBlinkTime;
	public Texture2D MogaPocket;
	public Texture2D MogaPro;
	
	// For Gameover Screen
	public GameObject winlose;
	private float fHack;
	
	
	// For round transition timer
	private float fTransitionTime;
	private bool bTransitioningToNextLevel;
	private bool bFirstUpdate = true;
	private static float fGameOverTime = 0;
	
	private List<Transform> enemySpawns = new List<Transform>();

	// For Help Screen
	public GameObject HelpScreen;
	private float fCountdown = -1;
	
	// For enabling/disabling buttons
	public GameObject buildButton;
	public GameObject fightButton;
	
	private List<GameObject> menuObjectsToTurnBackOn = new List<GameObject>();
	
	
	// INITIALISATION - once only
	void Start ()
	{
		// Stored statically so the static PlayerDied and touch controls can reach the player.
		s_playerScript = playerScript;
		
		playerLifeScript = player.gameObject.GetComponent<CharacterLife>();
		originalPlayerLife = playerLifeScript.health;
		
		// Returns 0 when no high score has been saved yet.
		nHighscore = PlayerPrefs.GetInt("nHighscore");
		
		// Each subscription here is removed in OnDestroy so a destroyed GameState is not called by
		// GlobalManager.
		GlobalManager.gameStarted += GameStarted;
		GlobalManager.gameEnded += GameEnded;
		GlobalManager.enemyKilled += KilledEnemy;
		
		// Start pose saved once and restored whenever a game ends.
		oldPlayerPosition = player.position;
		oldPlayerRotation = player.rotation;
		oldCameraPosition = cam.position;
		oldCameraRotation = cam.rotation;
		
		
		// Create a clone (list) of the enemy spawn locations
		foreach(Transform enemySpawn in rootEnemySpawnLocation)
		{
            enemySpawns.Add(enemySpawn);		
		}
	}
	
	// Unsubscribe from the class delegates
	void OnDestroy()
	{
		GlobalManager.gameStarted -= GameStarted;
		GlobalManager.gameEnded -= GameEnded;
		GlobalManager.enemyKilled -= KilledEnemy;
	}
	
		
	public void PlayerWonNetwork()
	{	
		// Wins are counted and sent only when SmartFox is initialised, but the game always ends.
		if(s_SmartFox.IsInitialized())
		{
			GlobalManager.wins++;
			s_SmartFox.SetUserData("wins", GlobalManager.wins);
		}
		
		bPlayerWon = true;
		GlobalManager.EndGame();
        winlose.gameObject.SetActive(true);
	}
	
	public static bool bPlayerWon = false;
	
	void GameOverDelay()
	{
		GlobalManager.EndGame();
        winlose.gameObject.SetActive(true);
	}
	void Update ()
	{
		// Skip the first update after the level starts
		if(bFirstUpdate)
		{
			bFirstUpdate = false;
			return;
		}
		
		// Hold player and camera in place for a moment after the game stopped
		if(!s_bPlaying)
		{
			// fHack is set to 0.5 by ShutdownGame, so for about half a second after a game ends
			// the player and camera are pinned to their start pose every frame.
			fHack -= Time.deltaTime;
			if(fHack > 0)
			{
				player.position = oldPlayerPosition;
				player.rotation = oldPlayerRotation;
				cam.rotation = oldCameraRotation;
				cam.position = oldCameraPosition;
			}
		}
		
		// For Game Over Screen to show Player Lost Sign
		if(fGameOverTime >0f)
		{
			fGameOverTime -= Time.deltaTime;
			
			// Triggers once when the two second timer set by PlayerDied crosses zero, then the
			// game is ended 0.2 seconds later.
			if(fGameOverTime <= 0f)
			{
				Invoke("GameOverDelay", 0.2f);
			}
		}
		
		
		// Help screen: wait for the player to press start
		if(fCountdown >0)
		{
			// Wraps each second back to zero.
			fBlinkTime += Time.deltaTime;
			
			if(fBlinkTime > 1.0f)
			{
				fBlinkTime = 0f;
			}
			bool moga = false;
			
			if(MogaInput.GetControllerState() == MogaController.STATE_CONNECTED)
			{
				if(MogaInput.GetKeyDown("Back") || MogaInput.GetKeyDown("Enter"))
				{
					moga = true;
				}
			}
			
			
			// Keyboard Input; Moga Input
			if((MyInput.g_KeyDown[0] && !MyInput.g_KeyDownPrev[0]) || moga)
			{
				HelpScreen.SetActive(false);
				
				// Turn off HelpScreen Timer
				fCountdown = -1;
			}
			
			// After start has been pressed, come in here one time only
			if(fCountdown < 0)
			{
				HelpScreen.SetActive(false);
				InitGame();
			}
		}
		
		
		if(bPlaying)
		{
			score.text = "Score: " + nScore;
			highscore.text ="Highscore: " + nHighscore;
			goldText.text ="Gold: " + GlobalManager.GetGold();
		}
		
		
		// Transition for level up	
		if(bTransitioningToNextLevel)
		{
			// Comparing the whole seconds before and after the decrement, counted up from each
			// whole second, fires each message once, e.g. 3.0 to 2.98 changes 4 to 3 and plays
			// countdown3, and 2.01 to 1.99 changes 3 to 2 and plays countdown2.
			int nCur = Mathf.FloorToInt(fTransitionTime) + 1;
			fTransitionTime -= Time.deltaTime;
			int nNext = Mathf.FloorToInt(fTransitionTime) + 1;
			
			if(nCur != nNext)
			{
				if(nNext <= 0)
				{
					Text2DSpawn.SpawnText(eTextSpawnType.TEXT_ALERT, "Begin!");
				}
				else 
				{
					Text2DSpawn.SpawnText(eTextSpawnType.TEXT_ALERT, "Round " + (nTierLevel+1) + " in: " + (nNext));
				}
			
				// Only 3, 2 and 1 have sounds; "Begin!" at 0 plays none.
				switch(nNext)
				{
				case 3:
					SoundManager.PlaySound(countdown3);
					break;
				case 2:
					SoundManager.PlaySound(countdown2);
					break;
				case 1:
					SoundManager.PlaySound(countdown1);
					break;
				}
			}
	
			// Countdown has elapsed, start the next round
			if(fTransitionTime < 0)
			{
                // The countdown elapsing only starts a round offline; online the flag is still
                // cleared, so rounds are not driven from here.
                if (s_SmartFox.Connection == null || !s_SmartFox.Connection.IsConnected || s_SmartFox.Connection.MySelf == null)
				{
					StartNextRound();
				}
				
				bTransitioningToNextLevel = false;
				fTransitionTime = 0;
			}
		}
	}
	
	void KilledEnemy(int points, string name)
	{
		nScore += points;
		
		// Store new highscore
		if(nScore > nHighscore)
		{
			nHighscore = nScore;
			PlayerPrefs.SetInt("nHighscore", nHighscore);
		}
		
		// Each kill counts down the round; reaching zero or below ends the round once.
		nNumEnemiesThisLevel--;
		if(nNumEnemiesThisLevel <= 0)
		{
			EndThisLevel();
		}
	}
	
	
	// Sub function of KilledEnemy
	void EndThisLevel()
	{	
		// Only when not in an online game
		if(s_SmartFox.Connection == null 
		   || !s_SmartFox.Connection.IsConnected 
		   || s_SmartFox.Connection.MySelf == null)
		{
			Text2DSpawn.SpawnText(eTextSpawnType.TEXT_ALERT, "Round " + (nTierLevel+1) + " Complete");
			bTransitioningToNextLevel = true;  // The bool in update statement...
			fTransitionTime = 3.0f;
			// The round number shown uses the tier before the increment, so finishing tier 0 shows
			// "Round 1 Complete" and the countdown then shows "Round 2 in".
			nTierLevel++;
			
			// Set his health to full health for each round
			playerLifeScript.SetHealth(originalPlayerLife);
		}
	}
	
	void GameStarted(int tier)
	{
		nTierLevel = tier;
		InGameStore.FakeHide();
		
		if(s_SmartFox.Connection == null || !s_SmartFox.Connection.IsConnected || s_SmartFox.Connection.MySelf == null) // We are in offline game with no user or server have not found us in a room yet
		{
			// Move player to fixed start spawn point 
			player.position = spawnPoint.position;
			player.rotation = spawnPoint.rotation;
			// Then move player onto the nav mesh
			NavMeshHit hit;
			// Snaps the spawn point onto the nav mesh within 30 units, using area mask 1.
			NavMesh.SamplePosition(player.position, out hit, 30.0f, 1);
			Vector3 charPos = hit.position;
			player.position = charPos;
	
			// Show help screen for 4 seconds
			fCountdown = 4.0f;
			HelpScreen.SetActive(true);
		}
		else // We are in an online game with server - we want to start game play right here
		{
			// Online games skip the help screen and start play immediately.
			fCountdown = -1;
			InitGame();
		}
		s_bPlaying = true;
		bFirstUpdate = true;
		
		SoundManager.PlaySound(eAudioSounds.GAME);
		
		playerHUD.SetActiveRecursively(true);
		playerHealth.SetActive(true);
		
		menuObjectsToTurnBackOn.Clear();
		for(int i = 0; i < menu.Length; i++)
		{
			menu[i].SetActive(false);
		}
		
		// The camera follows the player by becoming its child, with the offset copied from
		// cameraPref.
		cameraTrans.parent = player;
        cameraTrans.localPosition = cameraPref.localPosition;
        cameraTrans.localRotation = cameraPref.localRotation;
		
		bPlaying = true;
		bPlayerWon = false;
		
		foreach(Transform child in transform)
		{
			child.gameObject.active = true;
		}
	}
	
	
	void GameEnded()
	{
		ShutdownGame();
	}
	
	public static int GetLevel()
	{
		return nTierLevel;
	}
	
	void SpawnEnemies(int tier)
	{

		List<Transform> spawned = new List<Transform>();
		for(int i = 0; i < numEnemiesPerTier[tier]; i++)
		{
			Transform spawn = null;
            while (spawn == null)
            {
                bool bUsed = false;
				// Random.Range with ints excludes the upper bound, so the index stays inside
				// enemySpawns; an empty list would make this throw.
				Transform candidate = enemySpawns[Random.Range(0, enemySpawns.Count)];
				
				for(int j = 0; j < spawned.Count; j++)
				{
					if(candidate == spawned[j])
					{
						bUsed = true;
						break;
					}
				}
				
				// Reuse spawn points once all of them are taken
				if(!bUsed || spawned.Count >= enemySpawns.Count)
				{
					spawn = candidate;
				}
            }
            enemies.Add(Instantiate(enemyPref, spawn.position, spawn.rotation) as GameObject);
            // Points scale with the tier: tier 0 gives 100 per kill, tier 2 gives 300.
            enemies[enemies.Count - 1].GetComponent<Enemy>().killPoints = (tier + 1) * 100;
		    spawned.Add(spawn);
		}
	}
	
	void InitGame()
	{
		if(buildButton != null)
		{
			buildButton.SetActive(true);
		}
		if(fightButton != null)
		{
			fightButton.SetActive(false);
		}
		playerScript.enabled = true;
		
		// Populate Enemies for offline single-user games
		if(s_SmartFox.Connection == null || !s_SmartFox.Connection.IsConnected || s_SmartFox.Connection.MySelf == null || s_SmartFox.Connection.JoinedRooms.Count == 0)
		{
			Debug.Log("Smartfox.Connection: " + (s_SmartFox.Connection != null));
			Debug.Log("spawning enemies for start of the game");
			SpawnEnemies(nTierLevel);
		}
		else
		{

		}
		// Uses nTierLevel unclamped, so the starting tier must be a valid index into
		// numEnemiesPerTier.
		nNumEnemiesThisLevel = numEnemiesPerTier[nTierLevel];
	}
	
	// Sub function of UPDATE function
	void StartNextRound()
	{		
		int nTier = nTierLevel;
		// Tiers past the end of numEnemiesPerTier keep reusing the last entry, so rounds continue
		// after the table runs out.
		if(nTier > numEnemiesPerTier.Length-1)
		{
			nTier = numEnemiesPerTier.Length-1;
		}
		
		// Spawn enemies only when not in a joined online room
		if(s_SmartFox.Connection == null 
		   || !s_SmartFox.Connection.IsConnected 
		   || s_SmartFox.Connection.MySelf == null 
		   || s_SmartFox.Connection.JoinedRooms.Count == 0)
		{
			Debug.Log("spawning enemies for next round");
			SpawnEnemies(nTier);
		}

		nNumEnemiesThisLevel = numEnemiesPerTier[nTier];			
	}
	
	void ShutdownGame()
	{
		if(buildButton != null)
		{
			buildButton.SetActive(false);
		}
		if(fightButton != null)
		{
			fightButton.SetActive(true);
		}
		// Starts the half second hold that Update uses to pin player and camera.
		fHack = .5f;
				
		// Disable HUD + stuff on screen
		playerHUD.SetActiveRecursively(false);
		playerHealth.SetActive(false);
		
		
		cam.parent = null;
		
		for(int i = 0; i < enemies.Count; i++)
		{
			Destroy(enemies[i]);
		}
		enemies.Clear();
		
		HelpScreen.SetActive(false);
		fCountdown = -1;
		
		bPlaying = false;
		
		foreach(Transform child in transform)
		{
			child.gameObject.active = false;
		}
		playerLifeScript.SetHealth(originalPlayerLife);
		bTransitioningToNextLevel = false;
		fTransitionTime = 3f;
		nTierLevel = 0;
		playerScript.enabled = false;
		
		
		// Turn the menu objects back on
		for(int i = 0; i < menu.Length; i++)
		{
			menu[i].SetActive(true);
		}		
		// Menu objects are turned on now and again 0.2 seconds later.
		Invoke("ResetMenu", 0.2f);
			
		
		SoundManager.PlaySound(eAudioSounds.BUILD);
		
		
		
		s_bPlaying = false;
		player.position = oldPlayerPosition;
		player.rotation = oldPlayerRotation;
		cam.rotation = oldCameraRotation;
		cam.position = oldCameraPosition;
		
		// Online only: log out, show the result screen and send the stats to the ranking server.
		if(s_SmartFox.Connection != null && s_SmartFox.Connection.IsConnected)
		{
			s_SmartFox.Connection.Send( new Sfs2X.Requests.LogoutRequest() );
			
            winlose.gameObject.SetActive(true);
			
			// Save Stuff to the server
			Dictionary<string,string> kvp = new Dictionary<string,string>();
			kvp["matchesWon"] = GlobalManager.wins.ToString();
			kvp["totalMatches"] = GlobalManager.matches.ToString();
			kvp["level"] = GlobalManager.rankingXP.ToString();
			
			StartCoroutine(GlobalManager.SendDataToServer(kvp, GlobalManager.SERVER_URL_TYPE.SERVER_RANK, null));
			GlobalManager.UpdatedUserData();

		}

		// Fullscreen ad
        GameObject go = GameObject.FindWithTag("AdsManager");
        if (go != null)
        {
            go.SendMessage("ShowFullscreen");
        }
	}
	
	void ResetMenu()
	{
		for(int i = 0; i < menu.Length; i++)
		{
			menu[i].SetActive(true);
		}
	}
	
	// Used in touchcontrols script
	public static bool IsPlaying()
	{
		return s_bPlaying;
	}
	
	public static void PlayerDied()
	{
		Text2DSpawn.SpawnText(eTextSpawnType.TEXT_ALERT, "Game Over!");
		SoundManager.PlaySound(eAudioSounds.GAME_OVER);
		
		// Update ends the game when this two second timer runs out, so the Game Over text shows
		// first.
		fGameOverTime = 2.0f;
		
		// Destroy all the enemy on level
		for(int i = 0; i < enemies.Count; i++)
		{
			Destroy(enemies[i]);
		}
		// Clear out
		enemies.Clear();
		
		s_playerScript.ChangeState(Player.eState.PLAYER_DEATH);
    }
    
}

public class SaveStateObject
{
    public GameObject obj;
    public bool bIsOn;
    public SaveStateObject(GameObject g)
    {
        obj = g;
        bIsOn = g.active;
    }

}
// Used to store arrays in SFS 2
[System.Serializable()]
public class DoubleArray
{
   public int[] arr;
}

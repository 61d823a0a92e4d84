/*
 * Fills a leaderboard table with one row per player from one of two sources. With bUsingExtensions
 * set, enabling the component connects or reuses the SmartFoxServer connection and logs in with
 * the device identifier. It then asks the "leaderboard" extension for data and builds rows from
 * its win, match and name arrays. Otherwise, a coroutine fetches JSON from the high-score URL
 * through GlobalManager. Both paths write the template's labels first and then clone the template,
 * so each clone keeps the texts it had at that moment. Disabling destroys the spawned rows and
 * removes any listeners.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;

public class Leaderboard : MonoBehaviour
{
    public UITable listTable;
    public GameObject listTemplate;
    public GameObject listTemplate2;
    public UILabel listWinLose;
    public UILabel listUsername;
    public UILabel listLevel;
    public GameObject listBG1;
    public GameObject listBG2;
    public EnterLobby lobbyScript;
    /// <summary>
    /// Chooses between the extension path and the HTTP JSON path in OnEnable, OnDisable and
    /// SetupLeaderboard.
    /// </summary>
    private bool bUsingExtensions = false;

    /// <summary>
    /// Rows created for the current display. Their count also drives row numbering, clone names and
    /// background alternation.
    /// </summary>
    private List<GameObject> spawnedListItems = new List<GameObject>();

    public string leaderboardURL = string.Empty;

    private void OnEnable()
    {
		if(bUsingExtensions)
		{
	        // With an existing connection, listeners are added and login is sent at once.
	        // Otherwise a new connection is created and login waits for OnConnection.
	        if (s_SmartFox.IsInitialized())
	        {
	            s_SmartFox.Connection.AddEventListener(SFSEvent.CONNECTION, OnConnection);
	            s_SmartFox.Connection.AddEventListener(SFSEvent.LOGIN, OnLogin);
	            s_SmartFox.Connection.AddEventListener(SFSEvent.LOGIN_ERROR, OnLoginError);
	            s_SmartFox.Connection.AddEventListener(SFSEvent.EXTENSION_RESPONSE, OnExtensionResponse);
	            
	            LoginRequest request = new LoginRequest(SystemInfo.deviceUniqueIdentifier, lobbyScript.zonePW, lobbyScript.zone);
	            s_SmartFox.Connection.Send(request);
	        }
	        else
	        {
	            try
	            {
	                s_SmartFox.Connection = new SmartFox(false);
	                // ThreadSafeMode and UseBlueBox are set before Connect so they apply to this
	                // connection.
	                s_SmartFox.Connection.ThreadSafeMode = true;
	                s_SmartFox.Connection.UseBlueBox = true;

	                s_SmartFox.Connection.AddEventListener(SFSEvent.CONNECTION, OnConnection);
	                s_SmartFox.Connection.AddEventListener(SFSEvent.LOGIN, OnLogin);
	                s_SmartFox.Connection.AddEventListener(SFSEvent.LOGIN_ERROR, OnLoginError);
	                s_SmartFox.Connection.AddEventListener(SFSEvent.EXTENSION_RESPONSE, OnExtensionResponse);

	                s_SmartFox.Connection.Connect(lobbyScript.ip, lobbyScript.port);
	            }
	            catch (System.Exception)
	            {
	            }
	        }
		}
		else
		{
			StartCoroutine(SetupLeaderboard());
		}
    }

    private void OnDisable()
    {
        // Destroying the clones on disable lets the next enable rebuild the list from scratch.
        foreach (GameObject obj in spawnedListItems)
        {
            Destroy(obj);
        }
        spawnedListItems.Clear();

		if(bUsingExtensions)
		{
	        // Remove SFS listeners
	        if (s_SmartFox.Connection != null)
	        {
	            s_SmartFox.Connection.RemoveEventListener(SFSEvent.CONNECTION, OnConnection);
	            s_SmartFox.Connection.RemoveEventListener(SFSEvent.LOGIN, OnLogin);
	            s_SmartFox.Connection.RemoveEventListener(SFSEvent.LOGIN_ERROR, OnLoginError);
	            s_SmartFox.Connection.RemoveEventListener(SFSEvent.EXTENSION_RESPONSE, OnExtensionResponse);
	        }
		}
    }

    private void OnConnection(BaseEvent e)
    {
        // A failed connection attempt triggers another Connect to the same address, repeating
        // until one succeeds.
        if ((bool)e.Params["success"])
        {
            LoginRequest request = new LoginRequest(SystemInfo.deviceUniqueIdentifier, lobbyScript.zonePW, lobbyScript.zone);
            s_SmartFox.Connection.Send(request);
        }
        else
        {
            s_SmartFox.Connection.Connect(lobbyScript.ip, lobbyScript.port);
        }
    }

    private void OnExtensionResponse(BaseEvent e)
    {
        // Only the "leaderboard" command is handled; other extension responses are ignored.
        string cmd = (string)e.Params["cmd"];
        if (cmd == "leaderboard")
        {
            ISFSObject dataObj = (SFSObject)e.Params["params"];
            int[] wins = dataObj.GetIntArray("wins");
            int[] matches = dataObj.GetIntArray("matches");
            string[] names = dataObj.GetUtfStringArray("names");
            
            print("user count: " + names.Length);
            for (int i = 0; i < names.Length; ++i)
            {
                // The three arrays are read by the same index, so wins and matches must be at
                // least as long as names. Losses are matches minus wins; for example, 10 matches
                // and 6 wins shows "6/4".
                int win = wins[i];
                int lose = matches[i] - win;
                string userName = names[i];

                listWinLose.text = (win.ToString() + "/" + lose.ToString());
                // The rank is the number of rows already spawned plus one, so the first row reads
                // "1. name".
                listUsername.text = (spawnedListItems.Count + 1).ToString() + ". " + userName;
                GameObject newItem = (GameObject) Instantiate(listTemplate);
                newItem.SetActive(true);
                newItem.transform.parent = listTemplate.transform.parent;
                newItem.transform.position = listTemplate.transform.position;
                newItem.transform.localScale = listTemplate.transform.localScale;
                // Clones are named by their zero-based row index.
                newItem.name = spawnedListItems.Count.ToString();
                spawnedListItems.Add(newItem);
            }
            listTable.Reposition();
        }
    }

    private void OnLogin(BaseEvent e)
    {
        // After login, requests the leaderboard extension with no parameters; the reply arrives in
        // OnExtensionResponse.
        s_SmartFox.Connection.Send(new ExtensionRequest("leaderboard", null));
    }

    private void OnLoginError(BaseEvent e)
    {
        // A login error while disconnected reconnects and logs in again through OnConnection.
        // While still connected, it just resends the login.
        if (!s_SmartFox.Connection.IsConnected)
        {
            s_SmartFox.Connection.Connect(lobbyScript.ip, lobbyScript.port);
        }
        else
        {
            LoginRequest request = new LoginRequest(SystemInfo.deviceUniqueIdentifier, lobbyScript.zonePW, lobbyScript.zone);
            s_SmartFox.Connection.Send(request);
        }
    }

	private IEnumerator SetupLeaderboard()
	{
		leaderboardURL = GlobalManager.serverRankURL;

		if(!bUsingExtensions)
		{
			print("getting leaderboard data");
			// The lambda runs with the JSON reply, whose "data" field holds a list of player
			// objects.
			yield return StartCoroutine(GlobalManager.GetDataFromServer(GlobalManager.SERVER_URL_TYPE.SERVER_HIGHSCORE, (JSONObject json) => {
				print("got leaderboard data");
				JSONObject dataJson = json.GetField("data");
				List<JSONObject> jsonList = dataJson.list;
				foreach(JSONObject oneJson in jsonList)
				{
					Dictionary<string, string> dicJson = oneJson.ToDictionary();
					string name = dicJson["userName"];
					// Names longer than 28 characters are cut to their first 28.
					if(name.Length > 28)
					{
						name = name.Substring(0, 28);
					}
					int level = 0;
					int winCount = 0;
					int matchCount = 0;
					// A field that fails to parse leaves its value at 0, since TryParse sets the
					// out value to 0 on failure.
					int.TryParse(dicJson["level"], out level);
					int.TryParse(dicJson["matches"], out matchCount);
					int.TryParse(dicJson["wins"], out winCount);
					// The parsed "level" field goes through CalculateRankFromXP, and the row shows
					// the result.
					level = GlobalManager.CalculateRankFromXP(level);

					listWinLose.text = winCount.ToString() + "/" + (matchCount - winCount).ToString();
					listUsername.text = name;
					listLevel.text = level.ToString();
					listBG1.SetActive(true);
					listBG2.SetActive(false);
					// Backgrounds alternate by row. The count is 0 before the first row, so row 1
					// shows listBG2, row 2 shows listBG1, and so on.
					if(spawnedListItems.Count % 2 == 0)
					{
						listBG1.SetActive(false);
						listBG2.SetActive(true);
					}
					GameObject newItem = (GameObject) Instantiate(listTemplate);
	                newItem.SetActive(true);
					newItem.transform.parent = listTemplate.transform.parent;
	                newItem.transform.position = listTemplate.transform.position;
	                newItem.transform.localScale = listTemplate.transform.localScale;
	                newItem.name = spawnedListItems.Count.ToString();
					spawnedListItems.Add(newItem);
				}
				listTable.Reposition();
			}));
		}
	}
}

/*
 * Matchmakes two players over a SmartFox connection kept in the shared s_SmartFox holder. On
 * enable it either reuses that connection and logs in, or builds and connects a new client that
 * logs in once connected. After login it joins the first visible, unlocked room with space, or
 * creates and joins a two-player game room named after the device id. FixedUpdate pumps SmartFox
 * events and, once the room is full, counts down five seconds before BeginGame starts the match
 * and disables this object. OnDisable then unhooks the handlers and stops the loop.
 */
using UnityEngine;
using System.Collections.Generic;
using Sfs2X.Core;


public class EnterLobby : MonoBehaviour
{
	public Transform spawnPointsRoot;
	
	/// <summary>
	/// Index of the spawn-point child that BeginGame uses. It is reset to 0 on enable and picked at
	/// random when a room is joined.
	/// </summary>
	public int nPlayer = 0;

	public Transform player;

	public UILabel username;

	public UIButtonMessage uiMessage;
	public UIPlayTween[] playTweens;

	public UILabel statusMessage;

	private Sfs2X.Entities.Room connectedRoom;

	private Sfs2X.SmartFox smartFox;

	/// <summary>
	/// True when this client created the room, or joined one named after its own device id. Only
	/// then does it lock and hide the room once it is full.
	/// </summary>
	private bool bCreatedRoom = false;


	public GameObject backButton;
	/// <summary>
	/// OnEnable switches on the first list and switches off the second; Back and BeginGame reverse
	/// both.
	/// </summary>
	public GameObject[] activateOnEnable, deactivateOnEnable;
	
	public string ip = "127.0.0.1";
	public int port = 9339;
	public string zone;
	public string zonePW = string.Empty;


	/// <summary>
	/// Seconds left before the match starts. It only counts down while the joined room is full, and
	/// resets to 5 whenever the room is not full or a user leaves.
	/// </summary>
	float fCountdownToBegin = 5.0f;

	Sfs2X.Entities.User ourself;

	/// <summary>
	/// Gates FixedUpdate. OnDisable and BeginGame clear it, so events stop being pumped here.
	/// </summary>
	bool bUpdate = true;

	void OnEnable()
	{
		fCountdownToBegin = 5f;
		nPlayer =0;
		bUpdate = true;
		bCreatedRoom = false;

		PlayerPrefs.SetString("CharName", username.text);


		TryToConnect();	

		foreach(var activeObj in activateOnEnable)
		{
			activeObj.SetActive(true);
		}

		foreach(var deactiveObj in deactivateOnEnable)
		{
			deactiveObj.SetActive(false);
		}

		// Resets the opponent's stats for the new match search.
		GlobalManager.enemyRank =1;
		GlobalManager.enemyWins =0;
		GlobalManager.enemyMatches =0;
	}

	void OnDisable()
	{
		// OnDisconnect nulls the shared connection, in which case no listeners are removed here.
		if (s_SmartFox.Connection != null)
		{
			s_SmartFox.Connection.RemoveEventListener(Sfs2X.Core.SFSEvent.CONNECTION, OnConnection);
			s_SmartFox.Connection.RemoveEventListener(Sfs2X.Core.SFSEvent.CONNECTION_LOST, OnDisconnect);
			s_SmartFox.Connection.RemoveEventListener(Sfs2X.Core.SFSEvent.LOGIN, OnLogin);
			s_SmartFox.Connection.RemoveEventListener(Sfs2X.Core.SFSEvent.LOGIN_ERROR, OnLoginError);
			s_SmartFox.Connection.RemoveEventListener(Sfs2X.Core.SFSEvent.LOGOUT, OnLogout);
			s_SmartFox.Connection.RemoveEventListener(Sfs2X.Core.SFSEvent.ROOM_JOIN, OnJoinRoom);
			s_SmartFox.Connection.RemoveEventListener(Sfs2X.Core.SFSEvent.ROOM_JOIN_ERROR, OnJoinError);
			s_SmartFox.Connection.RemoveEventListener(Sfs2X.Core.SFSEvent.USER_EXIT_ROOM, UserLeftRoom);
			s_SmartFox.Connection.RemoveEventListener(Sfs2X.Core.SFSEvent.SOCKET_ERROR, SocketError);
		}

		
		
		bUpdate = false;
		
		connectedRoom = null;
		bCreatedRoom = false;
	}


	void Back()
	{
		Debug.Log("EnterLobby:Back");

		foreach(var deactiveObj in deactivateOnEnable)
		{
			deactiveObj.SetActive(true);
		}
		
		foreach(var activeObj in activateOnEnable)
		{
			activeObj.SetActive(false);
		}

		backButton.SendMessage("Leave");
	}

	
	#region SmartFox Stuff
	/// <summary>
	/// With an already initialized shared connection, it registers the handlers and sends the login
	/// straight away. Otherwise it creates a client, registers the same handlers and connects;
	/// OnConnection then sends the login. Exceptions from creating or connecting are only logged.
	/// </summary>
	public void TryToConnect()
	{
		if (s_SmartFox.IsInitialized() == true)
		{
			smartFox = s_SmartFox.Connection;

			statusMessage.text = "Searching for match.";

			// In thread-safe mode SmartFox queues events until ProcessEvents is called, which
			// FixedUpdate does, so the handlers run on Unity's main thread.
			s_SmartFox.Connection.ThreadSafeMode = true;
			s_SmartFox.Connection.AddEventListener(Sfs2X.Core.SFSEvent.CONNECTION, OnConnection);
			s_SmartFox.Connection.AddEventListener(Sfs2X.Core.SFSEvent.CONNECTION_LOST, OnDisconnect);
			s_SmartFox.Connection.AddEventListener(Sfs2X.Core.SFSEvent.LOGIN, OnLogin);
			s_SmartFox.Connection.AddEventListener(Sfs2X.Core.SFSEvent.LOGIN_ERROR, OnLoginError);
			s_SmartFox.Connection.AddEventListener(Sfs2X.Core.SFSEvent.LOGOUT, OnLogout);
			s_SmartFox.Connection.AddEventListener(Sfs2X.Core.SFSEvent.ROOM_JOIN, OnJoinRoom);
			s_SmartFox.Connection.AddEventListener(Sfs2X.Core.SFSEvent.ROOM_JOIN_ERROR, OnJoinError);
			s_SmartFox.Connection.AddEventListener(Sfs2X.Core.SFSEvent.USER_EXIT_ROOM, UserLeftRoom);
			s_SmartFox.Connection.AddEventListener(Sfs2X.Core.SFSEvent.SOCKET_ERROR, SocketError);
			

			// The device's unique identifier serves as the login name, with the configured zone
			// and zone password.
			Sfs2X.Requests.LoginRequest login = new Sfs2X.Requests.LoginRequest(SystemInfo.deviceUniqueIdentifier, zonePW, zone);
			
			smartFox.Send(login);
			statusMessage.text = "Logging in.";

			Debug.Log("EnterLobby:OnEnable:IsInitialized");

			return;
		}

		try
		{
			s_SmartFox.Connection = new Sfs2X.SmartFox(false);
			smartFox = s_SmartFox.Connection;
			smartFox.ThreadSafeMode = true;
			
			smartFox.AddEventListener(Sfs2X.Core.SFSEvent.CONNECTION, OnConnection);
			smartFox.AddEventListener(Sfs2X.Core.SFSEvent.CONNECTION_LOST, OnDisconnect);
			smartFox.AddEventListener(Sfs2X.Core.SFSEvent.LOGIN, OnLogin);
			smartFox.AddEventListener(Sfs2X.Core.SFSEvent.LOGIN_ERROR, OnLoginError);
			smartFox.AddEventListener(Sfs2X.Core.SFSEvent.LOGOUT, OnLogout);
			smartFox.AddEventListener(Sfs2X.Core.SFSEvent.ROOM_JOIN, OnJoinRoom);
			smartFox.AddEventListener(Sfs2X.Core.SFSEvent.ROOM_JOIN_ERROR, OnJoinError);
			smartFox.AddEventListener(Sfs2X.Core.SFSEvent.USER_EXIT_ROOM, UserLeftRoom);
			smartFox.AddEventListener(Sfs2X.Core.SFSEvent.SOCKET_ERROR, SocketError);
			
			smartFox.Connect(ip, port);
			statusMessage.text = "Connecting to server...";

			
			Debug.Log("EnterLobby:OnEnable:TryingToConnect");


		}
		catch (System.Exception e)
		{
			Debug.Log("EnterLobby:OnEnable:Exception?:" + e.Message);
			
		}
	}



	void SocketError(BaseEvent e)
	{
		Debug.Log("EnterLobby:SocketError");
	}

	/// <summary>
	/// Pumps SmartFox events every physics step, then runs the start countdown while the room is
	/// full. For example, with a 0.02 s fixed step, about 250 steps pass before the value drops
	/// below zero. The label shows the integer part, so 4.3 displays "Starting in: 4".
	/// </summary>
	void FixedUpdate()
	{
		
		if (bUpdate == false)
			return;
		
		if (smartFox != null)
			smartFox.ProcessEvents();

		if (connectedRoom != null)
		{
			if (connectedRoom.UserCount == connectedRoom.MaxUsers)
			{
				if (statusMessage != null)
					statusMessage.text = "Starting in: "+ (int)fCountdownToBegin;

				fCountdownToBegin -= Time.fixedDeltaTime;
				if (fCountdownToBegin < 0)
				{
					Debug.Log("time to begin game");
					// Only the creator sends the password-state change; the local room entry is
					// then marked hidden and protected as well.
					if (smartFox != null && bCreatedRoom)
					{
						smartFox.Send(new Sfs2X.Requests.ChangeRoomPasswordStateRequest(connectedRoom, "locked"));
						connectedRoom.IsHidden = true;
						connectedRoom.IsPasswordProtected = true;
					}

					// BeginGame disables this object, which runs OnDisable and stops further
					// countdown steps.
					BeginGame();

				}
			}else
			fCountdownToBegin = 5f;
		}

	}

	/// <summary>
	/// Counts the match and passes the new total to s_SmartFox.SetUserData. It then swaps the UI
	/// object lists back, moves the player to the chosen spawn, and fires the configured UI message
	/// and tweens before disabling this object.
	/// </summary>
	void BeginGame()
	{
		GlobalManager.matches++;
		s_SmartFox.SetUserData("matches", GlobalManager.matches);

		Debug.Log("EnterLobby: BeginGame");

		foreach(var deactiveObj in deactivateOnEnable)
		{
			if (deactiveObj != null)
				deactiveObj.SetActive(true);
		}

		foreach(var activeObj in activateOnEnable)
		{
			if (activeObj != null)
				activeObj.SetActive(false);
		}

		// nPlayer comes from Random.Range(0, childCount), whose upper bound is exclusive, so it is
		// a valid child index. With two spawn points it is 0 or 1.
		Transform desiredSpawn = spawnPointsRoot.GetChild(nPlayer);
		if (desiredSpawn != null)
			player.position = desiredSpawn.position;

		if (uiMessage.target != null)
		{
			uiMessage.target.SendMessage(uiMessage.functionName);
		}

		foreach(var tween in playTweens)
		{
			if (tween != null)
			{
				tween.enabled = true;
				tween.Play(false);
			}
		}

		gameObject.SetActive(false);

		bUpdate = false;

		// A BetValue of 100 passes -100, deducting the stake when the match starts. GetInt returns
		// 0 when the key is missing.
		GlobalManager.GainedMoney(-PlayerPrefs.GetInt("BetValue"));
	}



	/// <summary>
	/// On success it sends the login. On failure it enables BlueBox HTTP tunnelling and connects
	/// again, so each failed attempt starts another one.
	/// </summary>
	void OnConnection(BaseEvent e)
	{
		Debug.Log("EnterLobby:Connected");

		if ((bool)e.Params["success"])
		{
			Sfs2X.Requests.LoginRequest login = new Sfs2X.Requests.LoginRequest(SystemInfo.deviceUniqueIdentifier, zonePW, zone);
			smartFox.Send(login);
			statusMessage.text = "Logging in.";
		}
		else
		{
			Debug.Log("Cant connect");

			statusMessage.text = "Can't connect!";

			s_SmartFox.Connection.UseBlueBox = true;
			s_SmartFox.Connection.Connect(ip, port);
		}
	}

	/// <summary>
	/// Any departure from the joined room restarts a partly elapsed countdown from 5, and the room
	/// must fill again before it runs.
	/// </summary>
	void UserLeftRoom(BaseEvent e)
	{
		Debug.Log("EnterLobby:UserLeftRoom");
		
		Sfs2X.Entities.Room room = (Sfs2X.Entities.Room) e.Params["room"];
		Sfs2X.Entities.User user = (Sfs2X.Entities.User) e.Params["user"];
		
		if (connectedRoom != null && room.Id == connectedRoom.Id)
		{
			fCountdownToBegin = 5f;
			statusMessage.text = "Waiting for players.";
			
			Debug.Log("user left our room: " + user.Name);
		}
	}

	void OnConnectionLost(BaseEvent e)
	{
		Debug.Log("EnterLobby:ConnectionLost");

		statusMessage.text = "Connection Lost.";
	}
	
	/// <summary>
	/// Keeps the logged-in user and passes the player's stats to s_SmartFox.SetUserData as user
	/// variables. It then runs matchmaking at once on the room list the client already holds.
	/// </summary>
	void OnLogin(BaseEvent e)
	{
		Debug.Log("EnterLobby:Login");
		
		statusMessage.text = "Searching for match.";

		ourself = (Sfs2X.Entities.User)e.Params["user"];
		
		List<Sfs2X.Entities.Variables.UserVariable> userVariables = new List<Sfs2X.Entities.Variables.UserVariable>();
		userVariables.Add(new Sfs2X.Entities.Variables.SFSUserVariable("name", GlobalManager.username));
		userVariables.Add(new Sfs2X.Entities.Variables.SFSUserVariable("matches", GlobalManager.matches));
		userVariables.Add(new Sfs2X.Entities.Variables.SFSUserVariable("wins", GlobalManager.wins));
		userVariables.Add(new Sfs2X.Entities.Variables.SFSUserVariable("rank", GlobalManager.ranking));
		
		s_SmartFox.SetUserData("data", userVariables);

		// Check if there are rooms to join or not
		OnRoomList(smartFox.RoomManager.GetRoomList());
	}
	
	/// <summary>
	/// If the socket has dropped it reconnects, which leads back to OnConnection and another login;
	/// otherwise it resends the same login directly.
	/// </summary>
	void OnLoginError(BaseEvent e)
	{
		Debug.Log("EnterLobby:LoginError");

		statusMessage.text = "Login Failed.";

		if (smartFox.IsConnected == false)
		{
			smartFox.Connect(ip, port);
		}
		else
		{
			Sfs2X.Requests.LoginRequest login = new Sfs2X.Requests.LoginRequest(SystemInfo.deviceUniqueIdentifier, zonePW, zone);
			smartFox.Send(login);
		}
	}

	void OnLogout(BaseEvent e)
	{
		Debug.Log("EnterLobby:Logout");
		statusMessage.text = "Connection Lost.";
		ourself = null;
	}
	
	/// <summary>
	/// Clearing the shared connection also makes OnDisable skip removing listeners.
	/// </summary>
	void OnDisconnect(BaseEvent e)
	{
		Debug.Log("EnterLobby:Disconnect");
		statusMessage.text = "Connection lost.";

		s_SmartFox.Connection = null;

		ourself = null;
	}

	#region test join

	/// <summary>
	/// Does nothing once a room is joined. Otherwise it joins the first room that is neither
	/// hidden, password-protected nor full; with rooms at 2/2 and 1/2 users it skips the first and
	/// joins the second. If no room qualifies, it creates a public two-player game room named after
	/// the device id, with password changes allowed so it can be locked later.
	/// </summary>
	void OnRoomList(List<Sfs2X.Entities.Room> roomList)

	{
		if (connectedRoom != null)
			return;
		
		foreach (Sfs2X.Entities.Room room in roomList)
		{
			if (room.IsHidden || room.IsPasswordProtected)
				continue;

			if (room.MaxUsers != room.UserCount)
			{
				Debug.Log("trying to join room: " + room.Name);
				smartFox.Send(new Sfs2X.Requests.JoinRoomRequest(room.Name));
				return;
			}

		}

		Debug.Log("trying to create a room: " + SystemInfo.deviceUniqueIdentifier);
		
	

		Sfs2X.Requests.Game.SFSGameSettings settings = new Sfs2X.Requests.Game.SFSGameSettings(SystemInfo.deviceUniqueIdentifier);
		settings.IsGame = true;
		settings.IsPublic = true;
		settings.MaxUsers = 2;
		settings.Permissions = new Sfs2X.Requests.RoomPermissions();
		settings.Permissions.AllowPasswordStateChange = true;
		settings.MinPlayersToStartGame = 2;
		
		smartFox.Send( new Sfs2X.Requests.Game.CreateSFSGameRequest(settings));
		// Creating a game room does not join it, so the creator joins it next.
		smartFox.Send(new Sfs2X.Requests.JoinRoomRequest(SystemInfo.deviceUniqueIdentifier));
		// This is set before the join reply arrives; OnJoinRoom sets it as well when the room name
		// matches the device id.
		bCreatedRoom = true;
	}
		
		/// <summary>
		/// Records the joined room and picks a random spawn index. If the room is already full on
		/// arrival and this client created it, it is locked and hidden. A joiner that fills someone
		/// else's room does not lock it; the creator's FixedUpdate does when the countdown ends.
		/// </summary>
		void OnJoinRoom(BaseEvent e)
		{
			Sfs2X.Entities.Room room = (Sfs2X.Entities.Room)e.Params["room"];
			Debug.Log("joined room: " + room.Name);

			if (room.Name == SystemInfo.deviceUniqueIdentifier)
				bCreatedRoom = true;
			
			statusMessage.text = "Waiting for players.";

			nPlayer = Random.Range(0,spawnPointsRoot.childCount); 
			connectedRoom = room;

		if (connectedRoom == null)
			Debug.Log("room is null");

		if (connectedRoom == null)
			return;

		
		// The room counts as full when the user count reaches either MaxUsers or Capacity.
		if ( connectedRoom.UserCount == connectedRoom.MaxUsers || connectedRoom.UserCount == connectedRoom.Capacity)
		{
			if (bCreatedRoom)
				smartFox.Send(new Sfs2X.Requests.ChangeRoomPasswordStateRequest(room, "locked"));

			if (bCreatedRoom)
			{
				room.IsPasswordProtected = true;
				Debug.Log("locking room: "+room.Name);
				connectedRoom.IsHidden = true;

			}
		}

			
		Debug.Log("EnterLobby:Successfully joined room");
	}

	/// <summary>
	/// A failed join runs room selection again through RefreshRoomList.
	/// </summary>
	void OnJoinError(BaseEvent e)
	{
		Debug.Log("EnterLobby:JoinError");

		RefreshRoomList();
	}

	/// <summary>
	/// Re-runs OnRoomList only while a client and room manager exist and no room is joined. The
	/// message is logged whenever any of these checks fails, including when a room is already
	/// joined.
	/// </summary>
	void RefreshRoomList()
	{
		
		Debug.Log("EnterLobby:RefreshRoomList");
		if (smartFox != null && smartFox.RoomManager != null && connectedRoom == null)
			OnRoomList(smartFox.RoomManager.GetRoomList());
		else
			Debug.Log("room manager is null....");
	}
	#endregion
	#endregion
}

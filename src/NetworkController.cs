/*
 * Bridges the SmartFox connection to the scene while a multiplayer match is running. OnEnable
 * caches the client from GetClient and registers listeners. FixedUpdate then calls ProcessEvents
 * so those listeners run, and OnDisable or OnApplicationQuit removes them. Room events are kept
 * only for rooms the local user has joined and are turned into SendMessage calls on this object.
 * Object messages are dispatched on their "_cmd" string to per-command methods, which forward the
 * payload to the sender's "remote_<id>" object or, for commands aimed at this client, to the
 * object named "Player".
 */
using UnityEngine;
using System.Collections.Generic;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;
using Sfs2X.Entities;
using Sfs2X.Core;

public class NetworkController : MonoBehaviour {
    
    /// <summary>
    /// Set once per OnEnable from GetClient and shared by every instance because it is static. It
    /// stays null when GetClient refuses, and then FixedUpdate pumps nothing.
    /// </summary>
    private static Sfs2X.SmartFox smartFoxClient;
	/// <summary>
	/// Receives PlayerWonNetwork when the joined room drops to a single user.
	/// </summary>
	public GameState game;
	/// <summary>
	/// True between OnEnable and OnDisable; it gates event processing in FixedUpdate.
	/// </summary>
	private bool started;

    /// <summary>
    /// Returns the shared connection only when it exists, is connected, the game type is not single
    /// player and GameState.IsPlaying() is true; otherwise it returns null, so callers must
    /// null-check before sending.
    /// </summary>
    public static Sfs2X.SmartFox GetClient () {
		if (s_SmartFox.Connection == null || !s_SmartFox.Connection.IsConnected || GlobalManager.s_gameType == GlobalManager.eGameType.SINGLEPLAYER || !GameState.IsPlaying()) {
			return null;    
		}
		return s_SmartFox.Connection;
    }
	
	/// <summary>
	/// Each Add here is mirrored by a Remove in UnsubscribeEvents. Keep both lists identical, or a
	/// listener stays registered after OnDisable and keeps calling into this component.
	/// </summary>
	private void SubscribeEvents() {
	    if (s_SmartFox.Connection != null) {
	        s_SmartFox.Connection.AddEventListener(SFSEvent.ROOM_JOIN, OnJoinRoom);
	        s_SmartFox.Connection.AddEventListener(SFSEvent.USER_ENTER_ROOM, OnUserEnterRoom);
	        s_SmartFox.Connection.AddEventListener(SFSEvent.USER_EXIT_ROOM, OnUserLeaveRoom);
	        s_SmartFox.Connection.AddEventListener(SFSEvent.OBJECT_MESSAGE, OnObjectReceived);
            s_SmartFox.Connection.AddEventListener(SFSEvent.USER_COUNT_CHANGE, OnUserCountChange);
            s_SmartFox.Connection.AddEventListener(SFSEvent.CONNECTION_LOST, OnConnectionLost);
            s_SmartFox.Connection.AddEventListener(SFSEvent.LOGOUT, OnLogout);
	    }
	}
	
	private void UnsubscribeEvents() {
		if (s_SmartFox.Connection != null) {
			s_SmartFox.Connection.RemoveEventListener(SFSEvent.ROOM_JOIN, OnJoinRoom);
			s_SmartFox.Connection.RemoveEventListener(SFSEvent.USER_ENTER_ROOM, OnUserEnterRoom);
			s_SmartFox.Connection.RemoveEventListener(SFSEvent.USER_EXIT_ROOM, OnUserLeaveRoom);
			s_SmartFox.Connection.RemoveEventListener(SFSEvent.OBJECT_MESSAGE, OnObjectReceived);
            s_SmartFox.Connection.RemoveEventListener(SFSEvent.USER_COUNT_CHANGE, OnUserCountChange);
            s_SmartFox.Connection.RemoveEventListener(SFSEvent.CONNECTION_LOST, OnConnectionLost);
            s_SmartFox.Connection.RemoveEventListener(SFSEvent.LOGOUT, OnLogout);
		}
	}
		
	
	/// <summary>
	/// ProcessEvents delivers queued SmartFox events to the handlers below. They therefore run
	/// inside FixedUpdate on the main thread, and only while started is true and a client was
	/// obtained.
	/// </summary>
	void FixedUpdate () {
		
		if (started && smartFoxClient != null) {
			smartFoxClient.ProcessEvents();
		}
	}
	
	void OnEnable () {
		// Keeps the player loop, and with it FixedUpdate's event pumping, running while the
		// application lacks focus.
		Application.runInBackground = true;
		// Read only here: if the match is not yet playing when the component is enabled, the
		// cached client stays null until it is enabled again.
		smartFoxClient = GetClient();
		SubscribeEvents();
		started = true;
		// Handled by SpawnPlayers on components of this same GameObject; OnJoinRoom sends it again
		// after a room join.
		SendMessage("SpawnPlayers");
	}
	
	void OnDisable () {
		// Cleared before unsubscribing so FixedUpdate stops pumping as soon as the component is
		// off.
		started = false;
		UnsubscribeEvents();
	}
	
	void OnApplicationQuit() {
        UnsubscribeEvents();
		if (smartFoxClient != null)
        	smartFoxClient.Disconnect();
        Debug.Log("Quit");
    }
	
	/// <summary>
	/// Losing the connection or logging out ends the match through GlobalManager.EndGame.
	/// </summary>
	void OnConnectionLost (BaseEvent e) {
		GlobalManager.EndGame();
	}
    
	void OnLogout (BaseEvent e) {
		GlobalManager.EndGame();
	}
	
	void OnExitRoom (BaseEvent e) {
		if (s_SmartFox.Connection != null)
		if (s_SmartFox.Connection.MySelf.IsJoinedInRoom((Room)e.Params["room"])) {
			GlobalManager.EndGame();
		}
	}
	
	void OnJoinRoom (BaseEvent e) {
		// The cast expects the event to carry a Room under "room". Joins of rooms the local user
		// is not in are ignored.
		if (s_SmartFox.Connection != null)
		if (s_SmartFox.Connection.MySelf.IsJoinedInRoom((Room)e.Params["room"])) {
			SendMessage("SpawnPlayers");
			Debug.Log("Connected !");
			Debug.Log("Player joined room: "+((Room)e.Params["room"]).Name);
		}
	}
	
	/// <summary>
	/// When the local user's room falls to one user, e.g. from 2 to 1 after the opponent leaves,
	/// PlayerWon runs 0.2 seconds later via Invoke and calls game.PlayerWonNetwork.
	/// </summary>
	void OnUserCountChange (BaseEvent e) {
		Room changeRoom = (Room)e.Params["room"];
		if (s_SmartFox.Connection != null)
		if (s_SmartFox.Connection.MySelf.IsJoinedInRoom((Room)e.Params["room"])) {
			Debug.Log("New number of players: "+changeRoom.UserCount+", in room: "+changeRoom.Name);
			if (changeRoom.UserCount == 1) {
				Invoke("PlayerWon", 0.2f);
			}
		}
	}
	
	void PlayerWon () {
		game.PlayerWonNetwork();
	}
	
	/// <summary>
	/// Forwards the entering SFSUser to UserEnterRoom handlers on this GameObject.
	/// </summary>
	void OnUserEnterRoom (BaseEvent e) {
		
		SFSUser user = (SFSUser)e.Params["user"];
		if (s_SmartFox.Connection != null)
		if (s_SmartFox.Connection.MySelf.IsJoinedInRoom((Room)e.Params["room"])) {
			SendMessage("UserEnterRoom", user);
			Debug.Log("Player entered room, user name: "+user.Name);
		}
	}
	
	/// <summary>
	/// Only the leaving user's Id is forwarded, as the argument of UserLeaveRoom.
	/// </summary>
	void OnUserLeaveRoom (BaseEvent e) {
		SFSUser user = (SFSUser)e.Params["user"];
		if (s_SmartFox.Connection != null)
		if (s_SmartFox.Connection.MySelf.IsJoinedInRoom((Room)e.Params["room"])) {
			SendMessage("UserLeaveRoom", user.Id);
			Debug.Log("Player left room: "+((Room)e.Params["room"]).Name+", user name: "+user.Name);
		}
	}
	
	/// <summary>
	/// The "_cmd" string picks the handler; a command that matches no case falls through the switch
	/// and the message is dropped.
	/// </summary>
	void OnObjectReceived(BaseEvent e) {
		ISFSObject data = (SFSObject)e.Params["message"];
		SFSUser fromUser = (SFSUser)e.Params["sender"];
		int fromId = fromUser.Id;
		
		string cmd = data.GetUtfString("_cmd");
		switch (cmd) {
            case "t":
                SendTransformToRemotePlayerObject(data, fromUser);
                break;
			case "f":
				ForceSendTransform(data);
                break;
			case "a":
                SendAnimationMessageToRemotePlayerObject(data, fromUser);
                break;
            case "tu":
                SendTransformActiveUpdateToRemotePlayerObject(data, fromUser);
                break;
			case "wa":
                SendWeaponAttackToRemotePlayerObject(data, fromUser);
                break;
            case "stat":
                SendStatsToRemotePlayerObject(data, fromUser);
                break;
            case "damaged":
                SendDamageToRemotePlayerObject(data, fromUser);
                break;
            case "damagep":
                SendDamagePointToRemotePlayerObject(data, fromUser);
                break;
			case "ss":
                SendStopSoundToRemotePlayerObject(data, fromUser);
                break;
            case "ps":
                SendPlaySoundToRemotePlayerObject(data, fromUser);
                break;
            case "wepAtk":
                SendWeaponAttackBeginToRemotePlayerObject(data, fromUser);
                break;
            case "wepStopAtk":
                SendWeaponAttackEndToRemotePlayerObject(data, fromUser);
                break;
            case "name":
                SendNameToRemotePlayerObject(data, fromUser);
                break;
            case "skin":
                SendOtherToRemotePlayerObject(data, fromUser);
                break;
		}
	}
	
	/// <summary>
	/// Most Send...ToRemotePlayerObject methods below follow this pattern. They skip packets from
	/// the local user, look up the scene object named "remote_" plus the sender Id (e.g.
	/// "remote_12" for user 12) and forward the payload to one method on it. If no such object
	/// exists, the packet is dropped.
	/// </summary>
	void SendTransformToRemotePlayerObject(ISFSObject data, SFSUser fromUser) {
		
		//If the package wasn't from us, send it to the player object
		int fromId = (fromUser).Id;
		if (fromId != smartFoxClient.MySelf.Id) {
			GameObject remotePlayer = GameObject.Find("remote_"+fromId);
			if (remotePlayer) {
				remotePlayer.SendMessage("ReceiveTransform", data);
			}
		}
	}
	
	void SendNameToRemotePlayerObject(ISFSObject data, SFSUser fromUser) {
		
		//If the package wasn't from us, send it to the player object
		int fromId = (fromUser).Id;
		if (fromId != smartFoxClient.MySelf.Id) {
			GameObject remotePlayer = GameObject.Find("remote_"+fromId);
			if (remotePlayer) {
				remotePlayer.SendMessage("NetworkSetName", data);
			}
		}
	}
	
	/// <summary>
	/// Skin and rank data sent by the sender's OtherSynchronizer reach NetworkSetOther on its
	/// remote copy through this path.
	/// </summary>
	void SendOtherToRemotePlayerObject(ISFSObject data, SFSUser fromUser) {
		
		//If the package wasn't from us, send it to the player object
		int fromId = (fromUser).Id;
		if (fromId != smartFoxClient.MySelf.Id) {
			GameObject remotePlayer = GameObject.Find("remote_"+fromId);
			if (remotePlayer) {
				remotePlayer.SendMessage("NetworkSetOther", data);
			}
		}
	}
	
	void SendTransformActiveUpdateToRemotePlayerObject(ISFSObject data, SFSUser fromUser) {
		
		//If the package wasn't from us, send it to the player object
		int fromId = (fromUser).Id;
		if (fromId != smartFoxClient.MySelf.Id) {
			GameObject remotePlayer = GameObject.Find("remote_"+fromId);
			if (remotePlayer) {
				remotePlayer.SendMessage("SetTransformActive", data);
			}
		}
	}
	
	void SendWeaponAttackToRemotePlayerObject(ISFSObject data, SFSUser fromUser) {
		
		//If the package wasn't from us, send it to the player object
		int fromId = (fromUser).Id;
		if (fromId != smartFoxClient.MySelf.Id) {
			GameObject remotePlayer = GameObject.Find("remote_"+fromId);
			if (remotePlayer) {
				remotePlayer.SendMessage("SetWeaponAttack", data);
			}
		}
	}
	
	void SendWeaponAttackBeginToRemotePlayerObject(ISFSObject data, SFSUser fromUser) {
		
		//If the package wasn't from us, send it to the player object
		int fromId = (fromUser).Id;
		if (fromId != smartFoxClient.MySelf.Id) {
			GameObject remotePlayer = GameObject.Find("remote_"+fromId);
			if (remotePlayer) {
				remotePlayer.SendMessage("NetworkAttack", data);
			}
		}
	}
	
	void SendWeaponAttackEndToRemotePlayerObject(ISFSObject data, SFSUser fromUser) {
		
		//If the package wasn't from us, send it to the player object
		int fromId = (fromUser).Id;
		if (fromId != smartFoxClient.MySelf.Id) {
			GameObject remotePlayer = GameObject.Find("remote_"+fromId);
			if (remotePlayer) {
				remotePlayer.SendMessage("NetworkEndAttack", data);
			}
		}
	}
	
	void SendStopSoundToRemotePlayerObject(ISFSObject data, SFSUser fromUser) {
		
		int fromId = (fromUser).Id;
		if (fromId != smartFoxClient.MySelf.Id) {
			GameObject remotePlayer = GameObject.Find("remote_"+fromId);
			if (remotePlayer) {
				remotePlayer.SendMessage("NetworkStopSound", data);
			}
		}
	}
	
	void SendPlaySoundToRemotePlayerObject(ISFSObject data, SFSUser fromUser) {
		
		int fromId = (fromUser).Id;
		if (fromId != smartFoxClient.MySelf.Id) {
			GameObject remotePlayer = GameObject.Find("remote_"+fromId);
			if (remotePlayer) {
				remotePlayer.SendMessage("NetworkPlaySound", data);
			}
		}
	}
	
	/// <summary>
	/// Routed by the payload's "id", not by the sender. Only the client whose own Id equals it
	/// applies the hit, through DoNetworkHitDamage on its object named "Player".
	/// </summary>
	void SendDamageToRemotePlayerObject(ISFSObject data, SFSUser fromUser) {
		
		int clientId = smartFoxClient.MySelf.Id;
		int hitId = data.GetInt("id");
		if (clientId == hitId) {
			GameObject player = GameObject.Find("Player");
			if (player) {
				player.SendMessage("DoNetworkHitDamage", data);
			}
		}
	}
	
	/// <summary>
	/// Unlike "damaged", "damagep" goes to the sender's remote copy, as the other forwarders do.
	/// </summary>
	void SendDamagePointToRemotePlayerObject(ISFSObject data, SFSUser fromUser) {
		
		//If the package wasn't from us, send it to the player object
		int fromId = (fromUser).Id;
		if (fromId != smartFoxClient.MySelf.Id) {
			GameObject remotePlayer = GameObject.Find("remote_"+fromId);
			if (remotePlayer) {
				remotePlayer.SendMessage("DoNetworkHitPoint", data);
			}
		}
	}
	
	void SendStatsToRemotePlayerObject(ISFSObject data, SFSUser fromUser) {
		
		//If the package wasn't from us, send it to the player object
		int fromId = (fromUser).Id;
		if (fromId != smartFoxClient.MySelf.Id) {
			GameObject remotePlayer = GameObject.Find("remote_"+fromId);
			if (remotePlayer) {
				remotePlayer.SendMessage("NetworkSetStats", data);
			}
		}
	}
	
	/// <summary>
	/// Addressed by "to_uid" rather than by sender. When it names this client, the local "Player"
	/// object is asked to run ForceSendTransform and then ForceUpdate, in that order.
	/// </summary>
	void ForceSendTransform(ISFSObject data) {
		if (data.GetInt("to_uid") == smartFoxClient.MySelf.Id) {
			GameObject player = GameObject.Find("Player");
			if (player) {
				player.SendMessage("ForceSendTransform");
			}
			if (player) {
				player.SendMessage("ForceUpdate");
			}
		}
		
	}
	
	/// <summary>
	/// Only the "mes" string is forwarded to PlayAnimationNetwork, not the whole payload.
	/// </summary>
	void SendAnimationMessageToRemotePlayerObject(ISFSObject data, SFSUser fromUser) {
		
		//If the package wasn't from us, send it to the player object
		int fromId = (fromUser).Id;
		if (fromId != smartFoxClient.MySelf.Id) {
			GameObject remotePlayer = GameObject.Find("remote_"+fromId);
			if (remotePlayer) {
				remotePlayer.SendMessage("PlayAnimationNetwork", data.GetUtfString("mes"));
			}
		}
	}
	
}

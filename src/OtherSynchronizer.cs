/*
 * Shares each player's skin choice and their rank, wins and matches with the other clients. On the
 * sending side, ForceUpdate packs the saved skin settings and GlobalManager stats into a "skin"
 * object message. It resends this whenever a room is joined, a user enters or the skin changes. On
 * the receiving side, NetworkSetOther stores the opponent's stats in GlobalManager and retextures
 * this object's materials, loading skins from Resources or downloading them in ApplyWWWSkin.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Random = UnityEngine.Random;
using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;
using Sfs2X.Entities;

public class OtherSynchronizer : MonoBehaviour {

	private bool sendMode = false;
	private bool receiveMode = false;
	
	public LoadSkin loadSkinScript;
	
	public Material[] gearMats;
	public Material[] skinMats;
	
	private bool bRegisteredEvents = false;
	
	private void StartSending () {
		if (s_SmartFox.Connection == null) {
			return;
		}
		sendMode = true;
		receiveMode = false;
		ForceUpdate();
		
        // Removing before adding keeps one registration each, even if StartSending runs more than
        // once.
        if (s_SmartFox.Connection != null) {
	        s_SmartFox.Connection.RemoveEventListener(SFSEvent.ROOM_JOIN, OnJoinRoom);
	        s_SmartFox.Connection.RemoveEventListener(SFSEvent.USER_ENTER_ROOM, OnUserEnterRoom);
	        s_SmartFox.Connection.AddEventListener(SFSEvent.ROOM_JOIN, OnJoinRoom);
	        s_SmartFox.Connection.AddEventListener(SFSEvent.USER_ENTER_ROOM, OnUserEnterRoom);
	    }
		bRegisteredEvents = true;
	}
	
	void OnDisable() {
		// Only removes listeners that StartSending registered.
		if (bRegisteredEvents) {
	        if (s_SmartFox.Connection != null) {
		        s_SmartFox.Connection.RemoveEventListener(SFSEvent.ROOM_JOIN, OnJoinRoom);
		        s_SmartFox.Connection.RemoveEventListener(SFSEvent.USER_ENTER_ROOM, OnUserEnterRoom);
		    }
			bRegisteredEvents = false;
		}
	}
	
    void OnJoinRoom (BaseEvent e) {
        ForceUpdate();
    }
    
    void OnUserEnterRoom (BaseEvent e) {
        ForceUpdate();
    }
    
    private void StartReceiving () {
		if (s_SmartFox.Connection == null) {
			return;
		}
		sendMode = false;
		receiveMode = true;
	}

	int rank = 0;
	int wins = 0;
	int matches = 0;
	
	void NetworkSetOther (SFSObject data) {
		
		if (receiveMode) {	
			// A download still running for an older skin message must not overwrite this one.
			StopAllCoroutines();
			string GearSkin = data.GetUtfString("GearSkin");
			string CharSkin = data.GetUtfString("CharSkin");
			bool skinIsLocal = data.GetBool("SkinIsLocal");
			
			// Stats missing from the message fall back to rank 1, wins 0 and matches 0 rather than
			// keeping the previous sender's values.
			rank = 1;
			wins = 0;
			matches = 0;
			if (data.ContainsKey("rank")) {
				rank = data.GetInt("rank");
			}
			if (data.ContainsKey("wins")) {
				wins = data.GetInt("wins");
			}
			if (data.ContainsKey("matches")) {
				matches = data.GetInt("matches");
			}
			
			GlobalManager.enemyMatches = matches;
			GlobalManager.enemyWins = wins;
			GlobalManager.enemyRank = rank;
			
			Texture2D charTex = null;
			// A local skin is applied at once below. A remote one is applied later by
			// ApplyWWWSkin, so charTex stays null here and the skin loop is skipped.
			if (skinIsLocal) {
				charTex = (Texture2D)Resources.Load(CharSkin);
			} else {
				StartCoroutine(ApplyWWWSkin(CharSkin));
			}
			
			Renderer[] renderers = gameObject.GetComponentsInChildren<Renderer>(true);
			if (charTex != null) {
				foreach(Renderer r in renderers) {
					foreach(Material m in r.materials) {
						foreach(Material match in skinMats) {
							// Renderer.materials returns per-renderer copies whose names carry a "
							// (Instance)" suffix, so a skinMats entry named "Body" matches "Body
							// (Instance)".
							if (m.name == match.name + " (Instance)") {
								m.mainTexture = charTex;
							}
						}
					}
				}
			}
			
			// The gear texture always comes from Resources. If GearSkin names no resource,
			// Resources.Load returns null and the gear materials are left with no texture.
			Texture2D ownTex = (Texture2D)Resources.Load(GearSkin);
			
			foreach(Renderer r in renderers) {
				foreach(Material m in r.materials) {
					foreach(Material match in gearMats) {
						if (m.name == match.name + " (Instance)") {
							m.mainTexture = ownTex;
						}
					}
				}
			}
		}
	}
	
	IEnumerator ApplyWWWSkin(string skinName) {
		
		WWW url = new WWW("http://skins.minecraft.net/MinecraftSkins/"+System.Uri.EscapeDataString(skinName ?? string.Empty)+".png");
		// Yielding the WWW resumes the coroutine once the download finishes or fails; a failed
		// request leaves the materials untouched.
		yield return url;
		
		// Each read of url.texture makes a new texture, so it is read once.
		Texture2D skin = string.IsNullOrEmpty(url.error) ? url.texture : null;
		if(skin == null) {
			//error, bail out
		} else {
			Renderer[] renderers = gameObject.GetComponentsInChildren<Renderer>(true);
			foreach(Renderer r in renderers) {
				foreach(Material rm in r.materials) {
					foreach(Material m in skinMats) {
						if (rm.name == m.name + " (Instance)") {
							rm.mainTexture = skin;
							// Point filtering keeps each texel of the downloaded skin sharp
							// instead of blurred when magnified.
							rm.mainTexture.filterMode = FilterMode.Point;
						}
					}
				}
			}
		}
	}
	
	// TextureScroll sends this to the player when a new skin is chosen.
	void ChangedSkin() {
		ForceUpdate();
	}
	
	void ForceUpdate() {
		
		if (s_SmartFox.Connection == null) {
			return;
		}
		
		if (sendMode) {
			// GetClient returns null outside a connected, playing multiplayer match, so no message
			// is sent then.
			SmartFox smartFoxClient = NetworkController.GetClient();
			if (smartFoxClient == null) {
				return;
			}
			
			// The fallbacks apply when the player has never saved a skin choice; SkinIsLocal
			// counts as local only when it is stored as 1.
			string GearSkin = PlayerPrefs.GetString("GearSkin", "Textures/GladiatorSkinFree/warbot-01");
			string CharSkin = PlayerPrefs.GetString("CharSkin", "Textures/SkinsFree/Steve");
			bool skinIsLocal = (PlayerPrefs.GetInt("SkinIsLocal") == 1);
			
			SFSObject changeObj = new SFSObject();
			changeObj.PutUtfString("_cmd", "skin");
			changeObj.PutUtfString("GearSkin", GearSkin);
			changeObj.PutUtfString("CharSkin", CharSkin);
			changeObj.PutBool("SkinIsLocal", skinIsLocal);
			
			changeObj.PutInt("wins", GlobalManager.wins);
			changeObj.PutInt("matches", GlobalManager.matches);
			changeObj.PutInt("rank", GlobalManager.ranking);
			
			if (smartFoxClient == null) {
				return;
			}
			smartFoxClient.Send(new ObjectMessageRequest(changeObj));
		}
	}
	
}

using UnityEngine;
using Sfs2X;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;

/// <summary>
/// Sits beside NetworkController and receives what it sends to its own object: starts the local
/// player sending, makes each other user of the room a remote_&lt;id&gt; player that receives, asks
/// that user for its transform ("f"), and removes a remote player when its user leaves.
/// </summary>
public class PlayerSpawnController : MonoBehaviour
{
	public GameObject localPlayer;
	public GameObject remotePlayerPrefab;

	void SpawnPlayers()
	{
		SmartFox client = NetworkController.GetClient();
		if (client == null)
			return;
		localPlayer.SendMessage("StartSending");
		foreach (User user in client.LastJoinedRoom.UserList)
		{
			if (user.Id != client.MySelf.Id)
				SpawnRemotePlayer(client, user.Id);
		}
	}

	void UserEnterRoom(SFSUser user)
	{
		SpawnRemotePlayer(NetworkController.GetClient(), user.Id);
	}

	void UserLeaveRoom(int id)
	{
		GameObject remote = GameObject.Find("remote_" + id);
		if (remote)
			Destroy(remote);
	}

	void SpawnRemotePlayer(SmartFox client, int id)
	{
		GameObject remote = (GameObject)Instantiate(remotePlayerPrefab);
		remote.name = "remote_" + id;
		remote.SendMessage("StartReceiving");

		SFSObject data = new SFSObject();
		data.PutUtfString("_cmd", "f");
		data.PutInt("to_uid", id);
		client.Send(new ObjectMessageRequest(data));
	}
}

/*
 * Starts a host with Unity's legacy networking, using the player count typed into a label. It
 * registers the host with the master server under a numeric id, clears buffered RPCs in groups 0
 * and 1, and moves the player to the first spawn point.
 */
using UnityEngine;

public class CreateServer : MonoBehaviour
{
	public int port = 25002;
	static int uniqueID = 0;

	public UILabel numberPlayersLabel;
	public UILabel gameName;

	public Transform player;
	public Transform spawnPointsRoot;

	void Create()
	{
		int numberOfPlayers = int.Parse(numberPlayersLabel.text);

		HostData[] data = MasterServer.PollHostList();
		// The id is the number of hosts in the last polled list, so it depends on what the master
		// server last returned.
		uniqueID = data.Length;


		//Disable the use of "NAT" if the server has a public IP.
		Network.InitializeServer(numberOfPlayers, port, Network.HavePublicAddress() ? false: true);

		
		MasterServer.RegisterHost(uniqueID.ToString(), gameName.text, "Comment");

		Network.RemoveRPCsInGroup(0);
		Network.RemoveRPCsInGroup(1);

		uniqueID++;

		player.position = spawnPointsRoot.GetChild(0).position;

	}
}

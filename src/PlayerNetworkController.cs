/*
 * Cleans up after disconnections under Unity's legacy networking. When this instance loses the
 * server, it removes its own buffered RPCs and network-instantiated objects and unregisters from
 * the master server. When another player drops, it removes that player's RPCs and objects.
 */
using UnityEngine;

public class PlayerNetworkController : MonoBehaviour
{
    void OnDisconnectedFromServer( NetworkDisconnection info )
    {
        Debug.Log("Clean up a bit after server quit");
        Network.RemoveRPCs(Network.player);
        Network.DestroyPlayerObjects(Network.player);
        MasterServer.UnregisterHost();
    }
     
    void OnPlayerDisconnected( NetworkPlayer player )
    {
        Debug.Log("Clean up after player " + player);
        Network.RemoveRPCs(player);
        Network.DestroyPlayerObjects(player);
    }
}

/*
 * Joins the chosen host through legacy networking and moves the player to the spawn point whose
 * child index equals the host's current player count.
 */
using UnityEngine;

public class ServerListItem : MonoBehaviour
{
    public HostData host;
    public Transform spawnPointsRoot;
    public Transform player;

    void StartGame()
    {
        Network.Connect(host);
        // For example, with 2 players already connected the third child is used, so
        // spawnPointsRoot needs more children than there are connected players.
        player.position = spawnPointsRoot.GetChild(host.connectedPlayers).position;
    }
}

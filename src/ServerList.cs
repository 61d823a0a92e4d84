/*
 * On start, reads the master server's host list and creates one list item per host under a table,
 * giving each item's ServerListItem its host.
 */
using UnityEngine;

public class ServerList : MonoBehaviour
{
    public UITable table;
    public GameObject templateItem;

    public UILabel mapName;
    public UILabel numPlayers;

    public HostData theHost;

    void Start()
    {
        HostData[] data = MasterServer.PollHostList();
        
        foreach(HostData host in data)
        {
            // The shared labels are written before the template is cloned, so each clone carries
            // its host's name and a "connected/limit" count such as "3/8". theHost ends up holding
            // the last host in the list.
            mapName.text = host.gameName;
            numPlayers.text = host.connectedPlayers + "/" + host.playerLimit;
            theHost = host;
            GameObject item = (GameObject) Instantiate(templateItem);
            item.transform.parent = table.transform;
            item.GetComponent<ServerListItem>().host = host;
            item.SetActive(true);
        }
        
        table.Reposition();
    }
}

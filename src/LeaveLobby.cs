/*
 * Handles leaving the lobby. Leave sends a SmartFoxServer logout when a connection exists, sends
 * each configured message name to its matching object, and hides the in-game store. Quitting the
 * application runs the same steps and then disconnects.
 */
using UnityEngine;

using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;
using Sfs2X.Exceptions;

public class LeaveLobby : MonoBehaviour
{
    public GameObject[] objects;
    public string[] objectsMessages;

    private bool bLeaving = false;
    private bool bRegisteredEvents;
	
	void Leave()
    {
        bLeaving = true;

        if (s_SmartFox.Connection != null)
        {
            s_SmartFox.Connection.Send(new LogoutRequest());
            Debug.Log("leaving lobby");
        }

        // objects and objectsMessages are paired by index. Objects with no message at their index
        // are skipped, and any extra messages are ignored.
        for (int i = 0; i < objects.Length; i++)
        {
            if (objectsMessages.Length > i)
            {
                objects[i].SendMessage(objectsMessages[i]);
            }
        }
        InGameStore.FakeHide();
    }

    void OnApplicationQuit()
    {
        Leave();
        if(s_SmartFox.Connection != null)
        {
            s_SmartFox.Connection.Disconnect();
        }
    }

    void OnEnable()
    {
        bLeaving = false;
        // The flag only records whether SmartFox was initialised at enable time, and OnDisable
        // resets it.
        if (s_SmartFox.IsInitialized())
        {
            bRegisteredEvents = true;
        }
    }

    void OnDisable()
    {
        bLeaving = false;
        if (bRegisteredEvents)
        {
            bRegisteredEvents = false;
        }
    }

    void OnConnectionLost()
    {
        Debug.Log("LeaveLobby:OnConnectionLost");
    }

    void OnLogout(BaseEvent e)
    {
        Debug.Log("LeaveLobby:OnLogout");
    }

    void OnDisconnect(BaseEvent e)
    {
        Debug.Log("LeaveLobby:OnDisconnect");
    }
}

/*
 * Relays sound playback and a character name over the SmartFox connection as object messages whose
 * _cmd field is name, ps or ss. Methods that take a string build and send a message. The overloads
 * that take an SFSObject apply a received one, either playing or stopping the named sound on
 * soundObject through SendMessage or setting textName. StartSending marks this side as the sender
 * and sends the stored CharName once, and ForceUpdate resends it while in send mode. Every sending
 * method returns without sending when there is no connection or no client.
 */
using UnityEngine;
using Sfs2X.Entities.Data;

public class SoundSynchronizer : MonoBehaviour 
{
    bool sendMode = false;
    bool receiveMode = false;

    public GameObject soundObject;
    public TextMesh textName;

    /// <summary>
    /// Send mode is set before the client lookup, so it stays on even when no client is found and
    /// nothing goes out.
    /// </summary>
    void StartSending()
    {
        if (s_SmartFox.Connection == null)
            return;

        sendMode = true;
        receiveMode = false;

        Sfs2X.SmartFox sfs = NetworkController.GetClient();
        if (sfs == null)
            return;

        SFSObject msg = new SFSObject();
        msg.PutUtfString("_cmd", "name");
        msg.PutUtfString("name", PlayerPrefs.GetString("CharName"));
        if (sfs == null)
            return;
        sfs.Send(new Sfs2X.Requests.ObjectMessageRequest(msg));
    }

    void StartReceiving()
    {
        if (s_SmartFox.Connection == null)
            return;

        sendMode = false;
        receiveMode = true;
    }

    void NetworkSetName(SFSObject data)
    {
        // A missing textName means the received name is dropped without error.
        if (textName != null)
            textName.text = data.GetUtfString("name");
    }

    void NetworkPlaySound(string name)
    {
        if (s_SmartFox.Connection == null)
            return;

        Sfs2X.SmartFox sfs = NetworkController.GetClient();
        if (sfs == null)
            return;

        SFSObject msg = new SFSObject();
        msg.PutUtfString("_cmd", "ps");
        msg.PutUtfString("name", name);
        if (sfs == null)
            return;
        sfs.Send(new Sfs2X.Requests.ObjectMessageRequest(msg));
    }

    void NetworkPlaySound(SFSObject data)
    {
        // Receiving side of ps: passes the sound name to a PlaySound method on soundObject;
        // SendMessage logs an error if no component there has one.
        soundObject.SendMessage("PlaySound", data.GetUtfString("name"));
    }

    void NetworkStopSound(string name)
    {
        if (s_SmartFox.Connection == null)
            return;

        Sfs2X.SmartFox sfs = NetworkController.GetClient();
        if (sfs == null)
            return;

        SFSObject msg = new SFSObject();
        msg.PutUtfString("_cmd", "ss");
        msg.PutUtfString("name", name);
        if (sfs == null)
            return;
        sfs.Send(new Sfs2X.Requests.ObjectMessageRequest(msg));
    }

    /// <summary>
    /// Receiving side of ss, handled like the play message but returning early when there is no
    /// connection.
    /// </summary>
    void NetworkStopSound(SFSObject data)
    {
        if (s_SmartFox.Connection == null)
            return;

        soundObject.SendMessage("StopSound", data.GetUtfString("name"));
    }

    /// <summary>
    /// Resends the name only in send mode; a receiving instance does nothing here.
    /// </summary>
    void ForceUpdate()
    {
        if (s_SmartFox.Connection == null)
            return;

        if (sendMode == true)
        {
            Sfs2X.SmartFox sfs = NetworkController.GetClient();
            if (sfs == null)
                return;

            SFSObject msg = new SFSObject();
            msg.PutUtfString("_cmd", "name");
            msg.PutUtfString("name", PlayerPrefs.GetString("CharName"));
            if (sfs == null)
                return;
            sfs.Send(new Sfs2X.Requests.ObjectMessageRequest(msg));
        }
    }
}

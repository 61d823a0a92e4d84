/*
 * Keeps a character's stats in step across the SmartFox connection using object messages with _cmd
 * stat and a transName field that names their target. The sending side pushes three kinds of
 * message from ForceUpdate: its own CharacterStats under self, the Stats of each active child of
 * trans under that child's name, and its health and max health under this object's name. The
 * receiving side applies each message in NetworkSetStats, routed by that name. StartSending sends
 * everything at once and again whenever this client joins a room or another user enters, so
 * newcomers get current values; OnDisable drops those listeners.
 */
using UnityEngine;
using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;

public class StatsSynchronizer : MonoBehaviour 
{
    bool sendMode = false;
    bool receiveMode = false;

    public Transform trans;
    public CharacterLife life;
    public CharacterStats charStats;

    bool bRegisteredEvents = false;

    void StartSending()
    {
        if (s_SmartFox.Connection == null)
            return;

        sendMode = true;
        receiveMode = false;
        ForceUpdate();

        bRegisteredEvents = true;
        if (s_SmartFox.Connection != null)
        {
            // Removing before adding keeps repeated StartSending calls from registering each
            // handler twice.
            s_SmartFox.Connection.RemoveEventListener(SFSEvent.ROOM_JOIN, OnJoinRoom);
            s_SmartFox.Connection.RemoveEventListener(SFSEvent.USER_ENTER_ROOM, OnUserEnterRoom);
            s_SmartFox.Connection.AddEventListener(SFSEvent.ROOM_JOIN, OnJoinRoom);
            s_SmartFox.Connection.AddEventListener(SFSEvent.USER_ENTER_ROOM, OnUserEnterRoom);
        }
    }

    void OnDisable()
    {
        // The flag limits this to listeners StartSending actually added.
        if (bRegisteredEvents == true)
        {
            if (s_SmartFox.Connection != null)
            {
                s_SmartFox.Connection.RemoveEventListener(SFSEvent.ROOM_JOIN, OnJoinRoom);
                s_SmartFox.Connection.RemoveEventListener(SFSEvent.USER_ENTER_ROOM, OnUserEnterRoom);
            }
            bRegisteredEvents = false;
        }
    }
    void OnJoinRoom(BaseEvent e)
    {
        ForceUpdate();
    }

    void OnUserEnterRoom(BaseEvent e)
    {
        ForceUpdate();
    }

    void StartReceiving()
    {
        if (s_SmartFox.Connection == null)
            return;

        sendMode = false;
        receiveMode = true;
    }

    /// <summary>
    /// Messages are ignored unless StartReceiving was called. Routing by transName: self goes to
    /// this object's CharacterStats, a name found as a child of trans goes to that child's Stats,
    /// and any other name is read as a life message.
    /// </summary>
    void NetworkSetStats(SFSObject data)
    {
        if (s_SmartFox.Connection == null)
            return;

        if (receiveMode)
        {
            Transform t = trans.FindChild(data.GetUtfString("transName"));
            if(data.GetUtfString("transName") == "self")
            {
                CharacterStats myCharStats = this.gameObject.GetComponent<CharacterStats>();
                myCharStats.speed = data.GetFloat("speed");
                myCharStats.damage = data.GetFloat("damage");
                myCharStats.jumpHeight = data.GetFloat("jumpHeight");
                myCharStats.armor = data.GetFloat("armor");
                myCharStats.weight = data.GetFloat("weight");
            }
            else if (t != null)
            {
                Stats tempStats = t.GetComponent<Stats>();
                tempStats.speed = data.GetFloat("speed");
                tempStats.damage = data.GetFloat("damage");
                tempStats.jumpHeight = data.GetFloat("jumpHeight");
                tempStats.armor = data.GetFloat("armor");
                tempStats.weight = data.GetFloat("weight");
            }
            else if (t == null)
            {
                // A maxLife of 0 means only current health was sent, as UpdateLifeStat does, so
                // the maximum is kept: life 40 with maxLife 0 sets health to 40 and leaves max
                // health unchanged.
                float healthSet = data.GetFloat("life");
                float newMaxHealth = data.GetFloat("maxLife");

                life.SetHealth(healthSet);
                if (Mathf.Approximately(newMaxHealth, 0) == false)
                    life.SetMaxHealth(newMaxHealth);
            }
            
        }
    }

    /// <summary>
    /// Does nothing outside send mode. A character with two active children holding Stats sends
    /// four messages: self, one for each child, then life.
    /// </summary>
    void ForceUpdate() //Sends the data to the network
    {
        if (s_SmartFox.Connection == null)
            return;

        if (sendMode == true)
        {
            Sfs2X.SmartFox sfs = NetworkController.GetClient();
            if (sfs == null)
                return;

            CharacterStats myCharStats = this.gameObject.GetComponent<CharacterStats>();

            SFSObject msg = new SFSObject();	
			msg.PutUtfString("_cmd", "stat");
			msg.PutUtfString("transName", "self");
			msg.PutFloat("speed", myCharStats.speed);
			msg.PutFloat("damage", myCharStats.damage);
			msg.PutFloat("jumpHeight", myCharStats.jumpHeight);
			msg.PutFloat("armor", myCharStats.armor);
			msg.PutFloat("weight", myCharStats.weight);
            if (sfs == null)
                return;
			sfs.Send(new Sfs2X.Requests.ObjectMessageRequest(msg));

            // Iterating a Transform visits only its direct children; inactive children and
            // children without Stats are skipped.
            foreach (Transform t in trans)
            {
                if (t.gameObject.activeSelf == true)
                {
                    Stats tempStats = t.gameObject.GetComponent<Stats>();
                    if (tempStats)
                    {
                        SFSObject msgTemp = new SFSObject();
                        msgTemp.PutUtfString("_cmd", "stat");
                        msgTemp.PutUtfString("transName", t.name);
                        msgTemp.PutFloat("speed", tempStats.speed);
                        msgTemp.PutFloat("damage", tempStats.damage);
                        msgTemp.PutFloat("jumpHeight", tempStats.jumpHeight);
                        msgTemp.PutFloat("armor", tempStats.armor);
                        msgTemp.PutFloat("weight", tempStats.weight);
                        if (sfs == null)
                            return;
                        sfs.Send(new Sfs2X.Requests.ObjectMessageRequest(msgTemp));
                    }
                }
            }

            SFSObject msgLife = new SFSObject();
			msgLife.PutUtfString("_cmd", "stat");
			// Uses this object's name as transName, which the receiver handles in its life branch
			// as long as no child of its trans has that name.
			msgLife.PutUtfString("transName", name);
			msgLife.PutFloat("life", life.health);
			// Max health is taken from GlobalManager, not from life.
			msgLife.PutFloat("maxLife", GlobalManager.GetHealth());
            if (sfs == null)
                return;
			sfs.Send(new Sfs2X.Requests.ObjectMessageRequest(msgLife));
        }
    }

    /// <summary>
    /// Sends current health only, with maxLife 0 so the receiver keeps its max health. Unlike
    /// ForceUpdate, this sends whether or not send mode is on.
    /// </summary>
    void UpdateLifeStat()
    {
        if (s_SmartFox.Connection == null)
            return;

        Sfs2X.SmartFox sfs = NetworkController.GetClient();
        if (sfs == null)
            return;

        SFSObject msg = new SFSObject();
		msg.PutUtfString("_cmd", "stat");
		msg.PutUtfString("transName", name);
		msg.PutFloat("life", life.health);
		msg.PutFloat("maxLife", 0);
        if (sfs == null)
            return;
		sfs.Send(new Sfs2X.Requests.ObjectMessageRequest(msg));
    }
}

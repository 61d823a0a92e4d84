/*
 * Mirrors weapon attacks between a local player and its remote copies over a SmartFoxServer
 * connection. StartSending puts the component into send mode and StartReceiving puts it into
 * receive mode. The sender broadcasts which weapon object is held, plus attack start and stop
 * messages. The receiver finds the weapon by child name and replays those actions on its cached
 * WeaponAttack. Almost every method returns early while s_SmartFox.Connection is null, so nothing
 * is sent or applied before a connection exists.
 */
using UnityEngine;

using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;
using Sfs2X.Util;

public class AttackSynchronizer : MonoBehaviour
{
    /// <summary>
    /// The two mode flags are always set as a pair, so at most one is true. While both are still
    /// false, every send and receive path is skipped.
    /// </summary>
    private bool sendMode = false;
    private bool receiveMode = false;
    /// <summary>
    /// Records that StartSending added the room listeners, so OnDisable only removes them in that
    /// case.
    /// </summary>
    private bool bRegisteredEvents = false;

    public Transform trans;
    public Player player;

    /// <summary>
    /// Set on the receiving side by SetWeaponAttack. It stays null until a matching child has been
    /// found.
    /// </summary>
    [HideInInspector]
    public WeaponAttack attack;

    void StartSending()
    {
        if (s_SmartFox.Connection == null)
        {
            return;
        }
        sendMode = true;
        receiveMode = false;
        // ForceUpdate only sends in send mode, so it has to run after sendMode is set above.
        ForceUpdate();

        // Add SFSEvent listeners, once however often this is called
        if(s_SmartFox.Connection != null)
        {
            s_SmartFox.Connection.RemoveEventListener(SFSEvent.ROOM_JOIN, OnJoinRoom);
            s_SmartFox.Connection.RemoveEventListener(SFSEvent.USER_ENTER_ROOM, OnUserEnterRoom);
            s_SmartFox.Connection.AddEventListener(SFSEvent.ROOM_JOIN, OnJoinRoom);
            s_SmartFox.Connection.AddEventListener(SFSEvent.USER_ENTER_ROOM, OnUserEnterRoom);
        }
        bRegisteredEvents = true;
    }

    void OnDisable()
    {
        if (bRegisteredEvents)
        {
            if (s_SmartFox.Connection != null)
            {
                s_SmartFox.Connection.RemoveEventListener(SFSEvent.ROOM_JOIN, OnJoinRoom);
                s_SmartFox.Connection.RemoveEventListener(SFSEvent.USER_ENTER_ROOM, OnUserEnterRoom);
            }
            bRegisteredEvents = false;
        }
    }

    /// <summary>
    /// When this client joins a room or another user enters, the weapon name is sent again so users
    /// who arrived after the last update learn the current weapon.
    /// </summary>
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
        {
            return;
        }
        sendMode = false;
        receiveMode = true;
    }

    void SetWeaponAttack(SFSObject data)
    {
        if (s_SmartFox.Connection == null)
        {
            return;
        }
        if (receiveMode)
        {
            // "transName" is looked up with Transform.Find under trans. If no child matches, the
            // previously cached attack is kept.
            Transform t = trans.Find(data.GetUtfString("transName"));
            if (t != null)
            {
                attack = t.GetComponent<WeaponAttack>();
            }
        }
    }

    /// <summary>
    /// Send-side attack start: packs the multiplier into a "wepAtk" object message. The
    /// receive-side overload below replays it with the same multiplier.
    /// </summary>
    void NetworkAttack(float mult)
    {
        if (s_SmartFox.Connection == null)
        {
            return;
        }
        if (sendMode)
        {
            SmartFox client = NetworkController.GetClient();
            if(client == null)
                return;

            SFSObject dataObj = new SFSObject();
            dataObj.PutUtfString("_cmd", "wepAtk");
            dataObj.PutFloat("mult", mult);
            if(client == null)
                return;
            client.Send(new ObjectMessageRequest(dataObj));
        }
    }

    /// <summary>
    /// Receive-side handler for a "wepAtk" payload. It does nothing until SetWeaponAttack has
    /// resolved a WeaponAttack.
    /// </summary>
    void NetworkAttack(SFSObject data)
    {
        if (!receiveMode)
        {
            return;
        }

        if (attack != null)
        {
            attack.DoAttack(data.GetFloat("mult"));
        }
    }

    /// <summary>
    /// In send mode this sends "wepStopAtk". Otherwise it ends the attack directly on the cached
    /// WeaponAttack.
    /// </summary>
    void NetworkEndAttack()
    {
        if (s_SmartFox.Connection == null)
        {
            return;
        }
        if (sendMode)
        {
            SmartFox client = NetworkController.GetClient();
            if(client == null)
                return;
            SFSObject dataObj = new SFSObject();
            dataObj.PutUtfString("_cmd", "wepStopAtk");
            if(client == null)
                return;
            client.Send(new ObjectMessageRequest(dataObj));
        }
        else
        {
            attack.EndAttack();
        }
    }

    void NetworkEndAttack(SFSObject data)
    {
        if (s_SmartFox.Connection == null)
        {
            return;
        }
        if (!receiveMode)
        {
            return;
        }

        if (attack != null)
        {
            attack.EndAttack();
        }
    }

    /// <summary>
    /// Sends one "wa" message for each child of trans, and each carries the name of player.Weapon's
    /// object. A receiver resolves that weapon from whichever message arrives. If trans has no
    /// children, nothing is sent.
    /// </summary>
    void ForceUpdate()
    {
        if (s_SmartFox.Connection == null)
        {
            return;
        }
        if (sendMode)
        {
            SmartFox client = NetworkController.GetClient();
            if(client == null)
                return;
            foreach (Transform child in trans)
            {
                SFSObject dataObj = new SFSObject();
                dataObj.PutUtfString("_cmd", "wa");
                dataObj.PutUtfString("transName", player.Weapon.gameObject.name);
                if(client == null)
                    return;
                client.Send(new ObjectMessageRequest(dataObj));
            }
        }
    }
}

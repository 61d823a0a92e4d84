/*
 * Tracks per-character combat statistics and relays damage and hit effects over SmartFoxServer.
 * The counters for damage taken, damage given and enemies killed are reset on enable and on the
 * GlobalManager game-start event. The kill counter is fed by the enemy-killed event. Incoming
 * damage hits the attached CharacterLife and adds to damage taken, incoming hit points spawn a
 * blood prefab, and the Send methods build "damaged" and "damagep" object messages.
 */
using UnityEngine;
using System.Collections.Generic;
using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;

public class DamageSynchronizer : MonoBehaviour
{
    private bool sendMode = false;
    private bool receiveMode = false;

    public CharacterLife life;
    [HideInInspector]
    public float fDamageTaken;
    [HideInInspector]
    public float fDamageGiven;
    [HideInInspector]
    public int nEnemiesKilled;

    /// <summary>
    /// Names already counted as kills since the last game start, used to ignore repeat kill events.
    /// </summary>
    private List<string> killList = new List<string>();

    void StartSending()
    {
        if (s_SmartFox.Connection == null)
        {
            return;
        }
        sendMode = true;
        receiveMode = false;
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

    void OnEnable()
    {
        // These subscriptions are paired with the removals in OnDisable, so a disabled component
        // stops receiving the events.
        GlobalManager.enemyKilled += EnemyKilled;
        GlobalManager.gameStarted += GameStart;
        fDamageTaken = 0;
        fDamageGiven = 0;
        nEnemiesKilled = 0;
    }

    void OnDisable()
    {
        GlobalManager.enemyKilled -= EnemyKilled;
        GlobalManager.gameStarted -= GameStart;
    }

    void GameStart(int n)
    {
        fDamageTaken = 0f;
        fDamageGiven = 0f;
        nEnemiesKilled = 0;
        killList.Clear();
        Debug.Log("GameStart:ClearingList");
    }

    /// <summary>
    /// Counts a kill only the first time a name appears. For example, two events for the same name
    /// add 1, and a second distinct name brings the total to 2.
    /// </summary>
    void EnemyKilled(int points, string name)
    {
        // remove duplicates for online mode
        foreach(string originName in killList)
        {
            if(originName == name)
            {
                return;
            }
        }
        nEnemiesKilled += 1;
        Debug.Log(transform.name + ":EnemyKilled:" + nEnemiesKilled);
        killList.Add(name);
    }

    void DoNetworkHitDamage(SFSObject data)
    {
        if (s_SmartFox.Connection == null)
        {
            return;
        }
        float damage = data.GetFloat("d");
        if(life != null)
        {
            // Damage taken is counted even when no CharacterLife is assigned.
            life.Hit(damage, true, true);
        }
        fDamageTaken += damage;
        // Calls UpdateLifeStat on every component of this object after the counter changes.
        SendMessage("UpdateLifeStat");
    }

    void DoNetworkHitPoint(SFSObject data)
    {
        if (s_SmartFox.Connection == null)
        {
            return;
        }
        Vector3 p = new Vector3(data.GetFloat("x"), data.GetFloat("y"), data.GetFloat("z"));
        // Loads the blood prefab from Resources by path on each hit and spawns it at the received
        // world position with no rotation.
        Instantiate(Resources.Load("Prefabs/blood"), p, Quaternion.identity);
    }

    void SendNetworkHitPoint(Vector3 p)
    {
        if (s_SmartFox.Connection == null)
        {
            return;
        }
        SmartFox client = NetworkController.GetClient();
        if(client == null)
            return;
        SFSObject dataObj = new SFSObject();
        
        dataObj.PutUtfString("_cmd", "damagep");
        dataObj.PutFloat("x", p.x);
        dataObj.PutFloat("y", p.y);
        dataObj.PutFloat("z", p.z);
        if(client == null)
            return;
        client.Send(new ObjectMessageRequest(dataObj));
    }

    void SendNetworkHitDamage(float d)
    {
        if (s_SmartFox.Connection == null)
        {
            return;
        }
        // The object named "Player" gets the damage through its DealtDamage handler before
        // anything is sent, so its fDamageGiven grows even when no client is available.
        GameObject obj = GameObject.Find("Player");
        if(obj)
        {
            obj.SendMessage("DealtDamage", d);
        }

        SmartFox client = NetworkController.GetClient();
        if(client == null)
            return;
        SFSObject dataObj = new SFSObject();

        dataObj.PutUtfString("_cmd", "damaged");
        dataObj.PutFloat("d", d);
        // The id is this object's name after its first seven characters, parsed as an integer. For
        // example, a seven-character prefix followed by "12" sends 12. A shorter name or a
        // non-numeric remainder makes Substring or int.Parse throw.
        dataObj.PutInt("id", int.Parse(gameObject.name.Substring(7)));
        if(client == null)
            return;
        client.Send(new ObjectMessageRequest(dataObj));
    }

    void DealtDamage(float d)
    {
        fDamageGiven += d;
    }
}

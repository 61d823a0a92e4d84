/*
 * Replicates the active state of a transform's children over SmartFoxServer. In send mode,
 * ForceUpdate broadcasts one "tu" message per child with its name and activeSelf flag. In receive
 * mode, SetTransformActive finds the named child and switches it on or off. StartSending switches
 * to send mode and immediately pushes the current state.
 */
using UnityEngine;

using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;
using Sfs2X.Util;

public class ChildTransformsSynchronizer : MonoBehaviour
{
    private bool sendMode = false;
    private bool receiveMode = false;

    public Transform trans;

	void StartSending()
    {
        if (s_SmartFox.Connection == null)
        {
            return;
        }
        sendMode = true;
        receiveMode = false;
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

    void SetTransformActive(SFSObject data)
    {
        if (receiveMode)
        {
            // "mes" holds the child name; a name with no matching child is ignored.
            Transform t = trans.Find(data.GetUtfString("mes"));
            if(t != null)
            {
                t.gameObject.SetActive(data.GetBool("on"));
            }
        }
    }

    void ForceUpdate()
    {
        if (sendMode)
        {
            SmartFox client = NetworkController.GetClient();
            if(client == null)
                return;
            // activeSelf is sent rather than activeInHierarchy, so a child that is switched on
            // under an inactive parent still reports true.
            foreach (Transform child in trans)
            {
                SFSObject dataObj = new SFSObject();
                dataObj.PutUtfString("_cmd", "tu");
                dataObj.PutUtfString("mes", child.name);
                dataObj.PutBool("on", child.gameObject.activeSelf);
                if(client == null)
                    return;
                client.Send(new ObjectMessageRequest(dataObj));
            }
        }
    }
}

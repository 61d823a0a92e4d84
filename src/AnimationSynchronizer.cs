using UnityEngine;
using Sfs2X;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;

/// <summary>
/// Receives PlayAnimationNetwork. On the local player (BuildPlayer.PlayAnimation) it sends the
/// animation as an "a" message; on a remote player (NetworkController) it plays it on animators.
/// </summary>
public class AnimationSynchronizer : MonoBehaviour
{
	public Animator[] animators;

	private bool sendMode = false;
	private bool receiveMode = false;
	private string lastAnim;

	void StartSending()
	{
		if (s_SmartFox.Connection == null)
			return;
		sendMode = true;
		receiveMode = false;
	}

	void StartReceiving()
	{
		if (s_SmartFox.Connection == null)
			return;
		sendMode = false;
		receiveMode = true;
	}

	void PlayAnimationNetwork(string id)
	{
		if (sendMode)
		{
			SmartFox client = NetworkController.GetClient();
			if (client == null)
				return;
			SFSObject data = new SFSObject();
			data.PutUtfString("_cmd", "a");
			data.PutUtfString("mes", id);
			client.Send(new ObjectMessageRequest(data));
		}
		else if (receiveMode)
		{
			// Like BuildPlayer.PlayAnimation: only the newest animation's bool stays true.
			foreach (Animator a in animators)
			{
				if (lastAnim != null)
					a.SetBool(lastAnim, false);
				a.SetBool(id, true);
			}
			lastAnim = id;
		}
	}
}

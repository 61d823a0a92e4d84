using UnityEngine;
using Sfs2X;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;

/// <summary>
/// On the local player: sends its transform as "t" messages, read by NetworkTransformReceiver,
/// while it changes (at most every sendingPeriod seconds) and at once on ForceSendTransform.
/// </summary>
public class NetworkTransformSender : MonoBehaviour
{
	public float sendingPeriod = 0.1f;

	private bool sendMode = false;
	private float timeLastSending = 0.0f;
	private NetworkTransform lastState;

	void StartSending()
	{
		if (s_SmartFox.Connection == null)
			return;
		sendMode = true;
		ForceSendTransform();
	}

	void FixedUpdate()
	{
		if (!sendMode)
			return;
		timeLastSending += Time.deltaTime;
		if (timeLastSending >= sendingPeriod && (lastState == null || lastState.position != transform.position || lastState.rotation != transform.rotation))
			ForceSendTransform();
	}

	void ForceSendTransform()
	{
		SmartFox client = NetworkController.GetClient();
		if (client == null)
			return;
		lastState = new NetworkTransform(gameObject);
		timeLastSending = 0.0f;

		SFSObject data = new SFSObject();
		data.PutUtfString("_cmd", "t");
		data.PutFloat("x", lastState.position.x);
		data.PutFloat("y", lastState.position.y);
		data.PutFloat("z", lastState.position.z);
		data.PutFloat("rx", lastState.rotation.x);
		data.PutFloat("ry", lastState.rotation.y);
		data.PutFloat("rz", lastState.rotation.z);
		data.PutFloat("w", lastState.rotation.w);
		client.Send(new ObjectMessageRequest(data));
	}
}

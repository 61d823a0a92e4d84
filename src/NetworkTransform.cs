using UnityEngine;

/// <summary>
/// A transform's state at one moment, as NetworkTransformReceiver keeps it.
/// </summary>
public class NetworkTransform
{
	public Vector3 position;
	public Quaternion rotation;

	public NetworkTransform(GameObject obj)
	{
		position = obj.transform.position;
		rotation = obj.transform.rotation;
	}
}

/*
 * Moves this object each frame from the horizontal and vertical input axes, either across the
 * world XZ plane or the XY plane as cameraType selects.
 */
using UnityEngine;
public class DemoCameraController : MonoBehaviour {

	public enum CameraType{ xy,xz };
	
	public CameraType cameraType;
	
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		if(cameraType == CameraType.xz)
		{
			// Scaling by deltaTime times 10 gives up to 10 world units per second, whatever the
			// frame rate.
			transform.Translate(new Vector3(Input.GetAxis("Horizontal"), 0, Input.GetAxis("Vertical")) * Time.deltaTime*10, Space.World);
		}
		else if(cameraType == CameraType.xy)
		{
			transform.Translate(new Vector3(Input.GetAxis("Horizontal"), Input.GetAxis("Vertical"), 0) * Time.deltaTime*10, Space.World);
		}
	}
}

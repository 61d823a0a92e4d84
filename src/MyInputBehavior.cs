/*
 * Drives the static MyInput from Unity callbacks: Awake points it at the inspector camera and
 * records that camera's starting pose, Start allocates its arrays, and mouse events are forwarded.
 */
using UnityEngine;

public class MyInputBehavior : MonoBehaviour {
	public Camera cam;
	public static System.Action doLateInput;

	public Vector3 originalPos;
	public Quaternion originalRotation;
	public float originalFOV;

	void Awake () {
		DontDestroyOnLoad (this);
		
		MyInput.Awake();
		MyInput.SetCamera(cam);
		
		originalPos = cam.transform.position;
		originalRotation = cam.transform.rotation;
		originalFOV = cam.fieldOfView;
	}

	void Start () {
		MyInput.Start();
	}
	
	void LateUpdate () {
		// Handlers run before MyInput.Update, so they read the state from the previous frame.
		if(doLateInput != null)
			doLateInput();

		MyInput.Update();
	}

	void OnMouseDown () {
		MyInput.OnMouseDown();
	}
	
	void OnMouseDrag () {
		MyInput.OnMouseDrag();
	}
	
	void OnMouseUp () {
		MyInput.OnMouseUp();
	}
}

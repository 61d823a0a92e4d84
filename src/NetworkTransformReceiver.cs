using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Random = UnityEngine.Random;
using Sfs2X.Entities.Data;

public class NetworkTransformReceiver : MonoBehaviour {

	public float interpolationPeriod = 0.1f;
	public float yAdjust = 0.0f;
	
	private bool receiveMode = false;
	
	private NetworkTransform lastState;
	
	private NetworkTransform interpolateTo;
	private NetworkTransform interpolateFrom;
	private int interpolationPoint;
	private int maxInterpolationPoints;
	private float interpolationDelta;
	
	private FPSStorage fpsStorage = null;
	
	private Vector3 newPos;
	private Quaternion newRot;
	
	private Queue queue = new Queue();
	
	private bool bFirstUpdate = true;
	
	private void StartReceiving () {
		lastState = new NetworkTransform(gameObject);
		// Until the first packet the object holds where it is.
		newPos = lastState.position;
		newRot = lastState.rotation;
		fpsStorage = GameObject.Find("FPS").GetComponent(typeof(FPSStorage)) as FPSStorage;
		receiveMode = true;
		interpolationPoint = 0;
	}

	void Update () {
		if (receiveMode) {
			InterpolateTransform();
		}
	}
	
	void OnEnable() {
		bFirstUpdate = true;
	}

	void ReceiveTransform (SFSObject data) {
		
		if (receiveMode) {	
			
			newPos = new Vector3(data.GetFloat("x"), data.GetFloat("y")+yAdjust, data.GetFloat("z"));
			newRot = new Quaternion(data.GetFloat("rx"), data.GetFloat("ry"), data.GetFloat("rz"), data.GetFloat("w"));
			
			//if first frame for this player node after spawning (from OnEnable) then don't lerp
			//to prevent the node starting in the un-spawned position
			if(bFirstUpdate) {
				bFirstUpdate = false;
				transform.position = newPos;
				transform.rotation = newRot;
			}
		}
	}
	
	float fTimeSinceLastForceUpdate = 0.0f;
	void InterpolateTransform () {
		
		//force update sometimes
		fTimeSinceLastForceUpdate += Time.deltaTime;
		if(fTimeSinceLastForceUpdate > 1.0f) {
			fTimeSinceLastForceUpdate = 0.0f;
			transform.position = newPos;
			transform.rotation = newRot;
		}
		
		//find the distance between the server position and client position 
		float fDistance = Mathf.Abs((transform.position - newPos).sqrMagnitude) * 5f;
				
		//adjust the lerp value based on the above distance (clamping the distance factor to a range between 1.0f and 10000)
		transform.position = Vector3.Lerp(transform.position, newPos, Time.deltaTime * Mathf.Clamp(fDistance, 1.0f, 10000));
		transform.rotation = Quaternion.Slerp(transform.rotation, newRot, Time.deltaTime);
	}
}

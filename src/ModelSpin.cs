/*
 * Spins the object with a one-finger drag and lets the spin coast to a stop. Each drag frame sets
 * per-axis speeds from how far the finger moved. While touchSpinActive is set, Update rotates by
 * those speeds and shrinks them every frame until both fall below a threshold.
 */
using UnityEngine;

public class ModelSpin : MonoBehaviour {
	
	public float rotationRate = 0.2f;
	
	private float rotationDampening = 0.95f;
	
	private Quaternion originalRotation;
	
	private Vector2 lastTouchPos;
	
	private int staticTouchCount;
	
	private float rotationSpeedX = 0f;
	
	private float rotationSpeedY = 0f;
	
	private bool touchSpinActive = false;
	
	// Use this for initialization
	void Start () {
		
		originalRotation = this.transform.rotation;
		
	}
	
	// Update is called once per frame
	void Update () {
	
	
		if(Input.touchCount == 1)
		{
			Touch touch = Input.touches[0];
			touchSpinActive = true;
			
			if(touch.phase == TouchPhase.Moved)
			{
				staticTouchCount = 0;
				
				// Speed is the finger's pixel movement since the last sample times rotationRate;
				// for example, a 50 pixel move at 0.2 gives 10 degrees per frame.
				rotationSpeedX = (touch.position.x - lastTouchPos.x) * rotationRate;
			
				rotationSpeedY = (touch.position.y - lastTouchPos.y) * rotationRate;
	
				lastTouchPos.x = touch.position.x;
				lastTouchPos.y = touch.position.y;
			}
			else if(touch.phase == TouchPhase.Began)
			{
				
				// Began only records the start point, so the first Moved delta is measured from
				// where the finger went down.
				lastTouchPos.x = touch.position.x;
				lastTouchPos.y = touch.position.y;
				
			}
			else if(touch.phase == TouchPhase.Stationary)
			{
				staticTouchCount++;
				
				// A finger held still for two or more frames stops the spin.
				if(staticTouchCount > 1)
				{
					touchSpinActive = false;
				}
				
			}
			else if(touch.phase == TouchPhase.Ended)
			{
				if(staticTouchCount > 0)
				{
					staticTouchCount = 0;
					
					touchSpinActive = false;
				}
				
			}
			
		}

		if(touchSpinActive == true)
		{
			
			// Horizontal finger motion turns the object about the world Y axis, and vertical
			// motion turns it about X.
			transform.Rotate(rotationSpeedY, rotationSpeedX, 0.0f, Space.World);

			rotationSpeedX *= rotationDampening;
			
			rotationSpeedY *= rotationDampening;
		
			// Coasting ends once both squared speeds drop below 0.05, about 0.22 degrees per
			// frame; at 0.95 damping, a speed of 10 takes around 74 frames to get there.
			if((rotationSpeedX * rotationSpeedX) >= 0.05 || 
				(rotationSpeedY * rotationSpeedY) >= 0.05)
			{   }
			else
			{
				touchSpinActive = false;
			}
		}
		
	}
}

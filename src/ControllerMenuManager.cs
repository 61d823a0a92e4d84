/*
 * Drives a menu cursor from a Moga controller when one is connected and from the arrow keys
 * otherwise. The select button becomes Clicked messages on the listed 3D objects and GUI textures
 * under the cursor. The position is kept in bottom-origin screen pixels and clamped to the screen.
 * LateGUI, hooked into GUIManager between Start and OnDestroy, draws it for controller users.
 */
using UnityEngine;

public class ControllerMenuManager : MonoBehaviour
{
	public GameObject[] objects3D;
	public GUITexture[] objects2D;

	public Camera camera3D;
	public Camera camera2D;

	public Texture2D cursor;
	public Vector2 cursorSize = new Vector2(32, 32);
	/// <summary>
	/// Static, so every instance shares and moves the same cursor.
	/// </summary>
	static Vector2 loc;
	float prevTime;

	// Use this for initialization
	void Start ()
	{
		loc = new Vector2(Screen.width * 0.5f, Screen.height * 0.5f);

		GUIManager.lateGUICalls2 += LateGUI;

		// Real time is used so the cursor still moves when Time.timeScale is zero; seeding it here
		// keeps the first delta small.
		prevTime = Time.realtimeSinceStartup;
	}

	void OnDestroy ()
	{
		GUIManager.lateGUICalls2 -= LateGUI;
	}

	public Vector2 GetCursorLocation()
	{
		return loc;
	}

	public bool ButtonDownSelect()
	{
		if (MogaInput.GetControllerState() == MogaController.STATE_CONNECTED)
		{
			if (MogaInput.GetButtonDown("Enter"))
				return true;
		}
		else
		{
			if (Input.GetKeyDown(KeyCode.Space) || Input.GetKeyDown(KeyCode.Return))
				return true;
		}

		return false;
	}

	/// <summary>
	/// True for every frame the button is held, unlike ButtonDownSelect, which is true only on the
	/// press frame.
	/// </summary>
	public bool ButtonDownSelectRepeat()
	{
		if (MogaInput.GetControllerState() == MogaController.STATE_CONNECTED)
		{
			if (MogaInput.GetButton("Enter"))
				return true;
		}
		else
		{
			if (Input.GetKey(KeyCode.Space) || Input.GetKey(KeyCode.Return))
				return true;
		}
		
		return false;
	}

	public bool ButtonDownBack()
	{
		if (MogaInput.GetControllerState() == MogaController.STATE_CONNECTED)
		{
			if (MogaInput.GetButtonDown("Back"))
				return true;
		}
		else
		{
			if (Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyDown(KeyCode.Backspace))
				return true;
		}

		return false;
	}

	public void DrawCursor(Vector2 location)
	{
		if (gameObject.activeSelf)
		{
			// The location is used directly as a GUI top-left position, with no y flip.
			GUI.DrawTexture(new Rect(location.x, location.y, cursorSize.x, cursorSize.y), cursor);
		}
	}

	public Vector2 GetLocation()
	{
		return loc;
	}

	void LateGUI()
	{
		if (gameObject.activeSelf)
		{
			if (MogaInput.GetControllerState() == MogaController.STATE_CONNECTED)
			{
				// GUI coordinates start at the top, so y is flipped from the bottom-origin cursor.
				GUI.DrawTexture(new Rect(loc.x, Screen.height - loc.y, cursorSize.x, cursorSize.y), cursor);
			}
		}
	}

	void BoundsCheck()
	{
		if (loc.x > Screen.width)
			loc.x = Screen.width;
		if (loc.x < 0)
			loc.x = 0;
		if (loc.y > Screen.height)
			loc.y = Screen.height;
		if (loc.y < 0)
			loc.y = 0;
	}

	// Update is called once per frame
	void Update ()
	{
		float time = Time.realtimeSinceStartup;
		float deltaTime = time - prevTime;
		prevTime = time;

		if (MogaInput.GetControllerState() == MogaController.STATE_CONNECTED)
		{
			// Full tilt moves half the screen per second: at width 1280 and a 0.016 s frame, x
			// changes by about 10 px.
			loc.x += MogaInput.GetAxis("Horizontal") * Screen.width * deltaTime * 0.5f;
			loc.y -= MogaInput.GetAxis("Vertical") * Screen.height * deltaTime * 0.5f;
			
			BoundsCheck();

			if (MogaInput.GetButtonDown("Enter"))
			{
				CheckClicks();
			}
		}
		else
		{	
			loc.x -= (Input.GetKey(KeyCode.LeftArrow) ? 1 : 0) * Screen.width * deltaTime * 0.5f;
			loc.x += (Input.GetKey(KeyCode.RightArrow) ? 1 : 0) * Screen.width * deltaTime * 0.5f;
			// Keyboard vertical movement is scaled by Screen.width too, so it runs at the
			// horizontal speed.
			loc.y -= (Input.GetKey(KeyCode.DownArrow) ? 1 : 0) * Screen.width * deltaTime * 0.5f;
			loc.y += (Input.GetKey(KeyCode.UpArrow) ? 1 : 0) * Screen.width * deltaTime * 0.5f;

			BoundsCheck();

			if (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.Space))
			{
				CheckClicks();
			}
		}
	}

	void CheckClicks()
	{
		// Clicks are ignored while the in-game store is showing.
		if (!InGameStore.bHidden)
			return;

		RaycastHit hit;
		hit = new RaycastHit();
		
		Ray ray = camera3D.ScreenPointToRay(new Vector3(loc.x, loc.y));

		// Only the first collider hit is tested, and it gets the message only if it is in
		// objects3D.
		if (Physics.Raycast(ray, out hit))
		{
			for (int i = 0; i < objects3D.Length; i++)
			{
				if (objects3D[i] == hit.collider.gameObject)
				{
					hit.collider.gameObject.SendMessage("Clicked");
				}
			}
		}

		
		// Every listed GUI texture under the cursor gets the message, so overlapping ones all
		// respond.
		for (int i = 0; i < objects2D.Length; i++)
		{
			if (objects2D[i].guiTexture.HitTest(new Vector3(loc.x, loc.y)))
			{
				objects2D[i].SendMessage("Clicked");
			}
		}
	}
}

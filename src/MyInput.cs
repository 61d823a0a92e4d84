using UnityEngine;

/// <summary>
/// Static per-slot input state shared by all callers. Slot 0 also carries the mouse. Every array
/// stays null until Start runs, so nothing here may be called before it.
/// </summary>
public class MyInput {
	public static int g_MaxInputs = 5;

	public static bool[] g_KeyDown;
	public static bool[] g_KeyDownPrev;
	public static bool[] g_KeyDrag;
	public static Ray[] g_Ray;
	public static Vector2[] g_ScreenPoint;
	public static Vector2[] g_ScreenPointPrev;
	public static Vector3[] g_CollisionPoint;

	public static RaycastHit[] g_CollisionHit;
	public static bool g_CollectDataOnCollision = true;

	public static Camera thisCamera;
	public static bool b_usingMouse = false;
	
	/// <summary>
	/// Maps each slot to the touch fingerId that owns it. -1 marks a free slot and 0 is written for
	/// the mouse.
	/// </summary>
	public static int[] n_fingerIDs;
	
	public static void SetCamera(Camera cam)
	{
		thisCamera = cam;
	}
	

	 public static void Awake() {
			thisCamera = Camera.main;
	}
	
	//USE THIS FOR INITIALIZATION, NOT AWAKE() UNLESS YOU HAVE A GOOD REASON TO
	public static void Start()
	{
		g_KeyDown = new bool[g_MaxInputs];
		g_KeyDownPrev = new bool[g_MaxInputs];
		g_KeyDrag = new bool[g_MaxInputs];
		g_Ray = new Ray[g_MaxInputs];
		g_ScreenPoint = new Vector2[g_MaxInputs];
		g_ScreenPointPrev = new Vector2[g_MaxInputs];
		g_CollisionPoint = new Vector3[g_MaxInputs];
		g_CollisionHit = new RaycastHit[g_MaxInputs];
		n_fingerIDs = new int[g_MaxInputs];
		
		for(int i = 0; i < g_MaxInputs; i++) { //init values
			g_KeyDown[i] = false;
			g_KeyDownPrev[i] = false;
			g_KeyDrag[i] = false;
			g_ScreenPoint[i] = new Vector2(0,0);
			g_CollisionPoint[i] = new Vector3(0,0,0);
			
			n_fingerIDs[i] = -1; //unassigned at first
		}
	}
	
	public static void OnMouseDown()
	{
		g_KeyDown[0] = true;
		b_usingMouse = true;
		n_fingerIDs[0] = 0;
	}
	
	public static void OnMouseDrag()
	{
		g_KeyDrag[0] = true;
	}
	
	public static void OnMouseUp()
	{
		g_KeyDown[0] = false;
		g_KeyDrag[0] = false;
	}

	public static void Update(){

		for(int i = 0; i < g_MaxInputs; i++) {
			// The previous values must be copied before CheckInput overwrites the current ones, so
			// each Prev array holds exactly one frame of history.
			g_KeyDownPrev[i] = g_KeyDown[i];
			g_ScreenPointPrev[i] = g_ScreenPoint[i];	
			if(!g_KeyDown[i]) { //up since the last frame, when its release was read: free the slot for any finger
				n_fingerIDs[i] = -1;
			}
		}
		
		CheckInput();
		
		for(int i = 0; i < g_MaxInputs; i++) {
			CollectData(i);
		}
	}

	
	private static void CheckMouseInput()
	{
		if (Input.GetMouseButtonDown(0)) { //on mouse down, mouse is being used, set keydown state to true
			b_usingMouse = true;
			g_KeyDown[0] = true;
			n_fingerIDs[0] = 0;
		}
		if (b_usingMouse) {
			if (Input.GetMouseButtonUp(0)) { //on mouse up, no longer using mouse.
				g_KeyDown[0] = false;	
				g_KeyDrag[0] = false;
			}
			if (Input.GetMouseButton(0)) {
				g_KeyDrag[0] = true;
			}
		}
	}
	
	private static void CheckInput()
	{
		// Only the first g_MaxInputs touches of the frame are read. Any further fingers get no
		// slot and are ignored.
		for (int i = 0; i < Input.touchCount && i < g_MaxInputs; i++) 
		{
			// Down runs first so that a touch which begins this frame already owns a slot when its
			// move and end phases are checked.
			CheckTouchDown(i);
			CheckTouchMove(i);
			CheckTouchEnded(i);
		}
		// The reset only runs when b_usingMouse is false. Once a mouse press sets it, touch slots
		// are no longer cleared here.
		if(!b_usingMouse && Input.touchCount == 0)
		{
			//Init if no touch inputs have played recently
			//Fixes moving after switching control options from touch to none, to touch back again
			//Basically initializes control buttons to up/inactive etc. 
			for(int i = 0; i < g_MaxInputs; i++) {
				g_KeyDown[i] = false;
				g_KeyDownPrev[i] = false;
				g_KeyDrag[i] = false;
				g_ScreenPoint[i] = new Vector2(0,0);
				g_CollisionPoint[i] = new Vector3(0,0,0);
			}
		}


	}
	
	
	//Set touch drag mode
	private static void CheckTouchMove(int i)
	{
		Touch temp = Input.GetTouch(i);
		int id = 0;
		if (temp.phase == TouchPhase.Moved) { //set key down
			for(id = 0; id < g_MaxInputs; id++) { //support for multitouch inputting
					if(temp.fingerId == n_fingerIDs[id]) {
						g_KeyDrag[id] = true;
					}
			}
		}
		else if (temp.phase == TouchPhase.Stationary) {
			id = 0;
			for(id = 0; id < g_MaxInputs; id++) { //support for multitouch inputting
					if(temp.fingerId == n_fingerIDs[id]) {
						g_KeyDrag[id] = false;
					}
			}
		}	
	}
	
	private static void CheckTouchDown(int i)
	{
		if (Input.GetTouch(i).phase == TouchPhase.Began) { //set key down
			for(int id = 0; id < g_MaxInputs; id++) { //support for multitouch inputting
				// A slot counts as taken while it is down or still holds a finger id. A Began
				// touch reuses the slot that already holds its own id, otherwise it takes the
				// first free slot. With all slots taken the touch gets none.
				if (g_KeyDown[id] || n_fingerIDs[id] != -1) { //if key is down or previous finger id is assigned
					if(n_fingerIDs[id] != Input.GetTouch(i).fingerId) { //if this current finger ID isnt assigned, and there's a new touch
						continue;	//check if its a different id opened
					}
				}	
				g_KeyDown[id] = true;
				n_fingerIDs[id] = Input.GetTouch(i).fingerId;
				break;
			}
		}
	}
	
	private static void CheckTouchEnded(int i)
	{
		Touch t = Input.GetTouch(i);
		if ((t.phase == TouchPhase.Ended) || (t.phase == TouchPhase.Canceled)) { //on touch done, touch is being used, set keydown state to false
			for(int id = 0; id < g_MaxInputs; id++) {
				//Check by finger ID
				if(t.fingerId == n_fingerIDs[id]) {
					
					g_KeyDown[id] = false;
					g_KeyDrag[id] = false;
				}
			}
		}
	}
	
	/// <summary>
	/// Returns the touch's position in this frame's touch list, which can differ from the slot
	/// index i. Returns -666 when the slot's finger is not among the current touches.
	/// </summary>
	private static int FindInputIndexGivenArrayID(int i)
	{
		int id = n_fingerIDs[i];
		for(int j = 0; j < Input.touchCount; j++) {
			if(Input.GetTouch(j).fingerId == id) {
				return j;
			}
		}	
		return -666;
	}

	private static void SetScreenPoint(int i) {
		if(!b_usingMouse) {
			int ind = FindInputIndexGivenArrayID(i);
			// If the finger is not found, the slot keeps its last point, so a released slot still
			// reports where it ended.
			if(ind != -666) { //-666 means not found
				//The input index differs from the array index you're using when determining from the multiple touch inputs
				g_ScreenPoint[i] = Input.GetTouch(ind).position;
			}
		}
		else
			g_ScreenPoint[i] = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
	}
	public static Vector2 GetInputLocation(int ind)
	{
		if(!b_usingMouse)
			return new Vector2(g_ScreenPoint[ind].x, g_ScreenPoint[ind].y);
		else
			return new Vector2(g_ScreenPoint[ind].x, g_ScreenPoint[ind].y);
	}
	
	/// <summary>
	/// x is previous minus current, while the Screen.height terms cancel so y is current minus
	/// previous. For example, prev (100,200) and current (110,230) give (-10, 30).
	/// </summary>
	public static Vector2 GetInputLocationDiff(int ind)
	{
		if(!b_usingMouse)
			return new Vector2(g_ScreenPointPrev[ind].x - g_ScreenPoint[ind].x, Screen.height - g_ScreenPointPrev[ind].y - (Screen.height - g_ScreenPoint[ind].y));
		else
			return new Vector2(g_ScreenPointPrev[ind].x - g_ScreenPoint[ind].x, Screen.height - g_ScreenPointPrev[ind].y - (Screen.height - g_ScreenPoint[ind].y));
	}
	private static void CollectData(int i) {
		SetScreenPoint(i);
	}
}

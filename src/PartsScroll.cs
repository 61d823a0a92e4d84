/*
 * Shows a horizontal, scrollable strip of part icons and equips the one the player picks. Start
 * builds the parts array from the objects field, loads the icons and shows the part whose index is
 * stored under partPlayerPref. doUpdate runs on GlobalManager.doGUIUpdate and turns controller,
 * keyboard and single-touch input into scrolling, fling inertia and selection. LateGUI is
 * registered with GUIManager and draws the window on each GUI pass. Input and drawing both end in
 * Clicked, which swaps the active part and its colliders and writes the new index back to
 * PlayerPrefs. Layout fields hold screen fractions until Start converts them to pixels.
 */
using UnityEngine;

public class PartsScroll : MonoBehaviour
{
    public GUISkin optionsSkin;
	public GUIStyle rowSelectedStyle;
	public string textureFolder;
	
	/// <summary>
	/// Source objects for the strip, one row each in the same order; a null entry becomes a row
	/// showing noneObject.
	/// </summary>
	public GameObject[] objects;
	public string itemName;

	/// <summary>
	/// Lock badges indexed by a part's CustomPart.packNumber, so there must be an entry for every
	/// pack number in use.
	/// </summary>
	public Texture2D[] lockImages;
	
	/// <summary>
	/// PlayerPrefs key holding the index of the equipped part; Unity's GetInt returns 0 when it is
	/// unset, so the first row counts as equipped by default.
	/// </summary>
	public string partPlayerPref;
	/// <summary>
	/// Each node is searched for a child named after a part's prefab, and that child is switched
	/// together with the part.
	/// </summary>
	public GameObject[] collisionNodes;
	


    public Texture2D backgroundImage;

	/// <summary>
	/// Removes the three callbacks added in Start, so destroying this object, as the controller
	/// Back button does, stops input and drawing.
	/// </summary>
	void OnDestroy ()
	{
		GlobalManager.doGUIUpdate -= doUpdate;
		GlobalManager.adremoved -= RemoveAd;
		GUIManager.UnRegisterForLateOnGUI(LateGUI);

	}
	
		
	/// <summary>
	/// Built in Start, parallel to objects; every row index from input and drawing indexes this
	/// array.
	/// </summary>
	public Part[] parts;
	
	/// <summary>
	/// Row under the current press, or -1 for none; it is drawn with rowSelectedStyle and is
	/// cleared once the touch moves.
	/// </summary>
	int selected = -1;
		
	/// <summary>
	/// Release speed of a drag in pixels per second, lerped to zero over inertiaDuration seconds
	/// starting at timeTouchPhaseEnded.
	/// </summary>
	float scrollVelocity = 0;
	float timeTouchPhaseEnded;

	public Vector2 scrollPosition;
	
	public Vector2 rowSize;
	public Vector2 windowMargin;
	public Vector2 listMargin;
	public Vector2 windowSize;
	public Vector2 windowLoc;
	public float inertiaDuration = 0.5f;
	
	public float fScrollSpeed = 1.0f;

	Rect windowRect;
	
    public Texture2D noneObject;
	/// <summary>
	/// True when the current touch began on a row; only then may later phases drag the strip or
	/// pick the row.
	/// </summary>
	bool clickedOnPosition = false;

    public ControllerMenuManager controllerManager;
	
	
	void Start ()
	{
		ConvertStuffToScreenSize();
	
		// This pass hides every prefab and registers packNumber 0 parts as unlocked; icons are
		// loaded in the second pass below.
		parts = new Part[objects.Length];
		
		for(int i = 0; i < objects.Length; ++i)
		{
			parts[i] = new Part();
			parts[i].pref = objects[i];
			if(parts[i].pref != null)
			{
				parts[i].pref.SetActiveRecursively(false);
				parts[i].script = parts[i].pref.GetComponent<CustomPart>();
				parts[i].stat = parts[i].pref.GetComponent<Stats>();
				if(parts[i].script.packNumber == 0)
				{
					GlobalManager.Unlocked(parts[i].pref.name);
				}
			}
		}
		
		for(int i = 0; i < parts.Length;++i)
		{
			if(parts[i].pref != null)
			{
				// The icon is loaded from textureFolder followed directly by the prefab name, with
				// nothing inserted between them.
				parts[i].icon = (Texture2D)Resources.Load(textureFolder + parts[i].pref.name);
			}
			else
			{
                parts[i].icon = noneObject;
			}
		}
		
		GlobalManager.doGUIUpdate += doUpdate;
		GlobalManager.adremoved += RemoveAd;
				
		// Shows the part saved as equipped; a Pistol_01 part is then switched off at its root,
		// while its children keep the active flags set by the recursive call.
		GameObject temp = parts[PlayerPrefs.GetInt(partPlayerPref)].pref;
		if(temp != null)
		{
			temp.SetActiveRecursively(true);
			if(parts[PlayerPrefs.GetInt(partPlayerPref)].pref.name == "Pistol_01")
			{
				parts[PlayerPrefs.GetInt(partPlayerPref)].pref.active = false;
			}	
		}
		
		
		GUIManager.RegisterForLateOnGUI(LateGUI);
        // Needs an object named Cursor with a ControllerMenuManager; its location drives
        // controller and keyboard selection and the drawn cursor.
        controllerManager = GameObject.Find("Cursor").GetComponent<ControllerMenuManager>();
	}
	
	
	/// <summary>
	/// The first loop reports any press inside the window to GlobalManager. When a controller is
	/// found, its horizontal look axis scrolls at 1000 px/s per unit and Enter picks the row under
	/// the cursor at once. Otherwise Z and X scroll at 600 px/s and Space or Return pick that row.
	/// </summary>
	void doUpdate ()
	{
		for(int i = 0; i < MyInput.g_MaxInputs; ++i)
		{
			if(MyInput.g_KeyDown[i] == true)
			{
				if(IsInsideWindow(MyInput.g_ScreenPoint[i]) == true)
				{
					GlobalManager.ClickedGUIElement();
				}
			}
		}
		
        if (MogaInput.GetControllerState() == ControllerState.Found)
        {
            float pan = MogaInput.GetAxis("LookHorizontal") * Time.deltaTime * 1000f;
            scrollPosition.x += pan;

            if (MogaInput.GetButtonDown("Enter"))
            {
                selected = TouchToRowIndex(controllerManager.GetLocation());
                if (selected != -1)
                {
                    clickedOnPosition = true;
                    Clicked(selected);
                }
                else
                {
                    clickedOnPosition = false;
                }

            }

            if (MogaInput.GetButtonDown("Back"))
            {
                Destroy(this.gameObject);
            }
        }
        else
        {
            if (Input.GetKey(KeyCode.Z) == true)
            {
                scrollPosition.x -= Time.deltaTime * 600f;
            }
            else if (Input.GetKey(KeyCode.X) == true)
            {
                scrollPosition.x += Time.deltaTime * 600f;
            }


            if (Input.GetKeyDown(KeyCode.Space) == true || Input.GetKeyDown(KeyCode.Return) == true)
            {
                selected = TouchToRowIndex(controllerManager.GetLocation());
                if (selected != -1)
                {
                    clickedOnPosition = true;
                    Clicked(selected);
                }
                else
                {
                    clickedOnPosition = false;
                }

            }
        }
		
		// A tap picks a row only when it ends without moving. Began records the row, Moved clears
		// it and drags the strip, and Ended calls Clicked if a row is still held or else stores a
		// fling speed.
		if(Input.touchCount == 1)
		{
			Touch touch = Input.touches[0];
			if(touch.phase == TouchPhase.Began)
			{
				selected = TouchToRowIndex(touch.position);
				if(selected != -1)
				{
					scrollVelocity = 0;
					clickedOnPosition = true;
				}
				else
				{
					clickedOnPosition = false;
				}
				
				if(IsInsideWindow(touch.position) == true)
				{
					GlobalManager.ClickedGUIElement();
				}
			}
			else if(touch.phase == TouchPhase.Canceled)
			{
				if(clickedOnPosition == true)
				{
					selected = -1;
				}
			}
			else if(touch.phase == TouchPhase.Moved)
			{
				if(clickedOnPosition == true)
				{
					selected = -1;
					scrollPosition.x -= touch.deltaPosition.x * fScrollSpeed;
				}
			}
			else if(touch.phase == TouchPhase.Ended)
			{
				if(clickedOnPosition == true)
				{
					if(selected >-1)
					{
						if(selected < parts.Length)
						{
							Clicked(selected);
						}
					}
					else
					{
						if(Mathf.Abs(touch.deltaPosition.x) >= 10f)
						{
							// A 30-pixel flick in a 0.02 s frame gives 1500 px/s, truncated to an
							// int before fScrollSpeed scales it; moves under 10 px keep the
							// current velocity.
							scrollVelocity = (int)(touch.deltaPosition.x/touch.deltaTime) * fScrollSpeed;
						}
						timeTouchPhaseEnded = Time.time;
					}
				}
			}
			
		}
		else
		{
			// With no touch or several touches the selection is dropped, and any remaining fling
			// keeps scrolling.
			selected = -1;
			if( scrollVelocity != 0.0f )
			{
				// slow down over time
				float t = (Time.time - timeTouchPhaseEnded) / inertiaDuration;
				// With scrollVelocity 800 and inertiaDuration 0.5, t is 0.5 at 0.25 s after
				// release, so the strip moves at 400 px/s; once t reaches 1 the velocity is
				// zeroed.
				float frameVelocity = Mathf.Lerp( scrollVelocity, 0, t);
				scrollPosition.x -= frameVelocity * Time.deltaTime;

				if( t >= 1.0f )
				{
					scrollVelocity = 0;
				}
			}
			
		}
	}
	
	void LateGUI ()
	{
		GUI.skin = optionsSkin;
		// The window rectangle is rebuilt on every pass from the converted pixel fields, and
		// DoWindow reads it to size the scroll view.
		windowRect = new Rect(windowLoc.x,windowLoc.y,windowSize.x,windowSize.y);
		GUI.DrawTexture(windowRect,backgroundImage);
		GUI.Window(0,windowRect,DoWindow,string.Empty);	
	}
	
	/// <summary>
	/// Places one rowSize cell per part side by side in a scroll view inset by listMargin and draws
	/// only the cells that overlap the visible range. With cells 100 wide, scroll at 250 and a view
	/// 400 wide, rows 2 to 6 are drawn.
	/// </summary>
	void DoWindow (int windowID)
	{
		// ===============================
	    // Scrollview
	    //-----------
		
		Vector2 scrollViewSize = new Vector2(windowRect.width - (2f * listMargin.x),windowRect.height - (2f * listMargin.y));
	 
		// here we setup the screen area where the scroll view will be.
		Rect scrollViewRec = new Rect(listMargin.x,listMargin.y, scrollViewSize.x, scrollViewSize.y);
		// here we create a scrollview, and tell it how much size to house all of its children
		Rect buttonRec = new Rect(0, 0, rowSize.x * parts.Length, rowSize.y);
		
		scrollPosition = GUI.BeginScrollView(scrollViewRec, scrollPosition, buttonRec);
		
		// this is the button rectangle. It starts at 0,0 inside of its scrollview rectangle.
	    // we then only have to move it on the X.
		Rect rowRec = new Rect(0,0, rowSize.x, rowSize.y);;
		
		for(int i = 0; i < parts.Length;++i)
		{
			if(rowRec.xMax >= scrollPosition.x && rowRec.xMin <= scrollPosition.x + scrollViewRec.width)
			{
				int damage = 0;
				int arm = 0;
				if(parts[i].pref != null)
				{
					damage = GlobalManager.GetWeaponDamage(parts[i].pref.name);
					arm = GlobalManager.GetArmor(parts[i].pref.name);
				}
				bool buttonPressed = false;
				string str = string.Empty;
		        // The label carries only nonzero stats, so a part with neither damage nor armor
		        // gets an empty label.
		        if (damage != 0)
		            str += "Damage:" + '\n' + damage;
		        if (arm != 0)
		            str += "Armor:" + '\n' + arm;
				
				
				// rowSelectedStyle is shared by all rows. Its backgrounds take this row's icon for
				// the selected button, then are cleared so the stats label draws without the icon
				// behind it.
				rowSelectedStyle.normal.background = parts[i].icon;
				rowSelectedStyle.hover.background = parts[i].icon;
				rowSelectedStyle.active.background = parts[i].icon;
				GUI.DrawTexture(rowRec,parts[i].icon);
				
				if(parts[i].script != null)
				{
					if(parts[i].script.packNumber != 0)
					{
						// The lock badge covers the lower-left 35% of the icon.
						if(GlobalManager.IsUnlocked(itemName,parts[i].pref.name) == false)
						{
							GUI.DrawTexture(new Rect(rowRec.x,rowRec.y + (rowRec.height * 0.65f),rowRec.width*0.35f,rowRec.height*0.35f),lockImages[parts[i].script.packNumber]);
						}
					}
				
				}
						
				if(i == selected)
				{
		  
					buttonPressed = GUI.Button(rowRec,string.Empty,rowSelectedStyle);
				}
				else
				{
					buttonPressed = GUI.Button(rowRec,string.Empty);
				}
				
				rowSelectedStyle.normal.background = null;
				rowSelectedStyle.hover.background = null;
				rowSelectedStyle.active.background = null;
				GUI.Label(new Rect(rowRec.x,rowRec.y,rowRec.width,40),str,rowSelectedStyle);
				
				// On WP8Player a GUI button press does not equip anything; selection there comes
				// from the touch and key handling in doUpdate.
				if(buttonPressed == true && Application.platform != RuntimePlatform.WP8Player)
				{
					Clicked(i);
				}
			}
			rowRec.x += rowSize.x;
		}
	 
		GUI.EndScrollView();

        //Controller
        Vector2 point = controllerManager.GetLocation();
        // The location is flipped to top-down GUI y and shifted by the window's top, because the
        // cursor is drawn in the window's space.
        point.y = Screen.height - point.y - windowLoc.y;
        controllerManager.DrawCursor(point);

	}
	
	/// <summary>
	/// Returns at once for an index outside the array, including the parts.Length that
	/// TouchToRowIndex can return. A part with a CustomPart equips only when its packNumber is 0 or
	/// it is unlocked; otherwise the store opens. Equipping turns off the old part's colliders and
	/// prefab, turns on the new ones and then saves the index, so the old index is read before
	/// SetInt changes it.
	/// </summary>
	void Clicked(int index)
	{
		if(index < 0 || index >= (parts.Length))
		{
			return;
		}
		
		GlobalManager.ClickedGUIElement();
		SoundManager.PlaySound(eAudioSounds.CLICK);
		
		if(parts[index].script != null)
		{
			if(parts[index].script.packNumber == 0 || GlobalManager.IsUnlocked(itemName,parts[index].pref.name) == true)
			{
				for(int i = 0;i<collisionNodes.Length;++i)
				{
					if(parts[PlayerPrefs.GetInt(partPlayerPref)].pref != null)
					{
						Transform previous =  collisionNodes[i].transform.Find(parts[PlayerPrefs.GetInt(partPlayerPref)].pref.name);
						if(previous != null)
						{
							previous.gameObject.active = false;
						}
					}
					
					if(parts[index].pref != null)
					{
						Transform newCollider =  collisionNodes[i].transform.Find(parts[index].pref.name);
						if(newCollider != null)
						{
							newCollider.gameObject.active = true;
						}
					}
				}
				
				GameObject temp;
				temp = parts[PlayerPrefs.GetInt(partPlayerPref)].pref;
				if( temp != null)
				{
					temp.SetActiveRecursively(false);
				}
				temp = parts[index].pref;
				if(temp != null)
				{
					temp.SetActiveRecursively(true);
				}
		
				PlayerPrefs.SetInt(partPlayerPref,index);
				InGameStore.Hide();
			}
			else
			{
				InGameStore.Show();
			}
		}
		else
		{
			// With no CustomPart, only the old colliders are turned off; the new entry is
			// activated recursively and then switched off at its root.
			for(int i = 0;i<collisionNodes.Length;++i)
			{
				if(parts[PlayerPrefs.GetInt(partPlayerPref)].pref != null)
				{
					Transform previous =  collisionNodes[i].transform.Find(parts[PlayerPrefs.GetInt(partPlayerPref)].pref.name);
					if(previous != null)
					{
						previous.gameObject.active = false;
					}
				}
			}
			
			GameObject temp;
			temp = parts[PlayerPrefs.GetInt(partPlayerPref)].pref;
			if( temp != null)
			{
				temp.SetActiveRecursively(false);
			}
			temp = parts[index].pref;
			if(temp != null)
			{
				temp.SetActiveRecursively(true);
			}
	
			PlayerPrefs.SetInt(partPlayerPref,index);
			
			if(parts[index].pref != null)
			{
				parts[index].pref.active = false;
			}
			
			InGameStore.Hide();
		}

	}
	
	/// <summary>
	/// Maps a bottom-up screen point to a row. A y outside the window's band gives -1, and any hit
	/// inside the band is reported to GlobalManager. With touch x 500, scroll 200, windowMargin 20
	/// and listMargin 30, 650 divided by 100-pixel rows gives row 6. The result is capped at
	/// parts.Length.
	/// </summary>
	private int TouchToRowIndex(Vector2 touchPos)
	{
		float rowIndex;
		float touchPosY = Screen.height - touchPos.y;
		if(touchPosY < windowLoc.y || touchPosY > windowLoc.y + windowSize.y)
		{
			return -1;
		}
		
		GlobalManager.ClickedGUIElement();
		
		float touchX = touchPos.x;
		touchX += scrollPosition.x;
		touchX -= windowMargin.x;
		touchX -= listMargin.x;
		rowIndex = (int) (touchX/rowSize.x);
		rowIndex = Mathf.Min((int)rowIndex,parts.Length);
		
		return (int)rowIndex;
	}
	
	/// <summary>
	/// Margins scale by screen width and height. The window takes its width from the screen width
	/// but its height from rowSize.y, and its top is raised by one row and the ad size. windowLoc.y
	/// 0.9 on a 1080 screen with 150-pixel rows and no ad gives 972 - 150 = 822. Because it
	/// rescales the fields in place, it must run only once.
	/// </summary>
	void ConvertStuffToScreenSize ()
	{
		windowMargin = new Vector2(windowMargin.x * Screen.width,windowMargin.y * Screen.height);
		listMargin = new Vector2(listMargin.x * Screen.width,listMargin.y * Screen.height);
		windowSize = new Vector2(windowSize.x * Screen.width,rowSize.y);
		windowLoc = new Vector2(windowLoc.x * Screen.width,windowLoc.y * Screen.height - rowSize.y);
		windowLoc.y -= GlobalManager.GetAdSize();
		if(GlobalManager.GetAdSize() == 0f)
		{
		}
		
	}
	
	
	/// <summary>
	/// Strict bounds test in top-down GUI coordinates; points on the window's edge count as
	/// outside.
	/// </summary>
	bool IsInsideWindow(Vector2 pos)
	{
		float posY = Screen.height - pos.y;
		float posX = pos.x;
		if(posY > windowLoc.y && posY < windowLoc.y + windowSize.y && posX > windowLoc.x && posX < windowLoc.x + windowSize.x)
		{
			return true;
		}
		return false;
	}
	
	void RemoveAd ()
	{
	}
}

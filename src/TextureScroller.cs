/*
 * Lists textures from several Resources folders in a horizontal strip and applies the picked one
 * to a set of materials. Awake loads every folder, places unlocked folders before locked ones and
 * queues each texture with a CreateMinecraftTexture helper, whose TextureCreated event later swaps
 * in a generated preview. doUpdate turns controller, keyboard and touch input into scrolling and
 * selection, and OnGUI with DoWindow draws the strip. Clicked either opens the store for a locked
 * entry or writes the texture to the materials, to PlayerPrefs and to the Player object. The
 * textures list is shared by all of these, and Awake fixes its order.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One strip entry. texToSee is drawn and may be replaced by a generated preview, texToChangeTo is
/// what Clicked applies, index is the source folder, and bLocked holds the folder's lock state when
/// the list was built.
/// </summary>
public class TextureScrollItem
{
	public Texture2D texToSee;
	public string folder;
	public string pref;
	public int index;
	public Texture2D texToChangeTo;
	public bool bLocked;
	
	public TextureScrollItem (Texture2D t, string f, string p, int indx, Texture2D changeTo, bool locked)
	{
		texToSee = t;
		folder = f;
		pref = p;
		index = indx;
		texToChangeTo = changeTo;
		bLocked = locked;
	}
}

public class TextureScroll : MonoBehaviour
{
    public GUISkin optionsSkin;
	public GUIStyle rowSelectedStyle;
	public string[] folders;
	/// <summary>
	/// Unlock key for each folder, read with the same index as folders, so it needs at least as
	/// many entries.
	/// </summary>
	public string[] prefToUnlock;
	public string[] objectsTextureFolders;
	/// <summary>
	/// When true, Awake registers prefToUnlock[0] as unlocked before it reads any lock state.
	/// </summary>
	public bool bFirstIsUnlocked = true;
	int selected = -1;
	float scrollVelocity = 0;
	float timeTouchPhaseEnded;
	
	public float inertiaDuration = 0.5f;
	
	public float fScrollSpeed = 1.0f;

	public Vector2 scrollPosition;
	
	public Vector2 rowSize;
	public Vector2 windowMargin;
	public Vector2 listMargin;
	public Vector2 windowSize;
	public Vector2 windowLoc;

	Rect windowRect;
	
	public GameObject objectToChange;
	public GameObject itemPref;
	public Texture2D lockImage;
	
	/// <summary>
	/// Display order of entries, fixed in Awake; row indices from input and the index saved as
	/// BaseTex are positions in this list.
	/// </summary>
	public List<TextureScrollItem> textures = new List<TextureScrollItem>();
		
	/// <summary>
	/// Helper spawned from itemPref; it receives every texture and reports generated previews
	/// through TextureCreated.
	/// </summary>
	private CreateMinecraftTexture createScript;
	
	bool clickedOnPosition = false;

	/// <summary>
	/// Objects spawned here, destroyed in OnDestroy.
	/// </summary>
	private List<GameObject> objectsCreated = new List<GameObject>();
	
	public Texture2D backgroundImage;
	/// <summary>
	/// Every listed material gets the picked texture as its mainTexture.
	/// </summary>
	public Material[] matsToChange;

    public ControllerMenuManager controllerManager;
	
	/// <summary>
	/// PlayerPrefs key that receives the chosen texture as folder/name.
	/// </summary>
	public string prefName;
	public bool bIsSkin;
	/// <summary>
	/// Builds the list in three passes over folders. The first loads each folder to count its
	/// textures and sorts folder indices by lock state. The second queues the unlocked folders and
	/// the third the locked ones, so locked entries always follow unlocked ones in the strip. Each
	/// folder is loaded again in its later pass.
	/// </summary>
	void Awake ()
	{
		if(bFirstIsUnlocked == true && prefToUnlock.Length > 0)
		{
			GlobalManager.Unlocked(prefToUnlock[0]);
		}
		GameObject newItem = (GameObject) Instantiate(itemPref);
		createScript = newItem.GetComponent<CreateMinecraftTexture>();
		createScript.waitTime = 0.25f;
		createScript.TextureCreated += TextureCreated;
		objectsCreated.Add(newItem);
		int count = 0;
		
		
		List<int> unlockedIndices = new List<int>();
		List<int> unlockedCounts = new List<int>();
		List<int> lockedIndices = new List<int>();
		List<int> lockedCounts = new List<int>();
		
		
		// unlockedCounts and lockedCounts hold the running total after each folder. Folders of 3 and 4
		// textures store 3 and 7, and the later passes number their items from these values.
		for(int p = 0;p<folders.Length;++p)
		{
			Object[] list = Resources.LoadAll(folders[p],typeof(Texture2D));
			
			
			count+= list.Length;
			if(GlobalManager.IsUnlocked(string.Empty,prefToUnlock[p]) == false)
			{
				lockedCounts.Add(count);
				lockedIndices.Add (p);
			}
			else
			{
				unlockedIndices.Add(p);
				unlockedCounts.Add(count);
			}
		}
		for(int q = 0;q < unlockedIndices.Count;++q)
		{
			int folderIndex = unlockedIndices[q];
			count = unlockedCounts[q];
			Object[] list = Resources.LoadAll(folders[folderIndex],typeof(Texture2D));
			foreach (Texture2D applyTex in list)
			{	
				// j names the queued item: an object named Skins with count 3 gives Skins3.png.
				LoadItem((count+1) * 0.25f,folderIndex,count,this.gameObject.name,applyTex);
				count++;
			}
			
		}
		for(int m = 0;m < lockedIndices.Count;++m)
		{
			int folderIndex = lockedIndices[m];
			count = lockedCounts[m];
			Object[] list = Resources.LoadAll(folders[folderIndex],typeof(Texture2D));
			foreach (Texture2D applyTex in list)
			{	
				LoadItem((count+1) * 0.25f,folderIndex,count,this.gameObject.name,applyTex);
				count++;
			}
			
		}


		GlobalManager.doGUIUpdate += doUpdate;
		GlobalManager.adremoved += RemoveAd;
        // Needs an object named Cursor that carries a ControllerMenuManager.
        controllerManager = GameObject.Find("Cursor").GetComponent<ControllerMenuManager>();
	}
	
	/// <summary>
	/// Queues the texture with the helper and appends its entry, reading the folder's lock state
	/// again.
	/// </summary>
	void LoadItem (float waitTime,int i,int j,string name,Texture2D applyTex)
	{
		createScript.AddItemToList(applyTex,name + j + ".png");
		textures.Add (new TextureScrollItem(applyTex,folders[i],prefToUnlock[i],i,applyTex,GlobalManager.IsUnlocked(string.Empty,prefToUnlock[i]) == false));
	}
	
	/// <summary>
	/// Replaces the preview of the entry at item.uniqueIdentifier, using that value as a position
	/// in textures.
	/// </summary>
	void TextureCreated(ChangeRenderTextureSize script,Texture2D newTex,QueueItem item)
	{
		textures[item.uniqueIdentifier].texToSee = newTex;
	}
	

	
	/// <summary>
	/// Unsubscribes everything Awake hooked up and destroys the spawned helper objects.
	/// </summary>
	void OnDestroy ()
	{
		createScript.TextureCreated -= TextureCreated;
		GlobalManager.doGUIUpdate -= doUpdate;
		GlobalManager.adremoved -= RemoveAd;
		foreach(GameObject g in objectsCreated)
		{
			Destroy(g);
		}
		objectsCreated.Clear();
	}

	/// <summary>
	/// Conversion waits until Start and uses the screen size at that time; because it rescales
	/// fields in place, it must run only once.
	/// </summary>
	void Start ()
	{
		ConvertStuffToScreenSize();
	}
	
	/// <summary>
	/// Presses inside the window are reported to GlobalManager. A found controller scrolls at 1000
	/// px/s per axis unit, Enter picks the row under the cursor and Back destroys this object.
	/// Otherwise Z and X scroll at 600 px/s and Space or Return pick that row.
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
		
		// A single touch picks a row only when it ends without moving. Drags move the strip one to
		// one with the finger, with no fScrollSpeed scaling, and moves inside the window are also
		// reported to GlobalManager.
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
					scrollPosition.x -= touch.deltaPosition.x;
				}
				if(IsInsideWindow(touch.position) == true)
				{
					GlobalManager.ClickedGUIElement();
				}
			}
			else if(touch.phase == TouchPhase.Stationary)
			{
				if(IsInsideWindow(touch.position) == true)
				{
				
				}
			}
			else if(touch.phase == TouchPhase.Ended)
			{
				if(clickedOnPosition == true)
				{
					if(selected >-1)
					{
						if(selected < textures.Count)
						{
							Clicked(selected);
						}
					}
					else
					{
						if(Mathf.Abs(touch.deltaPosition.x) >= 10f)
						{
							// A 20-pixel move in a 0.016 s frame gives 1250 px/s, truncated to an
							// int and used unscaled for the fling.
							scrollVelocity = (int)(touch.deltaPosition.x/touch.deltaTime);
						}
						timeTouchPhaseEnded = Time.time;
					}
				}
			}
			
		}
		else
		{
			// Without exactly one touch the selection is dropped, and the fling decays linearly to
			// zero over inertiaDuration seconds from timeTouchPhaseEnded.
			selected = -1;
			if( scrollVelocity != 0.0f )
			{
				// slow down over time
				float t = (Time.time - timeTouchPhaseEnded) / inertiaDuration;
				float frameVelocity = Mathf.Lerp( scrollVelocity, 0, t);
				scrollPosition.x -= frameVelocity * Time.deltaTime;

				if( t >= 1.0f )
				{
					scrollVelocity = 0;
				}
			}
			
		}
	}
	
	/// <summary>
	/// Runs on every GUI event and rebuilds the window rectangle that DoWindow uses to size its
	/// scroll view.
	/// </summary>
	void OnGUI ()
	{
		GUI.skin = optionsSkin;
		windowRect = new Rect(windowLoc.x,windowLoc.y,windowSize.x,windowSize.y);
		GUI.DrawTexture(windowRect,backgroundImage);
		GUI.Window(0,windowRect,DoWindow,string.Empty);	
	}
	
	/// <summary>
	/// Places one rowSize cell per entry side by side and draws only the cells that overlap the
	/// visible range; both scrollbars are always shown. An entry drawn before its preview arrives
	/// shows the raw texture.
	/// </summary>
	void DoWindow (int windowID)
	{
		// ===============================
	    // Scrollview
	    //-----------
		
		Vector2 scrollViewSize = new Vector2(windowRect.width - (2f * listMargin.x),windowRect.height - (2f * listMargin.y));
	 
		// here we setup the screen area where the scroll view will be.
		Rect scrollViewRec = new Rect(listMargin.x, listMargin.y, scrollViewSize.x, scrollViewSize.y);
		// here we create a scrollview, and tell it how much size to house all of its children
		Rect buttonRec = new Rect(0, 0, rowSize.x * textures.Count, rowSize.y);
		
		scrollPosition = GUI.BeginScrollView(scrollViewRec, scrollPosition, buttonRec, true, true);
		
		// this is the button rectangle. It starts at 0,0 inside of its scrollview rectangle.
	    // we then only have to move it on the X.
		Rect rowRec = new Rect(0,0, rowSize.x, rowSize.y);;

		for(int i = 0;i<textures.Count;++i)
		{
			if(rowRec.xMax >= scrollPosition.x && rowRec.xMin <= scrollPosition.x + scrollViewRec.width)
			{
				bool buttonPressed = false;
				string str = string.Empty;

				// rowSelectedStyle is shared by all rows; its backgrounds take this entry's
				// preview so the selected row's button shows it.
				rowSelectedStyle.normal.background = textures[i].texToSee;
				rowSelectedStyle.hover.background = textures[i].texToSee;
				rowSelectedStyle.active.background = textures[i].texToSee;
				GUI.DrawTexture(rowRec,textures[i].texToSee);
				
				if(textures[i].bLocked == true)
				{
					// The lock badge covers the lower-left 35% of the tile.
					GUI.DrawTexture(new Rect(rowRec.x,rowRec.y + (rowRec.height * 0.65f),rowRec.width*0.35f,rowRec.height*0.35f),lockImage);
				}
						
				if(i == selected)
				{
		  
					buttonPressed = GUI.Button(rowRec,str,rowSelectedStyle);
				}
				else
				{
					buttonPressed = GUI.Button(rowRec,str);
				}
				
				// On WP8Player a GUI button press is ignored; selection there comes from doUpdate.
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
        // The cursor location is flipped to top-down GUI y and shifted by the window's top,
        // because the cursor is drawn in window space.
        point.y = Screen.height - point.y - windowLoc.y;
        controllerManager.DrawCursor(point);
	}
	
	/// <summary>
	/// The click sound and RemoveGUIItems run before the range check, so they happen even for an
	/// invalid index. A locked entry opens the store and returns. Any other entry sets every
	/// material's mainTexture, saves its list position as BaseTex and folder/name under prefName,
	/// sets SkinIsLocal when bIsSkin is true and sends ChangedSkin to the object tagged Player, if
	/// one exists.
	/// </summary>
	void Clicked(int index)
	{
		GlobalManager.ClickedGUIElement();
		SoundManager.PlaySound(eAudioSounds.CLICK);
		
		GlobalManager.RemoveGUIItems();
		
		if(index < 0 || index >= textures.Count)
		{
			return;
		}
		
		if(textures[index].bLocked == true)
		{
			
			InGameStore.Show();
			return;
		}
		for(int i = 0;i<matsToChange.Length;++i)
		{
			matsToChange[i].mainTexture = textures[index].texToChangeTo;
		}
			PlayerPrefs.SetInt("BaseTex",index);
			PlayerPrefs.SetString(prefName,textures[index].folder + "/" + textures[index].texToChangeTo.name);
			if(bIsSkin == true)
			{
				PlayerPrefs.SetInt("SkinIsLocal",1);
			}

			GameObject player = GameObject.FindWithTag("Player");
			if(player != null)
			{
				player.SendMessage("ChangedSkin");
			}
	}
	
	/// <summary>
	/// The point's y must fall in the window's band, or -1 is returned. x is then shifted by the
	/// scroll and both margins and divided by the row width: x 420 with scroll 0, margins 10 and 10
	/// and rows 80 wide gives 400 / 80, row 5. The result is capped at textures.Count, which
	/// Clicked rejects as out of range.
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
		rowIndex = (int)(touchX/rowSize.x);
		
		rowIndex = Mathf.Min((int)rowIndex,textures.Count);
		
		return (int)rowIndex;
	}
	
	/// <summary>
	/// Widths scale by screen width and heights by screen height, except that the window's height
	/// becomes rowSize.y and its top is raised by one row and the ad size.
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
	/// Strict bounds test in top-down GUI coordinates; points on the edge count as outside.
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

/*
 * Defines the three item types that GUIManager draws: a texture drawn with an alpha, a label drawn
 * through a chosen draw method with a tint, and a button. A button draws itself during OnGUI and
 * decides separately whether it was clicked, from MyInput touches and the controller cursor. Its
 * constructor picks one draw method for CheckButton and one click test for Clicked; GUIManager
 * calls Draw on each GUI pass, and CheckClicked, DoCallback and CheckMouseDown on each update. The
 * click tests keep the tracked finger in fingerIdClicked between updates and skip presses inside
 * GUIManager.clickedAreas. GUIManager.Add assigns the styles, so items must be added before they
 * are drawn.
 */
using UnityEngine;
using System.Collections;

public class MyTexture
{	
	public Texture2D tex;
	public Rect loc;
	public float alpha = 1f;
	
	public MyTexture(Rect r, Texture2D t)
	{
		tex = t;
		loc = r;
	}
	
	/// <summary>
	/// Changes only the alpha of GUI.color, and afterwards sets the alpha to 1 rather than to its
	/// earlier value, so the items that follow draw fully opaque.
	/// </summary>
	public void Update()
	{
		Color temp = GUI.color;
		temp.a = alpha;
		GUI.color = temp;
		GUI.DrawTexture(loc,tex);
		temp.a = 1f;
		GUI.color = temp;
	}	
}

public class MyLabel
{
	public string text;
	public delegate void LabelFunc();
	
	/// <summary>
	/// Holds the draw method chosen by the constructor; Update invokes it without a null check.
	/// </summary>
	public event LabelFunc func;
	public Texture2D bg;
	public GUIStyle style;
	public Rect loc;
	public Color color = Color.white;
	
	public MyLabel(Rect r, string t, Color c)
	{		
		text = t;
		func += new LabelFunc(DrawLabelNormal);
		loc = r;
		color = c;
	}
	
	public MyLabel(Rect r, string t)
	{
		text = t;		
		func += new LabelFunc(DrawLabelNormal);
		loc = r;
	}
	
	public MyLabel(Rect r, string t, Texture2D tex, Color c)
	{		
		text = t;
		bg = tex;
		func += new LabelFunc(DrawLabelWithNewBG);
		loc = r;
		color = c;
	}
	
	public MyLabel(Rect r, string t, Texture2D tex)
	{		
		text = t;
		bg = tex;
		func += new LabelFunc(DrawLabelWithNewBG);
		loc = r;
	}
	
	/// <summary>
	/// style is assigned by GUIManager.Add, so the label must be added before Update runs. The
	/// label colour replaces the style's normal text colour for this draw only, and its alpha
	/// drives GUI.color; e.g. a colour alpha of 0.5 draws the label half transparent.
	/// </summary>
	public void Update()
	{		
		Color temp = GUI.color;
		temp.a = color.a;
		GUI.color = temp;
		Color temp1 = style.normal.textColor;
		style.normal.textColor = color;
		func();
		temp.a = 1f;
		GUI.color = temp;
		style.normal.textColor = temp1;
	}
	
	void DrawLabelWithNewBG()
	{
		// The style's own backgrounds are saved and then restored around the draw, so bg never
		// stays in the shared style.
		Texture2D t = style.normal.background;
		Texture2D t1 = style.hover.background;
		Texture2D t2 = style.active.background;
		
		style.normal.background = bg;
		style.hover.background = bg;
		style.active.background = bg;
		
		GUI.Label(loc, text, style);
		
		style.normal.background = t;
		style.hover.background = t1;
		style.active.background = t2;
	}
	
	void DrawLabelNormal()
	{
		GUI.Label(loc, text, style);
	}
	
	
}

public class MyButton
{
	public Rect loc;
    public delegate void ButtonCallback(MyButton b);
    public delegate void ButtonCheck();
	public delegate bool ClickDelegate();
	
	/// <summary>
	/// Invoked by DoCallback with this button, after GUIManager detects a click.
	/// </summary>
	public event ButtonCallback callback;
	/// <summary>
	/// Holds the draw method picked by the constructor and is run by Draw on each GUI pass.
	/// </summary>
	public event ButtonCheck CheckButton;

	public Texture2D tex;
	public string text;
	public GUIStyle buttonStyle;
	public bool buttonOn;
	public ArrayList userData = new ArrayList ();
	/// <summary>
	/// Click test run by CheckClicked: ClickedNormal fires on release, and ClickedRepeat also fires
	/// while the finger is held.
	/// </summary>
	public ClickDelegate Clicked;
	public Color color = Color.white;
	public bool enabled = true;
	
	/// <summary>
	/// -666 means no finger is being tracked; otherwise it holds the MyInput finger ID that pressed
	/// inside this button.
	/// </summary>
	private int fingerIdClicked = -666;
	
	/// <summary>
	/// In this constructor, useDefault draws with Unity's default skin instead of buttonStyle;
	/// repeatButton selects a RepeatButton draw and ClickedRepeat.
	/// </summary>
	public MyButton(Rect r, string sztext, bool useDefault, bool repeatButton, ButtonCallback func, ArrayList data)
	{
		callback += func;
		
		loc = r;
		tex = null;
		text = sztext;
		
		if (repeatButton)
		{
			if (!useDefault)
			{
				CheckButton += new ButtonCheck(UpdateWithoutTextureRepeat);
			}
			else
			{
				CheckButton += new ButtonCheck(UpdateWithoutTextureRepeatDefaultBG);
			}
			Clicked = ClickedRepeat;
		}
		else
		{
			if (!useDefault)
			{
				CheckButton += new ButtonCheck(UpdateWithoutTexture);
			}
			else
			{
				CheckButton += new ButtonCheck(UpdateWithoutTextureDefaultBG);
			}
			Clicked = ClickedNormal;
		}
		
		// data replaces the empty list created by the field initializer.
		userData = data;
	}
	
	/// <summary>
	/// With a texture, useDefault keeps the style's own backgrounds and draws tex beneath the
	/// label; otherwise tex replaces the style backgrounds for the draw.
	/// </summary>
	public MyButton(Rect r, string sztext, bool useDefault, bool repeatButton, Texture2D t, ButtonCallback func, ArrayList data)
	{
		callback += func;
				
		loc = r;
		tex = t;
		text = sztext;
		
		if (repeatButton)
		{
			if (!useDefault)
			{
				CheckButton += new ButtonCheck(UpdateWithTexture);
			}
			else
			{
				CheckButton += new ButtonCheck(UpdateWithTextureDefaultBG);
			}
			Clicked = ClickedRepeat;
		}
		else
		{
			if (!useDefault)
			{
				CheckButton += new ButtonCheck(UpdateWithTexture);
			}
			else
			{
				CheckButton += new ButtonCheck(UpdateWithTextureDefaultBG);
			}
			Clicked = ClickedNormal;
		}
		
		userData = data;
	}
		
	void UpdateWithTexture()
	{
        if (enabled)
        {
            Texture2D tempNorm;
            Texture2D tempOver;
            Texture2D tempActive;

            tempNorm = buttonStyle.normal.background;
            tempOver = buttonStyle.hover.background;
            tempActive = buttonStyle.active.background;

            // The backgrounds are swapped in and restored afterwards because buttonStyle persists
            // between draws.
            buttonStyle.normal.background = tex;
            buttonStyle.hover.background = tex;
            buttonStyle.active.background = tex;
            if (tex)
            {
                GUI.DrawTexture(loc, tex);
            }
            // Drawn as a label, so this method shows the button but reports no press; clicks come
            // only through Clicked.
            GUI.Label(loc, text, buttonStyle);

            buttonStyle.normal.background = tempNorm;
            buttonStyle.hover.background = tempOver;
            buttonStyle.active.background = tempActive;
        }
	}
	
	void UpdateWithTextureDefaultBG()
	{
        if (enabled)
        {
            GUI.DrawTexture(loc, tex);
            GUI.Label(loc, text, buttonStyle);
        }
	}
	
	void UpdateWithTextureRepeat()
	{
        if (enabled)
        {
            Texture2D tempNorm;
            Texture2D tempOver;
            Texture2D tempActive;

            tempNorm = buttonStyle.normal.background;
            tempOver = buttonStyle.hover.background;
            tempActive = buttonStyle.active.background;

            buttonStyle.normal.background = tex;
            buttonStyle.hover.background = tex;
            buttonStyle.active.background = tex;

            if (GUI.RepeatButton(loc, text, buttonStyle))
            {
                buttonOn = !buttonOn;
            }

            buttonStyle.normal.background = tempNorm;
            buttonStyle.hover.background = tempOver;
            buttonStyle.active.background = tempActive;
        }
	}
	
	void UpdateWithTextureRepeatDefaultBG()
	{
        if (enabled)
        {
            GUI.DrawTexture(loc, tex);
            if (GUI.RepeatButton(loc, text, buttonStyle))
            {
                buttonOn = !buttonOn;
            }
        }
	}
		
	void UpdateWithoutTexture()
	{
        if (enabled)
        {
            // The GUI.Button result only toggles buttonOn here; callbacks fire through
            // CheckClicked.
            if (GUI.Button(loc, text, buttonStyle))
            {
                buttonOn = !buttonOn;
            }
        }
	}
	
	void UpdateWithoutTextureRepeat()
	{
        if (enabled)
        {
            if (GUI.RepeatButton(loc, text, buttonStyle))
            {
                buttonOn = !buttonOn;
            }
        }
	}
	
	void UpdateWithoutTextureDefaultBG()
	{
        if (enabled)
        {
            if (GUI.Button(loc, text))
            {
                buttonOn = !buttonOn;
            }
        }
	}
	
	void UpdateWithoutTextureRepeatDefaultBG()
	{
        if (enabled)
        {
            if (GUI.RepeatButton(loc, text))
            {
                buttonOn = !buttonOn;
            }
        }
	}
	
	public void Draw()
	{
		// The tint applies to whatever the draw method renders, and is then reset to white rather
		// than to the previous colour.
		GUI.color = color;
		CheckButton();	
		GUI.color = Color.white;
	}
	
	public bool CheckClicked()
	{
		bool bClicked = false;
		
		// Each true result from Clicked flips buttonOn once; with ClickedRepeat that happens on
		// every update the finger stays inside.
		if (Clicked())
		{
			buttonOn = !buttonOn;
			bClicked = true;
		}
			
		return bClicked;
	}
		
	public void DoCallback()
	{
		callback(this);
	}
	
	/// <summary>
	/// True while any input is down strictly inside the rectangle, whether or not the press is new,
	/// or while the controller select is down over it; clickedAreas is not consulted.
	/// </summary>
	public bool CheckMouseDown()
	{
		Vector2 loc;
		Rect mine = this.loc;
		
		for (int j = 0; j < MyInput.g_MaxInputs; j++)
		{
			if (MyInput.g_KeyDown[j])
			{
				loc = MyInput.GetInputLocation(j);
				// Mirrors y about the screen height before the test against loc; e.g. y 100 on a
				// 768-pixel screen becomes 668.
				loc.y = Screen.height - loc.y;
				if (loc.x < (mine.x + mine.width) && loc.x > mine.x && loc.y < (mine.y + mine.height) && loc.y > mine.y)
				    return true;
			}
		}
		
        // GUIManager.controllerManager is set in GUIManager.Awake and is dereferenced here without
        // a check.
        if (GUIManager.controllerManager.ButtonDownSelect())
        {
            loc = GUIManager.controllerManager.GetCursorLocation();
            loc.y = Screen.height - loc.y;
            if (loc.x < (mine.x + mine.width) && loc.x > mine.x && loc.y < (mine.y + mine.height) && loc.y > mine.y)
                return true;
        }
		
		return false;
	}
	
	/// <summary>
	/// Reports a completed tap. A new press inside the rectangle and outside clickedAreas captures
	/// that finger's ID; the same finger lifting inside the rectangle, again outside clickedAreas,
	/// returns true.
	/// </summary>
	public bool ClickedNormal()
	{
		Vector2 loc;
		Rect mine = this.loc;
		Rect clicked;
		int j;
		int j2;
		
		
		bool bButtonDown = false;
		
		for (j = 0; j < MyInput.g_MaxInputs; j++)
		{
			if (fingerIdClicked == -666)
			{
				if (MyInput.g_KeyDown[j] && !MyInput.g_KeyDownPrev[j])
				{
					loc = MyInput.GetInputLocation(j);
					loc.y = Screen.height - loc.y;
					
					// The bounds are strict: for loc (10, 10, 100, 50), x 10 misses and x 11 hits.
					if (loc.x < (mine.x + mine.width) && loc.x > mine.x && loc.y < (mine.y + mine.height) && loc.y > mine.y)
					{
						// A press over a button already clicked in this pass is ignored, so
						// overlapping buttons do not both react.
						bool okay = true;
						for (j2 = 0; j2 < GUIManager.clickedAreas.Count; j2++)
						{
							clicked = GUIManager.clickedAreas[j2];
							if (loc.x < (clicked.x + clicked.width) && loc.x > clicked.x && loc.y < (clicked.y + clicked.height) && loc.y > clicked.y)
							{
								okay = false;
							}
						}
						
						if (okay)
						{
							fingerIdClicked = MyInput.n_fingerIDs[j];
						}
					}
				}
			}
			else
			{
				// Tracking ends on this release whether or not it lands inside, so dragging off
				// and releasing elsewhere cancels the tap.
				if (MyInput.g_KeyDownPrev[j] && !MyInput.g_KeyDown[j] && fingerIdClicked == MyInput.n_fingerIDs[j])
				{
					fingerIdClicked = -666;
					
					loc = MyInput.GetInputLocation(j);
					loc.y = Screen.height - loc.y;
					if (loc.x < (mine.x + mine.width) && loc.x > mine.x && loc.y < (mine.y + mine.height) && loc.y > mine.y)
					{
						bool okay = true;
						for (j2 = 0; j2 < GUIManager.clickedAreas.Count; j2++)
						{
							clicked = GUIManager.clickedAreas[j2];
							if (loc.x < (clicked.x + clicked.width) && loc.x > clicked.x && loc.y < (clicked.y + clicked.height) && loc.y > clicked.y)
							{
								okay = false;
							}
						}
						
						if (okay)
						{
							return true;
						}
					}
				}
			}
			// Drops the capture if the tracked finger's slot is up, covering lifts that were not
			// seen as a release edge.
			if (fingerIdClicked == MyInput.n_fingerIDs[j])
			{
				if (!MyInput.g_KeyDown[j])
				fingerIdClicked = -666;
			}
			
			if (MyInput.g_KeyDown[j])
				bButtonDown = true;
		}
		// With no input down at all, any capture is dropped, so a tap cannot complete on a later
		// update.
		if (!bButtonDown)
			fingerIdClicked = -666;
		
        // Returns true with no press-then-release tracking whenever ButtonDownSelect is true and
        // the cursor is inside the button and outside clickedAreas.
        if (GUIManager.controllerManager.ButtonDownSelect())
        {
            loc = GUIManager.controllerManager.GetCursorLocation();
            loc.y = Screen.height - loc.y;
            if (loc.x < (mine.x + mine.width) && loc.x > mine.x && loc.y < (mine.y + mine.height) && loc.y > mine.y)
            {
                bool okay = true;
                for (j2 = 0; j2 < GUIManager.clickedAreas.Count; j2++)
                {
                    clicked = GUIManager.clickedAreas[j2];
                    if (loc.x < (clicked.x + clicked.width) && loc.x > clicked.x && loc.y < (clicked.y + clicked.height) && loc.y > clicked.y)
                    {
                        okay = false;
                    }
                }

                if (okay)
                {
                    return true;
                }
            }
        }
        
		return false;

		
	}
	
	
	/// <summary>
	/// Works like ClickedNormal, but after the capture it also returns true on each update the
	/// captured finger is held inside, and again on release inside; it makes no controller check.
	/// Example: a press, two held updates and a release inside give false, true, true, true.
	/// </summary>
	public bool ClickedRepeat()
	{
		Vector2 loc;
		Rect mine = this.loc;
		Rect clicked;
		int j;
		int j2;
		
		bool bButtonDown = false;
		for (j = 0; j < MyInput.g_MaxInputs; j++)
		{
			if (fingerIdClicked == -666)
			{
				if (MyInput.g_KeyDown[j] && !MyInput.g_KeyDownPrev[j])
				{
					loc = MyInput.GetInputLocation(j);
					loc.y = Screen.height - loc.y;
					if (loc.x < (mine.x + mine.width) && loc.x > mine.x && loc.y < (mine.y + mine.height) && loc.y > mine.y)
					{
						bool okay = true;
						for (j2 = 0; j2 < GUIManager.clickedAreas.Count; j2++)
						{
							clicked = GUIManager.clickedAreas[j2];
							if (loc.x < (clicked.x + clicked.width) && loc.x > clicked.x && loc.y < (clicked.y + clicked.height) && loc.y > clicked.y)
							{
								okay = false;
							}
						}
						
						if (okay)
						{
							fingerIdClicked = MyInput.n_fingerIDs[j];
						}
					}
				}
			}
			else if (MyInput.g_KeyDown[j])
			{
				if (fingerIdClicked == MyInput.n_fingerIDs[j])
				{
					loc = MyInput.GetInputLocation(j);
					loc.y = Screen.height - loc.y;
					if (loc.x < (mine.x + mine.width) && loc.x > mine.x && loc.y < (mine.y + mine.height) && loc.y > mine.y)
					{
						bool okay = true;
						for (j2 = 0; j2 < GUIManager.clickedAreas.Count; j2++)
						{
							clicked = GUIManager.clickedAreas[j2];
							if (loc.x < (clicked.x + clicked.width) && loc.x > clicked.x && loc.y < (clicked.y + clicked.height) && loc.y > clicked.y)
							{
								okay = false;
							}
						}
						
						if (okay)
						{
                            return true;
						}
					}
				}
			}
			else
			{
				if (MyInput.g_KeyDownPrev[j] && !MyInput.g_KeyDown[j] && fingerIdClicked == MyInput.n_fingerIDs[j])
				{
					fingerIdClicked = -666;
					
					loc = MyInput.GetInputLocation(j);
					loc.y = Screen.height - loc.y;
					if (loc.x < (mine.x + mine.width) && loc.x > mine.x && loc.y < (mine.y + mine.height) && loc.y > mine.y)
					{
						bool okay = true;
						for (j2 = 0; j2 < GUIManager.clickedAreas.Count; j2++)
						{
							clicked = GUIManager.clickedAreas[j2];
							if (loc.x < (clicked.x + clicked.width) && loc.x > clicked.x && loc.y < (clicked.y + clicked.height) && loc.y > clicked.y)
							{
								okay = false;
							}
						}
						
						if (okay)
						{
							return true;
						}
					}
				}
			}
			
			if (fingerIdClicked == MyInput.n_fingerIDs[j])
			{
				if (!MyInput.g_KeyDown[j])
				fingerIdClicked = -666;
			}
			
			if (MyInput.g_KeyDown[j])
				bButtonDown = true;
		}
		if (!bButtonDown)
			fingerIdClicked = -666;
        
		return false;
	}
}

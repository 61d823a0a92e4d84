/*
 * Keeps static lists of custom buttons, labels and textures, draws them in OnGUI and checks them
 * for clicks in doUpdate, which Start subscribes to GlobalManager.doGUIUpdate. Other code adds and
 * removes items through the static Add and Remove overloads, or queues removals in the ToRemove
 * lists, which doUpdate drains before it tests any clicks. Click checks run on the front buttons
 * first, each list from its end, and every hit adds its rectangle to clickedAreas so that buttons
 * behind it ignore the same press. OnGUI clears clickedAreas after drawing. Awake copies the
 * inspector styles and the controller into static fields that MyButton and the Add methods read.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GUIManager : MonoBehaviour 
{
	public delegate void LateGUI();
	/// <summary>
	/// Invoked at the end of every enabled OnGUI pass, after all items are drawn, so subscribers
	/// paint on top of them.
	/// </summary>
	public static event LateGUI lateGUICalls;
	public static event LateGUI lateGUICalls2;
	
	public GUIStyle buttonStyle;
	public GUIStyle labelStyle;
	public Font largerFont;
	/// <summary>
	/// Given as percentages of the screen; Awake converts it to pixels in g_ButtonSize.
	/// </summary>
	public Vector2 defaultButtonSize;
	
	public static GUIStyle gButtonStyle;
	public static GUIStyle gLabelStyle;
	public static Vector2 g_ButtonSize;
	
	public ControllerMenuManager s_controllerManager;
	public static ControllerMenuManager controllerManager;
	
	public bool bPlaySound = true;
		
	// Lists for the custom buttons and labels. This is where new ones will be added and removed from.
	public static List<MyButton> Buttons = new List<MyButton>();
	public static List<MyButton> ButtonsFront = new List<MyButton>();
	public static List<MyLabel> labels = new List<MyLabel>();
	public static List<MyLabel> labelsFront = new List<MyLabel>();
	public static List<MyTexture> textures = new List<MyTexture>();
	
	public static Texture2D background = null;
		
	/// <summary>
	/// Set in doUpdate when a button was clicked or is held under an input; the previous update's
	/// value moves to g_bClickedButtonPrev.
	/// </summary>
	public static bool g_bClickedButton = false;
	public static bool g_bClickedButtonPrev = false;
	
	public static bool bEnabled = true;
	
	public static bool buttonDownPrev = false;
	public static bool buttonDown = false;
	
	/// <summary>
	/// Rectangles of buttons clicked in the current doUpdate pass; ClickedNormal and ClickedRepeat
	/// reject a press inside any of them, so one press fires only the first button checked beneath
	/// it.
	/// </summary>
	public static List<Rect> clickedAreas = new List<Rect>();
	
	void Awake()
	{
		// The styles, lists and controller are held statically, and this object survives scene
		// loads so doUpdate and OnGUI keep running.
		DontDestroyOnLoad(this);
        // The static style is the same object as the inspector style, so the font change below
        // alters both; Add gives each item its own copy.
        gButtonStyle = this.buttonStyle;
        gLabelStyle = this.labelStyle;

        if (Screen.width > 900)
        {
            gButtonStyle.font = largerFont;
            gLabelStyle.font = largerFont;
        }
        background = null;
        // Example: defaultButtonSize (20, 10) on a 1024x768 screen gives 204.8 by 76.8 pixels.
        g_ButtonSize.x = defaultButtonSize.x / 100f * Screen.width;
        g_ButtonSize.y = defaultButtonSize.y / 100f * Screen.height;
        buttonDownPrev = false;
        buttonDown = false;
        controllerManager = s_controllerManager;
	}
	
    void Start()
    {
        GlobalManager.doGUIUpdate += doUpdate;
    }
    void OnDestroy()
    {
        GlobalManager.doGUIUpdate -= doUpdate;
    }
	
	public static void RegisterForLateOnGUI(LateGUI f)
	{
		lateGUICalls += f;
	}
	
	public static void UnRegisterForLateOnGUI(LateGUI f)
	{
		lateGUICalls -= f;
	}
	
	public static void HideItems()
	{
		bEnabled = false;
	}
	
	public static void ShowItems()
	{
		bEnabled = true;
	}
		
	/// <summary>
	/// Draws from back to front: the background, back buttons, back labels, textures, front buttons
	/// and front labels, then the late callbacks.
	/// </summary>
	void OnGUI()
	{
        if (!bEnabled)
            return;

		// Unity can call OnGUI more than once per frame, so only the first call after doUpdate
		// sees buttonDown true and copies it into buttonDownPrev.
		buttonDownPrev = buttonDown;
		buttonDown = false;
				
		if (background)
		{
			GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), background);
		}
		
		int i = 0;
				
		for (i = 0; i < Buttons.Count; i++)
		{
			Buttons[i].Draw();
		}
		
		for (i = 0; i < labels.Count; i++)
		{
			labels[i].Update();
		}
		
		for (i = 0; i < textures.Count; i++)
		{
			textures[i].Update();
		}
		
		
		for (i = 0; i < ButtonsFront.Count; i++)
		{
			ButtonsFront[i].Draw();
		}
		
		for (i = 0; i < labelsFront.Count; i++)
		{
			labelsFront[i].Update();
		}
				
		if (lateGUICalls != null)
		{
			lateGUICalls();
		}
		
		if (lateGUICalls2 != null)
		{
			lateGUICalls2();
		}
		
		// Clearing here ends the blocking from this round of clicks, so the next doUpdate starts
		// with no covered areas.
		clickedAreas.Clear();
		
	}
	
	void doUpdate()
	{
		if (!bEnabled)
			return;
		
		// Queued removals are applied before any click check, so a button that was queued during
		// the last update is not tested again.
		EmptyDeadList();
		
		g_bClickedButtonPrev = g_bClickedButton;
		g_bClickedButton = false;
		
		MyButton but;
		int i;
		// Walks from the end and rechecks the index because a callback may remove buttons and
		// shrink the list; e.g. with 3 buttons, if index 2's callback removes two of them, index 1
		// fails the range check and only index 0 is tested.
		for (i = ButtonsFront.Count - 1; i >= 0; i--)
		{
			if (i > -1 && i < ButtonsFront.Count)
			{
				but = ButtonsFront[i];
				if (but.CheckClicked())
				{
					g_bClickedButton = true;
					
					clickedAreas.Add(but.loc);
					
					but.DoCallback();
					
					buttonDown = true;
					
					if (bPlaySound)
					audio.Play();
				}
			}
		}
		
		for (i = Buttons.Count - 1; i >= 0; i--)
		{
			if (i > -1 && i < Buttons.Count)
			{
				but = Buttons[i];
				if (but.CheckClicked())
				{
					g_bClickedButton = true;
					
					clickedAreas.Add(but.loc);
									
					but.DoCallback();
					
					buttonDown = true;
					
					if (bPlaySound)
					audio.Play();
				}
			}
		}
		

		// These passes set g_bClickedButton while any input or controller select is held over a
		// button, even without a completed click; they fire no callbacks.
		for (i = ButtonsFront.Count - 1; i >= 0; i--)
		{
			but = ButtonsFront[i];
			
			if (but.CheckMouseDown())
			{
				g_bClickedButton = true;	
			}
		}
		
		for (i = Buttons.Count - 1; i >= 0; i--)
		{
			but = Buttons[i];
			
			if (but.CheckMouseDown())
			{
				g_bClickedButton = true;
			}
		}
	}
	
	/// <summary>
	/// Items live in static lists, so they are emptied on each scene load while this object carries
	/// on.
	/// </summary>
	void OnLevelWasLoaded()
	{
		Buttons.Clear();
		labels.Clear();
		labelsFront.Clear();
		background = null;
		textures.Clear();
		ButtonsFront.Clear();
	}
	
	private static bool AddedButton(MyButton b)
	{
		return false;
		
	}
	
	private static bool AddedLabel(MyLabel l)
	{
		return false;
		
	}
	
	private static bool AddedTexture(MyTexture t)
	{
		return false;
	}
	

	//Default button making
	public static void Add(MyButton but)
	{
		Add(but, 0);
		
	}
	//Default button making
	public static void Add(MyButton but, Color c)
	{
		// The colour is set after Add because Add replaces buttonStyle with a fresh copy of the
		// shared style, which would discard an earlier change.
		Add(but, 0);
		but.buttonStyle.normal.textColor = c;
		but.buttonStyle.hover.textColor = c;
		but.buttonStyle.active.textColor = c;
		
	}
	//Default button making
	public static void Add(MyButton but, int layer, Color c)
	{
		Add (but, layer);
		but.buttonStyle.normal.textColor = c;
		but.buttonStyle.hover.textColor = c;
		but.buttonStyle.active.textColor = c;
		
	}
	//Default button making
	public static void Add(MyButton but, int layer, Color c, Font f)
	{
		Add (but, layer, c);
		but.buttonStyle.font = f;
		
	}
	//Can make foreground or background buttons
    public static void Add(MyButton but, int layer)
	{
		if (!AddedButton(but))
		{
			if (layer == 0)
			{
				but.buttonStyle = new GUIStyle(GUIManager.gButtonStyle);
				Buttons.Add(but);
			}
			else
			{
				but.buttonStyle = new GUIStyle(GUIManager.gButtonStyle);
				ButtonsFront.Add(but);
			}
		}
	}
	
	//Adds labels to the background list, or foreground list.
	public static void Add(MyLabel l, int layer)
	{
		if (!AddedLabel(l))
		{
			if (layer == 0)
			{
				l.style = new GUIStyle(GUIManager.gLabelStyle);
				labels.Add(l);
			}
			else
			{
				l.style = new GUIStyle(GUIManager.gLabelStyle);
				labelsFront.Add(l);
			}
		}
	}
	
	//Adds labels to background list or foreground list with custom alignment.
	public static void Add(MyLabel l, int layer, TextAnchor alignStyle)
	{
		// Add runs first because it assigns a new style copy that would overwrite the alignment.
		Add(l, layer);
		l.style.alignment = alignStyle;
	}
	//adds labels to either lists with custom background textures
	public static void Add(MyLabel l, int layer,Texture2D t)
	{
		Add(l, layer);
		l.style.normal.background = t;
	}
	//adds labels to either list with custom textures and alignments.
	public static void Add(MyLabel l, int layer, TextAnchor alignStyle,Texture2D t)
	{
		Add(l, layer);
		l.style.normal.background = t;
		l.style.alignment = alignStyle;
	}
	//Adds labels to either list using custom background and alignment and fonts
	public static void Add(MyLabel l, int layer, TextAnchor alignStyle,Texture2D t, Font f)
	{
		Add(l, layer);
		l.style.normal.background = t;
		l.style.alignment = alignStyle;
		l.style.font = f;
	}
	//Adds labels to lists with special font styles and alignments
	public static void Add(MyLabel l, int layer, TextAnchor alignStyle, Font f)
	{
		Add(l, layer);
		l.style.alignment = alignStyle;
		l.style.font = f;
	}
	
	//Adds textures to our list of images we want to draw.
	public static void Add(MyTexture  t)
	{
		if(!AddedTexture(t))
		{
			textures.Add(t);
		}
	}
	
	public static void Remove (MyButton but)
	{
		Remove(but, true);
	}
	
	public static void Remove(MyTexture t)
	{
		Remove(t,true);
	}
	
	public static void Remove(MyLabel l)
	{
		Remove(l, true);
	}
	
	/// <summary>
	/// Removes the first match from each of the two lists, so a button added to both is taken out
	/// of both.
	/// </summary>
	public static void Remove (MyButton but, bool priv)
	{
		int i;
		
		for (i = 0; i < Buttons.Count; i++)
		{
			if (Buttons[i] == but)
			{
				Buttons.RemoveAt(i);
				break;
			}
		}
		
		for (i = 0; i < ButtonsFront.Count; i++)
		{
			if (ButtonsFront[i] == but)
			{
				ButtonsFront.RemoveAt(i);
				break;
			}
		}
	}
	
	public static void Remove (MyTexture t, bool priv)
	{
		for (int i = 0; i < textures.Count; i++)
		{
			if (textures[i] == t)
			{
				textures.RemoveAt(i);
				break;
			}
		}
	}
	
	/// <summary>
	/// Returns at the first match, so a label present in both lists is removed from the back list
	/// only.
	/// </summary>
	public static void Remove (MyLabel l, bool priv)
	{
		int i = 0;
		for (i = 0; i < labels.Count; i++)
		{
			if (labels[i] == l)
			{
				labels.RemoveAt(i);
				return;
			}
		}
		for (i = 0; i < labelsFront.Count; i++)
		{
			if (labelsFront[i] == l)
			{
				labelsFront.RemoveAt(i);
				return;
			}
		}
	}
		
	/// <summary>
	/// Drains each queue from its front; Remove with an item that is in no list changes nothing.
	/// </summary>
	private void EmptyDeadList()
	{
		while ( buttonsToRemove.Count != 0)
		{
			Remove(buttonsToRemove[0],true);
			buttonsToRemove.RemoveAt(0);
		}
		
		while ( labelsToRemove.Count != 0)
		{
			Remove (labelsToRemove[0],true);
			labelsToRemove.RemoveAt(0);
		}
		while( texturesToRemove.Count != 0)
		{
			Remove (texturesToRemove[0],true);
			texturesToRemove.RemoveAt(0);
		}
	}
	
	/// <summary>
	/// Removal queues filled by other code and emptied at the start of the next doUpdate; they are
	/// not drained while bEnabled is false.
	/// </summary>
	public static List<MyButton> buttonsToRemove = new List<MyButton>();
	public static List<MyTexture> texturesToRemove = new List<MyTexture>();
	public static List<MyLabel> labelsToRemove = new List<MyLabel>();
	
	/// <summary>
	/// Returns true if any input pressed this update lies strictly inside the button's rectangle;
	/// unlike MyButton's checks, it tests the input location without mirroring y.
	/// </summary>
	bool ClickedButton(MyButton b)
	{
		Vector2 loc;
		Rect mine = b.loc;
		int j;
		for (j = 0; j < MyInput.g_MaxInputs; j++)
		{
			if (MyInput.g_KeyDown[j] && !MyInput.g_KeyDownPrev[j])
			{
				loc = MyInput.GetInputLocation(j);
				if (loc.x < (mine.x + mine.width) && loc.x > mine.x && loc.y < (mine.y + mine.height) && loc.y > mine.y)
				    return true;
			}
		}
		
				
		return false;
	}
}

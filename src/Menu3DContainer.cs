/*
 * Toggles a menu button's children on click. doUpdate runs on GlobalManager's GUI update event;
 * while the store is hidden, a fresh press of input 0 over this object's GUI texture shows or
 * hides the children it tracks. Save and load containers are paired, so opening one closes the
 * other.
 */
using UnityEngine;
using System.Collections.Generic;

public class Menu3DContainer : MonoBehaviour
{
	List<GameObject> activeChildren = new List<GameObject>();

	public bool			bEnabled;
	public bool			isSave, isLoad;

	public GameObject	saveObj, loadObj;
	
	void Awake()
	{
		GlobalManager.doGUIUpdate += doUpdate;
		GlobalManager.RegisterToSavedState(gameObject);
	}

	void OnDestroy()
	{
		GlobalManager.doGUIUpdate -= doUpdate;
		GlobalManager.UnRegisterToSavedState(gameObject);
	}

	void ToggleSelf()
	{
		gameObject.active = !gameObject.active;
	}

	void doUpdate()
	{
		// A press counts only on the frame it goes down. MenuItemClicked sets the flag that
		// MenuRoot's doLateUpdate checks before closing the menu.
		if (gameObject.active && InGameStore.bHidden == true)
		if (MyInput.g_KeyDown[0] && MyInput.g_KeyDownPrev[0] == false && guiTexture.HitTest(MyInput.GetInputLocation(0)))
		{
			GlobalManager.ClickedGUIElement();
			SoundManager.PlaySound(eAudioSounds.CLICK);
			MenuRoot.MenuItemClicked();

			bEnabled = !bEnabled;
			if (!bEnabled)
				DeactivateChildren();
			else
				ActivateChildren();
			
			GlobalManager.RemoveGUIItems();
		}
		
	}

	void DeactivateActiveChildren()
	{
		for (int i = 0; i < activeChildren.Count; ++i)
		{
			activeChildren[i].SetActiveRecursively(false);
		}

		// The list holds only the children this container switched on, so clearing it keeps a
		// later deactivate from touching any others.
		activeChildren.Clear();
	}

	public void DeactivateChildren()
	{
		DeactivateActiveChildren();

		if (isSave || isLoad)
			bEnabled = false;
	}

	void ActivateChildren()
	{
		DeactivateActiveChildren();

		foreach(Transform child in transform)
		{
			activeChildren.Add(child.gameObject);
			child.gameObject.active = true;
		}

		if (isSave)
		{
			loadObj.GetComponent<Menu3DContainer>().DeactivateChildren();
		}
		else if (isLoad)
		{
			saveObj.GetComponent<Menu3DContainer>().DeactivateChildren();
		}
	}
}

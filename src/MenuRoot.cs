/*
 * Closes the whole menu on any fresh press that no menu item claimed. Static fields hold the last
 * enabled root and its container, so CloseMenu can be called from anywhere. OnEnable hides all
 * children and subscribes doLateUpdate to the late input event.
 */
using UnityEngine;

public class MenuRoot : MonoBehaviour
{
	private static Menu3DContainer container;

	private static bool bMenuItemClicked = false;
	static GameObject thisGameObject = null;
	void OnEnable()
	{
		thisGameObject = gameObject;

		foreach(Transform child in transform)
		{
			child.gameObject.SetActiveRecursively(false);	
		}

		gameObject.active = true;

		container = gameObject.GetComponent<Menu3DContainer>();

		MyInputBehavior.doLateInput += doLateUpdate;

	}

	void OnDisable()
	{
		MyInputBehavior.doLateInput -= doLateUpdate;
	}

	void doLateUpdate()
	{

		for (int i = 0; i < MyInput.g_MaxInputs; ++i)
		{

			if (MyInput.g_KeyDown[i] && MyInput.g_KeyDownPrev[i] == false && bMenuItemClicked == false)					
			{
				foreach(Transform child in thisGameObject.transform)
				{
					child.gameObject.SetActiveRecursively(false);	
				}
				
				gameObject.GetComponent<Menu3DContainer>().bEnabled = false;
			}
		}
		// The claim lasts one pass and is cleared after every input has been checked, so each
		// press must be claimed again.
		bMenuItemClicked = false;
	}


	public static void CloseMenu()
	{
		foreach(Transform child in thisGameObject.transform)
		{
			child.gameObject.SetActiveRecursively(false);	
		}

		// This needs a MenuRoot to have been enabled, because both statics are set only in
		// OnEnable.
		container.bEnabled = false;
		GlobalManager.RemoveGUIItems();	
		InGameStore.Hide();
	}

	public static void MenuItemClicked()
	{
		bMenuItemClicked = true;
	}
}

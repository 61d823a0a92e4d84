/*
 * A GUI button that starts hidden, appears when a game ends, and on a fresh press over its texture
 * while the store is hidden toggles a flag, plays a click and clears GUI items.
 */
using UnityEngine;

public class MoreApps : MonoBehaviour
{
	bool bEnabled = false;
	bool bDisableSelf = false;
	
	void Start()
	{
		GlobalManager.doGUIUpdate += doUpdate;
		GlobalManager.RegisterToSavedState(this.gameObject);
		GlobalManager.gameEnded += GameOver;
		// Starts hidden once its handlers are in; the end of a game shows it.
		this.gameObject.SetActive(false);
	}
	
	void OnDestroy()
	{
		// Removing the handlers keeps the static events from calling a destroyed object.
		GlobalManager.doGUIUpdate -= doUpdate;
		GlobalManager.UnRegisterToSavedState(this.gameObject);
		GlobalManager.gameEnded -= GameOver;
	}
	
	void OnEnable()
	{
	}
	
	void doUpdate()
	{
		if (bDisableSelf)
		{
			bDisableSelf = false;
			this.gameObject.active=false;
		}
		
		if (this.gameObject.active && InGameStore.bHidden && this.guiTexture!=null)
		{
			// Fires only on the frame input 0 goes down, not while held.
			if (MyInput.g_KeyDown[0] && !MyInput.g_KeyDownPrev[0])
			{
				if (this.guiTexture.HitTest(MyInput.GetInputLocation(0)))
				{
					OnClick();
				}
			}
		}
	}
	
	void OnClick()
	{
		bEnabled = !bEnabled;
		GlobalManager.ClickedGUIElement();
		SoundManager.PlaySound(eAudioSounds.CLICK);
		GlobalManager.RemoveGUIItems();
	}
	
	void GameOver()
	{
		this.gameObject.SetActive(true);
	}
}

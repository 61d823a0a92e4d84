/*
 * Shows a tappable GUI button between games when an incentive video ad is available, plays the
 * video on tap and credits gold when it finishes. Start and OnDestroy hook and unhook the global
 * GUI-update, game-end and Android alert events. Each GUI update checks for taps and then decides
 * whether the button is visible. bClicked blocks repeat taps until the video finishes or an alert
 * is answered.
 */
using UnityEngine;

public class FreeGold : MonoBehaviour
{
	void Start()
	{
		GlobalManager.doGUIUpdate += doUpdate;
		GlobalManager.gameEnded += GameOver;
		EtceteraAndroidManager.alertButtonClickedEvent += AlertClicked;

		// Starts hidden until doUpdate finds the game stopped and a video available.
		gameObject.SetActive(false);
	}
	
	void OnDestroy()
	{
		GlobalManager.doGUIUpdate -= doUpdate;
		GlobalManager.gameEnded -= GameOver;
		EtceteraAndroidManager.alertButtonClickedEvent -= AlertClicked;
	}

	void OnVideoFinished(string key)
	{
		int nGold = 200;
		// The video is over, so the button takes a tap again.
		bClicked = false;

		// A key that doesn't parse, such as "abc", falls back to 200 gold, while "50" gives 50.
		if(!int.TryParse(key, out nGold))
		{
			nGold = 200;
		}

		GlobalManager.GainedMoney(nGold);
		print("gave gold: " + nGold);

		EtceteraAndroid.showToast("You gained " + nGold + " Gold for viewing this video.", false);
	}

	private bool bDisableSelf;
	void doUpdate()
	{
		if(bDisableSelf)
		{
			bDisableSelf = false;

			gameObject.SetActive(false);
		}

		if(gameObject.activeInHierarchy && InGameStore.bHidden && guiTexture != null)
		{
			for (int i=0; i<MyInput.g_MaxInputs; ++i)
			{
				// Only a fresh press counts, meaning down this frame but not the last, so holding
				// a finger down doesn't tap again.
				if ((MyInput.g_KeyDown[i] == true) && (MyInput.g_KeyDownPrev[i] == false))
				{
					if(guiTexture.HitTest(MyInput.GetInputLocation(i)))
					{
						OnClick();
					}
				}
			}   
		}

		// Visibility is recomputed on every update, so GameOver's activation lasts only until the
		// next one.
		if(!GameState.IsPlaying())
		{
			if(AdsManager.VideoIncentiveAvailable() == true)
			{
				if(!gameObject.activeSelf)
				{
					EtceteraAndroid.showToast("Video available!", false);
				}
				gameObject.SetActive(true);
				bEnabled = true;
			}
			else
			{
				gameObject.SetActive(false);
				bEnabled = false;
			}
		}
		else
		{
			gameObject.SetActive(false);
			bEnabled = false;
		}
	}

	private bool bEnabled = false;

	void GameOver()
	{
		gameObject.SetActive(true);
	}
	
	private bool bClicked = false;
	void OnClick()
	{
		if(bClicked)
		{
			return;
		}
		bClicked = true;

		GlobalManager.ClickedGUIElement();

		SoundManager.PlaySound(eAudioSounds.MenuButton);

		MenuRoot.MenuItemClicked();
		AdsManager.ShowVideoAdIncentive(OnVideoFinished);
	}

	void AlertClicked(string value)
	{
		bClicked = false;
		print("alert clicked: " + value);
		
		// Only "Yes" replays the video, but any answer makes the button tappable again.
		if(value == "Yes")
		{
			AdsManager.ShowVideoAdIncentive(OnVideoFinished);
			print("clicked yes");
		}
	}
}

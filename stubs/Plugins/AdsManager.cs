// Stand-in for the game's ads plugin (ad networks not available here): always has a rewarded video, which finishes at once.
using System;
using UnityEngine;

public class AdsManager : MonoBehaviour
{
	public static string videoReward = "200";

	public static bool VideoIncentiveAvailable()
	{
		return true;
	}

	public static void ShowVideoAdIncentive(Action<string> onFinished)
	{
		Debug.Log("Ads: rewarded video shown");
		if (onFinished != null) onFinished(videoReward);
	}

	void ShowFullscreen()
	{
		Debug.Log("Ads: fullscreen ad shown");
	}
}

/*
 * Every five seconds, fills a sprite to show GlobalManager.rankingXP's progress between the rank
 * thresholds that surround it.
 */
using UnityEngine;

public class GUI_UpdateProgressBarFromPlayerPref : MonoBehaviour {

	public UISprite sprite;
	// Use this for initialization
	void Awake () {
		InvokeRepeating("UpdateSelf", 0.0f, 5.0f);
	}

	void UpdateSelf()
	{
		int final = GlobalManager.rankXP[GlobalManager.rankXP.Length-1];
		int start = 0;

		for(int i = 0; i < GlobalManager.rankXP.Length; i++)
		{
			// This finds the first threshold above the current XP, with start holding the one
			// before it. With thresholds 0, 100, 300 and 150 XP, the fill is 50/200 = 0.25. Past
			// every threshold, start equals final and the fill is 1.
			if(GlobalManager.rankingXP < GlobalManager.rankXP[i])
			{
				final = GlobalManager.rankXP[i];
				break;
			}
			start = GlobalManager.rankXP[i];
		}

		int totalDistance = final - start;
		int distance = GlobalManager.rankingXP - start;
		if(totalDistance == 0)
		{
			sprite.fillAmount = 1.0f;
			return;
		}
		sprite.fillAmount = (float)distance / totalDistance;
	}
}

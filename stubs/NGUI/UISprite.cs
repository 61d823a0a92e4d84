// Stand-in for NGUI's UISprite (NGUI not available here): holds the sprite name and fill amount.
using UnityEngine;

public class UISprite : MonoBehaviour
{
	float mFill = 1f;

	public float fillAmount
	{
		get { return mFill; }
		set { mFill = Mathf.Clamp01(value); }
	}
}

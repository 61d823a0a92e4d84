// Stand-in for NGUI's UIPlayTween (NGUI not available here): playing activates the tween target; a click plays while enabled.
using UnityEngine;

public class UIPlayTween : MonoBehaviour
{
	public GameObject tweenTarget;

	public void Play(bool forward)
	{
		NGUITools.SetActive(tweenTarget != null ? tweenTarget : gameObject, true);
	}

	void OnClick()
	{
		if (enabled) Play(true);
	}
}

// Stand-in for NGUI's NGUITools (NGUI not available here): activation helper.
using UnityEngine;

public static class NGUITools
{
	public static void SetActive(GameObject go, bool state)
	{
		if (go == null) return;
		if (state)
		{
			Transform t = go.transform;
			for (int i = 0; i < t.childCount; ++i) SetActive(t.GetChild(i).gameObject, true);
		}
		go.SetActive(state);
	}
}

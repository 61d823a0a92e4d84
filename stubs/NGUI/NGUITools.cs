// Stand-in for NGUI's NGUITools (NGUI not available here): activation helper.
using UnityEngine;

public static class NGUITools
{
	// As NGUI does: the object itself, and its children only when none of them is active.
	public static void SetActive(GameObject go, bool state)
	{
		if (go == null) return;
		go.SetActive(state);
		if (!state) return;
		Transform t = go.transform;
		for (int i = 0; i < t.childCount; ++i) if (t.GetChild(i).gameObject.activeSelf) return;
		for (int i = 0; i < t.childCount; ++i) SetActive(t.GetChild(i).gameObject, true);
	}
}

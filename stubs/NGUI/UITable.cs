// Stand-in for NGUI's UITable (NGUI not available here): Reposition stacks the active children in rows, sorted by name.
using System.Collections.Generic;
using UnityEngine;

public class UITable : MonoBehaviour
{
	public int columns = 1;
	public Vector2 cellSize = new Vector2(300f, 40f);

	public void Reposition()
	{
		List<Transform> list = new List<Transform>();
		for (int i = 0; i < transform.childCount; ++i)
		{
			Transform t = transform.GetChild(i);
			if (t.gameObject.activeSelf) list.Add(t);
		}
		list.Sort(CompareNames);
		int cols = Mathf.Max(1, columns);
		for (int i = 0; i < list.Count; ++i)
		{
			list[i].localPosition = new Vector3((i % cols) * cellSize.x, -(i / cols) * cellSize.y, 0f);
		}
	}

	static int CompareNames(Transform a, Transform b)
	{
		int x, y;
		if (int.TryParse(a.name, out x) && int.TryParse(b.name, out y)) return x.CompareTo(y);
		return string.CompareOrdinal(a.name, b.name);
	}
}

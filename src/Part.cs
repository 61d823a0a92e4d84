using UnityEngine;

/// <summary>
/// One row of a PartsScroll: the part's object, its CustomPart and Stats, and its icon.
/// </summary>
public class Part
{
	public GameObject pref;
	public CustomPart script;
	public Stats stat;
	public Texture2D icon;
}

using UnityEngine;

/// <summary>
/// Mirrors this object's active state onto its direct children.
/// </summary>
public class MenuActivateChildren : MonoBehaviour
{
	// Use this for initialization
	void Start()
	{
	
	}
	
	// Update is called once per frame
	void Update()
	{
	
	}

	void OnEnable()
	{
		foreach(Transform child in transform)
		{
			child.gameObject.active = true;
		}
	}

	void OnDisable()
	{
		foreach(Transform child in transform)
		{
			child.gameObject.active = false;
		}
	}
}

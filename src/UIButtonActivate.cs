using UnityEngine;

/// <summary>
/// When this button is clicked, the specified game object will be activated.
/// </summary>

[AddComponentMenu("NGUI/Interaction/Button Activate")]
public class UIButtonActivate : MonoBehaviour
{
	public GameObject target;
	public bool state = true;

	/// <summary>
	/// With state false, the target is deactivated instead; a null target is ignored.
	/// </summary>
	void OnClick () { if (target != null) NGUITools.SetActive(target, state); }
}

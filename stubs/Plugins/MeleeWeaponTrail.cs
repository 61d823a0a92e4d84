// Stand-in for the MeleeWeaponTrail asset (asset-store library not available here): holds the trail's ends and emit flag.
using UnityEngine;

public class MeleeWeaponTrail : MonoBehaviour
{
	public Transform _base;
	public Transform _tip;
	public bool Emit;
}

using UnityEngine;

/// <summary>
/// price is in the game's own currency; packNumber groups parts into packs.
/// </summary>
public class CustomPart : MonoBehaviour
{
	public int price = 1000;
	public int packNumber;

	// Use this for initialization
	void Start () {
	
	}

}

using UnityEngine;

public class WeaponsCheck : MonoBehaviour {
	public SpawnScrollbar twoHandScript;
	public GameObject oneHandLeft;
	public GameObject oneHandRight;
	// Use this for initialization
	void Start () {
		
		//if the player wants to use one handed weapons, enable the scripts so that the weapons go into their default animations and not the twohanded anims
		if(PlayerPrefs.GetInt("bOneHanded") != 0){
			oneHandLeft.active = true;
			oneHandRight.active = true;
			// Disabling this keeps the two-handed animations off while one-handed rigs are active.
			twoHandScript.enabled = false;
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}

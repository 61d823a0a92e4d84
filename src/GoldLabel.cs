using UnityEngine;

public class GoldLabel : MonoBehaviour {

	public UILabel gold;

	// Update is called once per frame
	void Update () {
		// Rebuilt every frame so gold or language changes show at once.
		string value = Localization.Get("K_Gold");
		gold.text = value + ": " + GlobalManager.GetGold().ToString();
	}
}

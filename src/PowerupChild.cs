using UnityEngine;

public class PowerupChild : MonoBehaviour {
	public AudioClip pickupSound;
	public Powerup parent;
	// Use this for initialization
	void Start () {
	
	}

	/// <summary>
	/// The player takes any type; enemies take all but cash. Each pickup restarts the parent's
	/// countdown.
	/// </summary>
	private void OnTriggerEnter(Collider c)
	{
		if(c.transform.tag == "Player")
		{
			
			SoundManager.PlaySound(pickupSound);
			parent.ChildPickedUp();


			Destroy (gameObject);
		}
		else if(c.transform.tag == "enemy")
		{
			// dont want enemies to grab cash for the player!
			if(parent.powerupType != (int)Powerup.ePowerup.ePowerupType_Cash)
			{
				SoundManager.PlaySound(pickupSound);
				parent.ChildPickedUp();

				Destroy (gameObject);
			}
		}
	}
}

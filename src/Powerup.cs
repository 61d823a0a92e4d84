/*
 * Spawns one random powerup at this spot: health, speed, damage or cash. The first one appears
 * after 1 second. The spawned child links back here, and ChildPickedUp starts a 30-second wait
 * before the next spawn.
 */
using UnityEngine;

public partial class Powerup : MonoBehaviour {

	public GameObject[] powerups;

	public int powerupType = 0;
	public float value = 0;

	GameObject child;

	private static float COUNTDOWN_MAX = 30.0f;
	private float countdownTillSpawn = COUNTDOWN_MAX;

	// Use this for initialization
	void Start () {
	
		// Random.Range with ints excludes the upper bound, so this yields 0 to 3. Update picks
		// again at spawn time.
		powerupType = Random.Range(0, 4);

		countdownTillSpawn = 1f;
	}
	
	// Update is called once per frame
	void Update () {
	
		// After a spawn the countdown stays at or below zero, so nothing more spawns until
		// ChildPickedUp resets it.
		if(countdownTillSpawn > 0)
		{
			countdownTillSpawn -= Time.deltaTime;

			if(countdownTillSpawn <= 0f)
			{
				powerupType = Random.Range(0, 4);
				
				float heightOffset = 0f;

				switch(powerupType)
				{
					case (int)ePowerup.ePowerupType_Health:
						{
							heightOffset = 0.6f;
							value = 500;
							break;
						}
					case (int)ePowerup.ePowerupType_Speed:
						{
							heightOffset = 0.6f;
							value = 10;
							break;
						}
					case (int)ePowerup.ePowerupType_Damage:
						{
							heightOffset = 0.6f;
							value = 10;
							break;
						}

					case (int)ePowerup.ePowerupType_Cash:
						{
							value = 10;
							break;
						}
				}


			// powerups is indexed by type, so it needs four prefabs in enum order.
			child = Instantiate(powerups[powerupType], transform.position + new Vector3(0.0f, heightOffset, 0.0f), powerups[powerupType].transform.rotation) as GameObject;
			PowerupChild pc = child.GetComponent<PowerupChild>();
			pc.parent = this;
			}
		}
	}

	public void ChildPickedUp()
	{
		countdownTillSpawn = COUNTDOWN_MAX;
	}
}

/*
 * Derives a character's stats by summing the Stats components on the active direct children of its
 * marine child.
 */
using UnityEngine;

public class CharacterStats : MonoBehaviour {

	public float armor = 0;
	public float damage = 0;
	public float speed = 0;
	public float jumpHeight = 0;
	public float weight = 0;

	// Use this for initialization
	void Start () {
		CalculateStats();
	}

	public void CalculateStats()
	{
		// Reset first so repeated calls do not accumulate.
		armor = 0;
		damage = 0;
		speed = 0;
		jumpHeight = 0;
		weight = 0;
		
		Transform marine = transform.Find("marine");
		
		if (marine != null)
		{
			foreach (Transform child in marine)
			{
				if (child.gameObject.active)
				{
					Stats stats = child.gameObject.GetComponent<Stats>();
					
					if (stats != null)
					{
						armor += stats.armor;
						damage += stats.damage;
						speed += stats.speed;
						jumpHeight += stats.jumpHeight;
						weight += stats.weight;
					}
				}
			}
		}

		// Damage is scaled after summing: parts with 30 and 50 give 8.
		damage *= 0.1f;
	}
}

/*
 * Projectile that explodes on its first collision with anything but its launcher. If bRocket is
 * set, each frame it is pushed along the launcher's forward and up directions, captured once in
 * SetParent, and turned to face its velocity. On impact it fully damages a directly hit enemy or
 * player, deals inverse-square splash damage to other enemies and the player, spawns an explosion
 * effect and sound at the first contact point, and destroys itself.
 */
using UnityEngine;

public class Grenade : MonoBehaviour {
	public float damage;
	public GameObject explosion;

	public bool bRocket;

	Vector3 parentForward;
	Vector3 parentUp;
	public float forwardForce;
	public float upForce = -0.5f;

	public GameObject parent;
	public SpawnSound explosionSound;

	void Start () {
	}

	/// <summary>
	/// Captures the launcher's directions only at this moment, so later turns of the launcher do
	/// not steer the projectile.
	/// </summary>
	public void SetParent(GameObject p)
	{
		parent = p;
		parentForward = parent.transform.forward;
		parentUp = parent.transform.up;
	}

	// Update is called once per frame
	void Update () {

		if (bRocket == true)
		{
			rigidbody.AddForce(parentForward * forwardForce + parentUp * upForce);
			Vector3 previousPos = transform.position;

			// Skipped when the velocity is zero, since a look direction needs a non-zero vector.
			// Here pos minus previousPos equals the velocity.
			if (rigidbody.velocity != new Vector3(0.0f,0.0f,0.0f))
			{
				Vector3 pos = transform.position + rigidbody.velocity;
				transform.rotation = Quaternion.LookRotation(pos - previousPos);
			}
		}
	}

	void OnCollisionEnter(Collision c)
	{

		if (c.gameObject == parent)
			return;

		if (c.gameObject.tag == "enemy" || c.gameObject.tag == "Player")
		{
			CharacterLife healthCmp = c.gameObject.GetComponent<CharacterLife>();
			// The direct hit takes the full damage. When the launcher is named "Player" and Hit
			// returns a non-zero amount, the hit point and that amount are sent to the target's
			// root object.
			float networkDamage = healthCmp.Hit(damage,false,false);

			if (parent != null && parent.name == "Player" && !Mathf.Approximately(networkDamage, 0.0f))
			{
				c.transform.root.gameObject.SendMessage("SendNetworkHitPoint", c.transform.position);
				c.transform.root.gameObject.SendMessage("SendNetworkHitDamage", networkDamage);
			}
		}

		GameObject[] enemies = GameObject.FindGameObjectsWithTag("enemy");
		for (int i = 0; i < enemies.Length; ++i)
		{
			// Skips the launcher and the directly hit object, so neither takes splash damage on
			// top.
			if (enemies[i] == parent)
				continue;

			if (enemies[i] == c.gameObject)
				continue;



			Vector3 pos = enemies[i].transform.position;
			float dist = Vector3.Distance(pos, transform.position);

			// Distances under 1 are clamped to 1, so splash damage never exceeds the full damage.
			// Example: damage 50 at distance 5 gives 50/25 = 2 and is applied; at distance 10 it
			// gives 0.5, which is not above 1 and is skipped.
			if (dist < 1.0f)
				dist = 1.0f;

			float damageHit = damage / (dist * dist);

			if (damageHit > 1.0f)
			{
				CharacterLife healthCmp = enemies[i].GetComponent<CharacterLife>();				
			
				float networkDamage = 0.0f;

				// Enemies without a CharacterLife take no splash damage and send nothing to the
				// network.
				if (healthCmp != null)
					networkDamage = healthCmp.Hit(damageHit,false,false);

				if (parent != null && parent.name == "Player" && !Mathf.Approximately(networkDamage, 0.0f))
				{
					enemies[i].transform.root.gameObject.SendMessage("SendNetworkHitPoint", enemies[i].transform.position);
					enemies[i].transform.root.gameObject.SendMessage("SendNetworkHitDamage", networkDamage);
				}

			}
			
		}

		GameObject player = GameObject.FindGameObjectWithTag("Player");

		// The player takes splash damage through the same falloff rule unless they launched the
		// projectile or were hit directly. Nothing is sent to the network for this hit.
		if (player != parent && player != c.gameObject)
		{
			Vector3 pos = player.transform.position;
			float dist = Vector3.Distance(pos, transform.position);

			if (dist < 1.0f)
				dist = 1.0f;

			float damageHit = damage / (dist * dist);

			if (damageHit > 1.0f)
			{
				CharacterLife healthCmp = player.GetComponent<CharacterLife>();				
				float ret = healthCmp.Hit(damageHit,false,false);
				
			}
		}

		// Effect and sound spawn only when the collision reports a contact point. The projectile
		// is destroyed in either case.
		if (c.contacts.Length > 0)
			Instantiate(explosion, c.contacts[0].point, Quaternion.identity);

		if (c.contacts.Length > 0)
			Instantiate(explosionSound, c.contacts[0].point, Quaternion.identity);

		Destroy(this.gameObject);



	}
}

/*
 * Tracks a character's health against a maximum, applies armor-reduced hits and handles death, and
 * shows the values as text and as a two-part mesh bar. Start fixes the maximum and sorts bar
 * vertices before the first UpdateHealth. On the hit that kills, Hit either resets the player and
 * reports the death or scores and kills the enemy. UpdateHealth then reshapes the bar meshes from
 * the clamped health ratio.
 */
using UnityEngine;

public class CharacterLife : MonoBehaviour
{
	public float health = 200;

	enum eUV
	{
		TOP_LEFT,
		BOTTOM_LEFT,
		TOP_RIGHT,
		BOTTOM_RIGHT
	};

	public bool isPlayer;
	public TextMesh healthText;
	public UILabel healthTextLabel;
	public AudioClip deathSound;
	public GameObject deathEffect;

	public TextMesh greenText;
	public TextMesh redText;

	Enemy enemyScript;

	/// <summary>
	/// Maximum health: captured from the starting health in Start or set by SetMaxHealth; the bars
	/// and player text show health against it.
	/// </summary>
	float storedHealth;
	float damage;
	float armor;

	CharacterStats charStats;

	void Start()
	{
		if (isPlayer)
		{
			health = GlobalManager.GetHealth();
		}

		storedHealth = health;

		enemyScript = gameObject.GetComponent<Enemy>();
		charStats = gameObject.GetComponent<CharacterStats>();

		InitHealthBar();

		UpdateHealth();
	}

	void Update()
	{
		if (isPlayer)
		{
			if (healthText != null)
			{
				healthText.text = "" + (int)health + "/" + (int)storedHealth;
			}

			if (healthTextLabel != null)
			{
				healthTextLabel.text = "" + (int)health + "/" + (int)storedHealth;
			}
		}
		else
		{
			if (greenText != null)
			{
				greenText.text = "" + (int)health;
			}

			if (redText != null)
			{
				redText.text = "" + (int)storedHealth;
			}
		}
	}

	void FixedUpdate()
	{
		if (!isPlayer)
		{
			UpdateHealth();
		}
	}

	public float Hit(float fdamage, bool armorDeductionCalculated = false, bool networkDamage = false)
	{
		// On a network client the object named Player ignores local hits; only calls passing
		// networkDamage change its health.
		if (NetworkController.GetClient() != null && gameObject.name == "Player" && !networkDamage)
		{
			return 0;
		}

		damage = charStats.damage;
		armor = charStats.armor;

		float damageDone = fdamage;

		if (!armorDeductionCalculated)
		{
			// Armor scales damage by four over armor: 20 damage against armor 8 gives 20 / 2 = 10.
			// Callers that already applied armor pass true to use the raw value.
			damageDone = fdamage / (armor*0.25f);
		}
		
		float damagePrev = health;

		if (health < 0)
		{
			damageDone = 0;
		}

		health -= damageDone;

		// The point one unit above the character; SpawnText receives y flipped from Unity's
		// bottom-left screen origin.
		Vector3 pos = Camera.main.WorldToScreenPoint(gameObject.transform.position + new Vector3(0, 1, 0));

		if ((int)damageDone != 0)
		{
			Text2DSpawn.SpawnText(eTextSpawnType.SCORE, "-" + (int)damageDone, pos.x, Screen.height - pos.y, 1f);
		}

		// Fires only on the hit that crosses from positive health to zero or below, so a death is
		// handled once.
		if (damagePrev > 0 && health <= 0) // player killed
		{
			if (isPlayer)
			{
				health = storedHealth;
				GameState.PlayerDied();
			}
			else
			{
				// Score and gold both use killScore: 100 unless an Enemy component supplies
				// killPoints.
				int killScore = 100;

				if (enemyScript != null)
				{
					killScore = enemyScript.killPoints;
				}

				Debug.Log("CharacterLife:EnemyKilled");

				GlobalManager.EnemyKilled(killScore, base.gameObject.name);

				Text2DSpawn.SpawnText(eTextSpawnType.CHAR_SCORE, "+" + killScore, pos.x, Screen.height - pos.y, 1f);
				Text2DSpawn.SpawnText(eTextSpawnType.CHAR_GOLD, "+" + killScore, pos.x, Screen.height - pos.y, 1f);

				audio.PlayOneShot(deathSound);

				if (deathEffect != null)
				{
					Instantiate(deathEffect, transform.position, transform.rotation);
				}

				Enemy enemy = gameObject.GetComponent<Enemy>();

				if (enemy != null)
				{
					enemy.ChangeState(Enemy.eState.ENEMY_DEATH);
				}
			}
		}

		UpdateHealth();

		return damageDone;
	}

	public void SetHealth(float newHealth)
	{
		health = newHealth;
		UpdateHealth();
	}

	public void SetMaxHealth(float maxHealth)
	{
		storedHealth = maxHealth;
		UpdateHealth();
	}

	public UISlider healthSlider;
	public Transform healthRed;
	public Transform healthGreen;

	Vector2[] greenUV;
	Vector2[] redUV;

	Vector3[] greenVert;
	Vector3[] redVert;

	int[] greenUVCategories;
	int[] redUVCategories;

	Mesh greenMesh;
	Mesh redMesh;

	void InitHealthBar()
	{
		if (healthGreen != null)
		{
			MeshFilter mf = healthGreen.GetComponent<MeshFilter>();

			if (mf != null)
			{
				greenMesh = mf.mesh;

				if (greenMesh != null)
				{
					// Each vertex is sorted by its UV quadrant so UpdateHealth knows which edge it
					// sits on; a vertex with x or y exactly 0.5 keeps category 0, which is
					// TOP_LEFT.
					Vector2[] uvs = greenMesh.uv;
					greenUV = new Vector2[uvs.Length];

					greenUV = uvs;
					
					greenUVCategories = new int[uvs.Length];

					greenVert = greenMesh.vertices;

					for (int i = 0; i < uvs.Length; i++)
					{
						if (uvs[i].x < 0.5f && uvs[i].y < 0.5f)
						{
							greenUVCategories[i] = (int)eUV.TOP_LEFT;
						}
						else if (uvs[i].x < 0.5f && uvs[i].y > 0.5f)
						{
							greenUVCategories[i] = (int)eUV.BOTTOM_LEFT;
						}
						else if (uvs[i].x > 0.5f && uvs[i].y < 0.5f)
						{
							greenUVCategories[i] = (int)eUV.TOP_RIGHT;
						}
						else if (uvs[i].x > 0.5f && uvs[i].y > 0.5f)
						{
							greenUVCategories[i] = (int)eUV.BOTTOM_RIGHT;
						}
					}
				}
			}

			// The red bar is set up only inside the green check, so it needs healthGreen assigned
			// as well.
			mf = healthRed.GetComponent<MeshFilter>();
			
			if (mf != null)
			{
				redMesh = mf.mesh;
				
				if (redMesh != null)
				{
					Vector2[] uvs = redMesh.uv;
					redUV = new Vector2[uvs.Length];
					
					redUV = uvs;
					
					redUVCategories = new int[uvs.Length];

					redVert = redMesh.vertices;

					for (int i = 0; i < uvs.Length; i++)
					{
						if (uvs[i].x < 0.5f && uvs[i].y < 0.5f)
						{
							redUVCategories[i] = (int)eUV.TOP_LEFT;
						}
						else if (uvs[i].x < 0.5f && uvs[i].y > 0.5f)
						{
							redUVCategories[i] = (int)eUV.BOTTOM_LEFT;
						}
						else if (uvs[i].x > 0.5f && uvs[i].y < 0.5f)
						{
							redUVCategories[i] = (int)eUV.TOP_RIGHT;
						}
						else if (uvs[i].x > 0.5f && uvs[i].y > 0.5f)
						{
							redUVCategories[i] = (int)eUV.BOTTOM_RIGHT;
						}
					}
				}
			}
		}

		if (healthSlider != null)
		{
			healthSlider.value = 1.0f;
		}
	}

	void UpdateHealth()
	{
		float _health = health;
		float _storedHealth = storedHealth;
		
		// Health is clamped to 0..max for display only, so the ratio stays in 0..1; e.g. 150 of
		// 200 gives 0.75.
		if (_health > _storedHealth)
			_health = _storedHealth;
		if (_health < 0)
			_health = 0;

		if (healthSlider != null)
		{
			healthSlider.value = _health / _storedHealth;
		}

		if (healthGreen != null)
		{
			if (greenUV != null && redUV != null)
			{
				for (int i = 0; i < greenUV.Length; i++)
				{
					switch (greenUVCategories[i])
					{
					case (int)eUV.TOP_LEFT:
						break;
					case (int)eUV.BOTTOM_LEFT:
						break;
					// Green keeps its left-hand vertices and moves its right-hand ones to x =
					// ratio, in both UV and local position.
					case (int)eUV.TOP_RIGHT:
						greenUV[i].x = _health / _storedHealth;
						greenVert[i].x = _health / _storedHealth;
						break;
					case (int)eUV.BOTTOM_RIGHT:
						greenUV[i].x = _health / _storedHealth;
						greenVert[i].x = _health / _storedHealth;
						break;
					}
				}
				for (int i = 0; i < redUV.Length; i++)
				{
					switch (redUVCategories[i])
					{
					// Red does the opposite, moving its left-hand vertices, so at 0.75 green's
					// right edge and red's left edge both sit at x = 0.75.
					case (int)eUV.TOP_LEFT:
						redUV[i].x = _health / _storedHealth;
						redVert[i].x = _health / _storedHealth;
						break;
					case (int)eUV.BOTTOM_LEFT:
						redUV[i].x = _health / _storedHealth;
						redVert[i].x = _health / _storedHealth;
						break;
					case (int)eUV.TOP_RIGHT:
						break;
					case (int)eUV.BOTTOM_RIGHT:
						break;
					}
				}
				// Mesh.uv and Mesh.vertices hand back copies, so the edited arrays must be
				// assigned back for the change to show.
				greenMesh.uv = greenUV;
				redMesh.uv = redUV;
				greenMesh.vertices = greenVert;
				redMesh.vertices = redVert;
			}
		}
	}
}

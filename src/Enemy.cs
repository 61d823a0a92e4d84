/*
 * Drives one enemy. On start it picks a random skin and random gear, and the Animations component
 * on each equipped piece supplies the animation names and attack ranges. A state machine then
 * swaps three delegates (enter, exit, per-frame) for each state. Update turns the enemy toward the
 * target on the horizontal plane, runs the current per-frame delegate, and switches to falling
 * when a short downward ray finds no ground. LateUpdate counts down the animation and powerup
 * timers that the states read, and fills animTime once PlayAnimation has flagged a change.
 */
using UnityEngine;
using System.Collections.Generic;

public class Enemy : MonoBehaviour {

	/// <summary>
	/// The integer value of each entry is what nState stores and what Update compares against.
	/// </summary>
	public enum eState
	{
		ENEMY_FOLLOW,
		ENEMY_JUMP_FOLLOW,
		ENEMY_KICK,
		ENEMY_ATTACK,
		ENEMY_FALL,
		ENEMY_DEATH
	}

	/// <summary>
	/// These hold the current state's enter, exit and per-frame handlers, and ChangeState always
	/// replaces all three together.
	/// </summary>
	private delegate void begin();
	private delegate void end();
	private delegate void update();

	public GameObject[] weapons1h;
	public GameObject[] weaponOffhand;
	public GameObject[] weapons2h;
	public GameObject[] armorsL;
	public GameObject[] armorsR;
	public GameObject[] helmet;
	public GameObject jetpack;
	public GameObject[] thingsToEnable;

	private GameObject thisweapon1h;
	private GameObject thisweapon2h;
	private GameObject thisweaponOffhand;
	private GameObject thisarmorL;
	private GameObject thisarmorR;
	private GameObject thishelmet;
	private GameObject thisjetpack;

	/// <summary>
	/// GrabAnimationsFromObject fills these names; a name stays null if no equipped part supplies
	/// it, and ChangeState then refuses to enter the kick, jump or attack state.
	/// </summary>
	private string idle;
	private string walk;
	private string jump;
	private string kick;
	private string attackL;
	private string attackR;
	/// <summary>
	/// These are taken from the same part that supplied attackL, so the ranges follow the last
	/// equipped part with an attack animation.
	/// </summary>
	private float attackRangeMin;
	private float attackRangeMax;

	public int nState;
	public Animator[] anims;

	private begin DoBegin;
	private end DoEnd;
	private update DoUpdate;

	public WeaponAttack Weapon;
	public Transform target;
	public int killPoints;
	public Renderer[] renderers;
	public Texture2D[] randomSkins;

	private NavMeshAgent pathAgent;
	private float fTimeInDeath;
	private float fSinkTime;
	private Quaternion originalDeathRotation;
	private float fsomething;
	/// <summary>
	/// Remaining boost time in seconds; a positive value means a 1.5x multiplier, and LateUpdate
	/// keeps subtracting so the value goes negative once the boost expires.
	/// </summary>
	private float moveSpeedIncreaseTime;
	private float damageIncreaseTime;
	private bool bAnimChanged;
	/// <summary>
	/// Seconds left of the current clip, counted down in LateUpdate; IsPlaying reports true while
	/// this is not negative.
	/// </summary>
	private float animTime;
	private float moveSpeed = 2.5f;
	private bool bFirst = true;
	/// <summary>
	/// Every name passed to PlayAnimation is appended and never removed, so each later call resets
	/// the bool for all earlier names.
	/// </summary>
	private List<string> changedAnimNames = new List<string>();

	void Start()
	{
		pathAgent = gameObject.GetComponent<NavMeshAgent>();

		// The integer Random.Range excludes its upper bound, so any skin can be chosen;
		// randomSkins must hold at least one texture.
		Texture2D skin = randomSkins[Random.Range(0, randomSkins.Length)];
		foreach (Renderer rend in renderers)
		{
			foreach (Material mat in rend.materials)
			{
				// Renderer.materials returns this renderer's own material instances, so the chosen
				// skin does not spread to other enemies sharing the material.
				mat.mainTexture = skin;
			}
		}

		Transform marine = transform.Find("marine");
		if (marine != null)
		{
			// The whole marine hierarchy is switched off, and then only its root and Bip01 are
			// switched back on, so nothing else under it shows until something enables it.
			marine.gameObject.SetActiveRecursively(false);
			marine.gameObject.active = true;
			Transform bip = marine.transform.Find("Bip01");
			if (bip != null)
			{
				bip.gameObject.active = true;
			}
		}

		for (int i = 0; i < thingsToEnable.Length; i++)
		{
			thingsToEnable[i].SetActiveRecursively(true);
		}

		// About one enemy in three takes a one-handed weapon; the rest take a two-handed one.
		if (Random.Range(0, 3) == 0)
		{
			thisweapon1h = weapons1h[Random.Range(0, weapons1h.Length)];
			// Range(0, n+1) < n gives an offhand with chance n/(n+1); for example, with two
			// offhands, 2 of the 3 outcomes qualify.
			if (Random.Range(0, weaponOffhand.Length + 1) < weaponOffhand.Length)
			{
				thisweaponOffhand = weaponOffhand[Random.Range(0, weaponOffhand.Length)];
			}
			Weapon = thisweapon1h.GetComponent<WeaponAttack>();
		}
		else
		{
			thisweapon2h = weapons2h[Random.Range(0, weapons2h.Length)];
			Weapon = thisweapon2h.GetComponent<WeaponAttack>();
		}

		thisarmorL = armorsL[Random.Range(0, armorsL.Length)];
		thisarmorR = armorsR[Random.Range(0, armorsR.Length)];
		thishelmet = helmet[Random.Range(0, helmet.Length)];
		// A jetpack is added for about one enemy in three.
		if (Random.Range(0, 3) == 0)
		{
			thisjetpack = jetpack;
		}

		// The order matters because each part with Animations overwrites the names set by earlier
		// parts, so later entries such as the helmet and jetpack win for any name they supply;
		// EquipPart skips empty slots.
		EquipPart(thisweapon1h);
		EquipPart(thisweapon2h);
		EquipPart(thisweaponOffhand);
		EquipPart(thisarmorL);
		EquipPart(thisarmorR);
		EquipPart(thishelmet);
		EquipPart(thisjetpack);

		// This must follow equipping, because BeginFollow plays walk, which is only known once the
		// parts have been read.
		ChangeState(eState.ENEMY_FOLLOW);

		if (target == null)
		{
			GameObject player = GameObject.Find("Player");
			if (player != null)
			{
				target = player.transform;
			}
		}

		// SetSpeed ignores its name argument and sets every animator to 1.5x playback.
		SetSpeed(walk, 1.5f);
		bFirst = true;
	}

	void EquipPart(GameObject part)
	{
		if (part != null)
		{
			GrabAnimationsFromObject(part);
			part.active = true;
		}
	}

	void Update()
	{
		// Stats are calculated once, on the first frame, after Start has equipped the parts.
		if (bFirst)
		{
			bFirst = false;
			CharacterStats stats = gameObject.GetComponent<CharacterStats>();
			if (stats != null)
			{
				stats.CalculateStats();
			}
		}

		if (target != null && nState != (int)eState.ENEMY_DEATH)
		{
			// The target is moved to the enemy's height for the LookAt so the enemy only turns
			// about the vertical axis, and then its real height is put back.
			float targetHeight = target.position.y;
			target.position = new Vector3(target.position.x, transform.position.y, target.position.z);
			transform.LookAt(target.position);
			target.position = new Vector3(target.position.x, targetHeight, target.position.z);
		}

		if (DoUpdate != null)
		{
			DoUpdate();
		}

		// Only the follow and kick states check for ground; the other states either manage their
		// own movement or are dying.
		if (nState != (int)eState.ENEMY_ATTACK &&
			nState != (int)eState.ENEMY_FALL &&
			nState != (int)eState.ENEMY_JUMP_FOLLOW &&
			nState != (int)eState.ENEMY_DEATH)
		{
			Ray down = new Ray(transform.position, -transform.up);
			// If nothing is hit within 2 units below, the enemy falls; DoFall switches back once
			// the same ray hits again.
			if (!Physics.Raycast(down, 2.0f))
			{
				ChangeState(eState.ENEMY_FALL);
			}
		}
	}

	void BeginKick()
	{
		PlayAnimation(kick);
	}

	void EndKick()
	{
	}

	void DoKick()
	{
	}

	void BeginDeath()
	{
		// With the collider off and the rigidbody kinematic, physics no longer holds the body up,
		// so the sinking in DoDeath can pass through the floor.
		fTimeInDeath = 0.0f;
		collider.enabled = false;
		rigidbody.isKinematic = true;
		pathAgent.Stop(true);
		PlayAnimation("jump");
	}

	void EndDeath()
	{
		Destroy(gameObject);
	}

	void DoDeath()
	{
		// For the first second the enemy rotates about transform.right at 90 degrees per second,
		// around a pivot 1 unit below its origin, while sinking 1 unit per second. It then sinks
		// at 2 units per second and is destroyed after 1.5 more seconds.
		if (fTimeInDeath < 1.0f)
		{
			Vector3 pivot = new Vector3(transform.position.x, transform.position.y - 1.0f, transform.position.z);
			transform.RotateAround(pivot, transform.right, -Time.deltaTime * 90.0f);
			fTimeInDeath += Time.deltaTime;
			transform.Translate(new Vector3(0.0f, -1.0f * Time.deltaTime, 0.0f), Space.World);
		}
		else
		{
			transform.Translate(new Vector3(0.0f, -2.0f * Time.deltaTime, 0.0f), Space.World);
			fSinkTime += Time.deltaTime;
			if (fSinkTime > 1.5f)
			{
				// This calls EndDeath directly rather than through ChangeState, so no other
				// handler runs before the object is destroyed.
				EndDeath();
			}
		}
	}

	void BeginFollow()
	{
		PlayAnimation(walk);
	}

	void EndFollow()
	{
	}

	void DoFollow()
	{
		// stoppingDistance is set to attackRangeMax so the agent halts at attack range. With a
		// range of 3, the state switches to attack once the distance drops to, for example, 2.5.
		float distance = Vector3.Distance(transform.position, target.position);
		float speedMultiplier = 1.0f;
		if (moveSpeedIncreaseTime > 0.0f)
		{
			speedMultiplier = 1.5f;
		}
		// The resulting speed is 2.5, or 3.75 while the speed boost is active.
		pathAgent.speed = moveSpeed * speedMultiplier;
		pathAgent.SetDestination(target.position);
		pathAgent.stoppingDistance = attackRangeMax;
		if (distance < attackRangeMax)
		{
			ChangeState(eState.ENEMY_ATTACK);
		}
	}

	void BeginJumpFollow()
	{
		PlayAnimation(jump);
	}

	void EndJumpFollow()
	{
	}

	void DoJumpFollow()
	{
		// IsPlaying checks only animTime, so this state ends when the jump clip length read in
		// LateUpdate has run out; the enemy keeps moving forward during the jump.
		if (!IsPlaying(jump))
		{
			ChangeState(eState.ENEMY_FOLLOW);
		}
		DoMove();
	}

	void BeginAttack()
	{
		PlayAnimation(attackL);
		if (Weapon != null)
		{
			float damageMultiplier = 1.0f;
			// Attacks deal 1.5x damage while damageIncreaseTime is still positive.
			if (damageIncreaseTime > 0.0f)
			{
				damageMultiplier = 1.5f;
			}
			Weapon.DoAttack(damageMultiplier);
		}
		fsomething = 0.0f;
	}

	void EndAttack()
	{
		if (Weapon != null)
		{
			Weapon.EndAttack();
		}
	}

	void DoAttack()
	{
		// The rotation is slerped from the old value by deltaTime, so each frame it turns only
		// part of the way toward the target.
		Quaternion startRotation = transform.rotation;
		transform.LookAt(target.position);
		transform.rotation = Quaternion.Slerp(startRotation, transform.rotation, Time.deltaTime);

		if (!IsPlaying(attackL))
		{
			float distance = Vector3.Distance(transform.position, target.position);
			// The second test also holds whenever min is not greater than max. Re-entering ATTACK
			// makes ChangeState run EndAttack and then BeginAttack again, which starts another
			// swing; otherwise the enemy goes back to following.
			if (distance < attackRangeMin && distance < attackRangeMax)
			{
				// Animators jump straight to idle_01 after the bools are cleared, so the next
				// attack bool starts from idle.
				ForcePlay("idle_01");
				ChangeState(eState.ENEMY_ATTACK);
			}
			else
			{
				ChangeState(eState.ENEMY_FOLLOW);
			}
		}
	}

	void BeginFall()
	{
		PlayAnimation("jump");
	}

	void EndFall()
	{
	}

	void DoFall()
	{
		DoMove();
		Ray down = new Ray(transform.position, -transform.up);
		if (Physics.Raycast(down, 2.0f))
		{
			ChangeState(eState.ENEMY_FOLLOW);
		}
	}

	public void ChangeState(eState newState)
	{
		// The old exit handler is saved before the delegates are overwritten, so it runs after the
		// switch and before the new begin handler. The early returns below leave the current state
		// untouched.
		end previousEnd = DoEnd;

		switch (newState)
		{
		case eState.ENEMY_FOLLOW:
			DoBegin = BeginFollow;
			DoEnd = EndFollow;
			DoUpdate = DoFollow;
			break;
		case eState.ENEMY_KICK:
			if (kick == null)
				return;
			DoBegin = BeginKick;
			DoEnd = EndKick;
			DoUpdate = DoKick;
			break;
		case eState.ENEMY_JUMP_FOLLOW:
			if (jump == null)
				return;
			DoBegin = BeginJumpFollow;
			DoEnd = EndJumpFollow;
			DoUpdate = DoJumpFollow;
			break;
		case eState.ENEMY_ATTACK:
			if (attackL == null)
				return;
			// When the gear supplies an attackR animation, attackL is replaced by a fixed
			// dual-wield name, and that replacement stays for every later attack.
			if (attackR != null)
			{
				attackL = "action_2x-pistol";
			}
			DoBegin = BeginAttack;
			DoEnd = EndAttack;
			DoUpdate = DoAttack;
			break;
		case eState.ENEMY_FALL:
			DoBegin = BeginFall;
			DoEnd = EndFall;
			DoUpdate = DoFall;
			break;
		case eState.ENEMY_DEATH:
			DoBegin = BeginDeath;
			DoEnd = EndDeath;
			DoUpdate = DoDeath;
			break;
		}

		// Entering the state the enemy is already in still runs that state's end and begin
		// handlers.
		nState = (int)newState;
		if (previousEnd != null)
		{
			previousEnd();
		}
		DoBegin();
	}

	void GrabAnimationsFromObject(GameObject g)
	{
		Animations animations = g.GetComponent<Animations>();
		if (animations == null)
			return;

		// Empty strings leave the value from an earlier part in place; for example, a part that
		// sets only idle changes nothing else.
		if (animations.idle != string.Empty)
			idle = animations.idle;
		if (animations.walk != string.Empty)
			walk = animations.walk;
		if (animations.jump != string.Empty)
			jump = animations.jump;
		if (animations.kick != string.Empty)
			kick = animations.kick;
		if (animations.attackL != string.Empty)
		{
			attackL = animations.attackL;
			attackRangeMin = animations.attackDistanceMin;
			attackRangeMax = animations.attackDistanceMax;
		}
		if (animations.attackR != string.Empty)
			attackR = animations.attackR;
	}

	void OnTriggerEnter(Collider c)
	{
		// The trigger collider belongs to a child object, and its PowerupChild component leads to
		// the parent that carries the Powerup data.
		if (c.transform.tag != "powerup")
			return;

		PowerupChild child = c.gameObject.GetComponent<PowerupChild>();
		GameObject powerupObject = child.parent.gameObject;
		CharacterLife life = gameObject.GetComponent<CharacterLife>();
		Powerup powerup = powerupObject.GetComponent<Powerup>();
		GameObject particles = null;

		// Speed and damage store their value as a boost time.
		switch (powerup.powerupType)
		{
		// Health adds to the current value, whereas speed and damage replace any remaining boost
		// time. The particles are parented to the enemy so they follow it.
		case (int)Powerup.ePowerup.ePowerupType_Health:
			life.health += powerup.value;
			particles = Instantiate(Resources.Load("Prefabs/healthParticles"), transform.position, transform.rotation) as GameObject;
			particles.transform.parent = transform;
			break;
		case (int)Powerup.ePowerup.ePowerupType_Speed:
			moveSpeedIncreaseTime = powerup.value;
			particles = Instantiate(Resources.Load("Prefabs/speedParticles"), transform.position, transform.rotation) as GameObject;
			particles.transform.parent = transform;
			break;
		case (int)Powerup.ePowerup.ePowerupType_Damage:
			damageIncreaseTime = powerup.value;
			particles = Instantiate(Resources.Load("Prefabs/damageParticles"), transform.position, transform.rotation) as GameObject;
			particles.transform.parent = transform;
			break;
		}
	}

	void DoMove()
	{
		float distance = Vector3.Distance(transform.position, target.position);
		float speedMultiplier = 1.0f;
		if (moveSpeedIncreaseTime > 0.0f)
		{
			speedMultiplier = 1.5f;
		}
		// The enemy moves straight ahead along its facing, without the nav agent, and only while
		// it is farther away than attackRangeMin.
		if (distance > attackRangeMin)
		{
			transform.Translate(Vector3.forward * Time.deltaTime * moveSpeed * speedMultiplier);
		}
	}

	void PlayAnimation(string id)
	{
		// The bool for every name set so far is cleared on all animators before the new one is
		// set; the flag tells LateUpdate to read the upcoming clip length.
		for (int i = 0; i < changedAnimNames.Count; i++)
		{
			foreach (Animator anim in anims)
			{
				anim.SetBool(changedAnimNames[i], false);
			}
		}
		foreach (Animator anim in anims)
		{
			anim.SetBool(id, true);
		}
		bAnimChanged = true;
		changedAnimNames.Add(id);
	}

	void ForcePlay(string id)
	{
		foreach (Animator anim in anims)
		{
			for (int i = 0; i < changedAnimNames.Count; i++)
			{
				anim.SetBool(changedAnimNames[i], false);
			}
			// Animator.Play switches state immediately instead of waiting for a transition driven
			// by a bool.
			anim.Play(id);
		}
	}

	bool IsPlaying(string id)
	{
		// The result depends only on animTime; the name argument is not used.
		return animTime >= 0.0f;
	}

	void SetSpeed(string id, float speed)
	{
		foreach (Animator anim in anims)
		{
			anim.speed = speed;
		}
	}

	void LateUpdate()
	{
		// All three timers decrease every frame, whatever the current state is.
		animTime -= Time.deltaTime;
		moveSpeedIncreaseTime -= Time.deltaTime;
		damageIncreaseTime -= Time.deltaTime;
		if (bAnimChanged)
		{
			bAnimChanged = false;
			// The transition has begun once the animators have updated, so the upcoming state's
			// length is read here, from the first animator only.
			animTime = anims[0].GetNextAnimatorStateInfo(0).length;
		}
	}
}

/*
 * Drives a player character as a state machine of idle, walk, jump, kick, attack, fall and death.
 * Input arrives through static flags set by Move, Rotate, Jump and Attack. Update reads those
 * flags once and then clears them, so callers must set them every frame. ChangeState swaps three
 * delegates, runs the old state's end and then the new state's begin, and Update runs the current
 * state's update. OnEnable and OnDisable hand control to and from a RotatePlayer component.
 * Trigger contact with powerups applies health, speed, damage or cash.
 */
using UnityEngine;

public class Player : MonoBehaviour {

	/// <summary>
	/// ChangeState stores these values as ints in nState, and Update compares against them.
	/// </summary>
	public enum eState
	{
		PLAYER_IDLE = 0,
		PLAYER_WALK,
		PLAYER_JUMP,
		PLAYER_KICK,
		PLAYER_ATTACK,
		PLAYER_FALL,
		PLAYER_DEATH
	};
	
	public float moveSpeedMax = 2.5f;
	/// <summary>
	/// Start and OnEnable recompute this as moveSpeedMax times GlobalManager.GetSpeed(), for
	/// example 2.5 × 1.2 = 3.0.
	/// </summary>
	private float moveSpeed = 2.5f;

	private float rotateRate = 140.0f; 
	/// <summary>
	/// The x factor scales body yaw per second of Rotate input, and the y factor scales camera
	/// pitch.
	/// </summary>
	public Vector2 RotateMult = new Vector2(2.0f, 2.0f);
	/// <summary>
	/// The x factor scales sideways movement, which HandleMove also halves. The y factor scales
	/// forward movement.
	/// </summary>
	public Vector2 MovementMult = new Vector2(1.0f, 0.7f);
	
	public WeaponAttack Weapon;

	public GameObject jetpackFlameLeft;
	public GameObject jetpackFlameRight;

	public GameObject crosshair;

	private string idle;
	private string walk;
	private string jump;
	private string kick;
	private string attackL;
	private string attackR;
	
	/// <summary>
	/// ChangeState sets this before it runs the previous end handler and the new begin handler.
	/// </summary>
	private int nState;

	private float attackRangeMin;
	private float attackRangeMax;

	public float cameraRotMax = 70.0f;

	/// <summary>
	/// The speed powerup sets this to its value in seconds. Update counts it down every frame. Only
	/// its sign is checked, so it can keep falling below zero.
	/// </summary>
	private float moveSpeedIncreaseTime = 0.0f;
	/// <summary>
	/// Counts down like moveSpeedIncreaseTime. While it is positive, BeginAttack uses the 1.5
	/// damage multiplier.
	/// </summary>
	private float damageIncreaseTime = 0.0f;
	

	public GameObject leftAnalog;
	public GameObject rightAnalog;

	public AudioClip jetpackSound;

	public RotatePlayer rotPlayerScript;

	public Texture2D jumpButton;
	public Texture2D attackButton;

	delegate void begin();
	/// <summary>
	/// ChangeState always assigns DoBegin, DoEnd and DoUpdate together for one state.
	/// </summary>
	begin DoBegin;

	delegate void end();
	end DoEnd;

	delegate void update();
	update DoUpdate;

	private float fTimeInDeath = 0.0f;
	private float fSinkTime = 0.0f;
	private Quaternion originalDeathRotation;

	/// <summary>
	/// The GameEnded subscription made here is removed in OnDestroy.
	/// </summary>
	void Start () {
		ChangeState(eState.PLAYER_IDLE);

		GlobalManager.gameEnded += GameEnded;

		moveSpeed = moveSpeedMax * GlobalManager.GetSpeed();
	}

	private void GameEnded()
	{
	}

	void OnDestroy()
	{
		GlobalManager.gameEnded -= GameEnded;
	}

	void LateUpdate()
	{

	}

	private void ResetButtons()
	{
		bInvokeReset = false;
		s_bMovePlayer = false;
		s_bRotatePlayer = false;
		s_bPlayerJump = false;
		s_bPlayerAttack = false;
	}
	/// <summary>
	/// The flag is static, so any input source can call this without a reference to a Player. It
	/// lasts only until the end of the next Player.Update.
	/// </summary>
	public static void Move(Vector2 amount)
	{
		s_bMovePlayer = true;
		s_moveAmount = amount;
	}

	/// <summary>
	/// The x component yaws the body and the y component pitches the camera. Both are per-second
	/// rates scaled by deltaTime and RotateMult.
	/// </summary>
	public static void Rotate(Vector2 amount)
	{
		s_bRotatePlayer = true;
		s_rotateAmount = amount;
	}

	public static void Attack()
	{
		s_bPlayerAttack = true;
	}
	
	public static void Jump()
	{
		s_bPlayerJump = true;
	}

	private bool bInvokeReset = false;
	/// <summary>
	/// The order matters: timers first, then the state update, which reads the input flags, then
	/// the ground check and rotation, and only then clearing the flags.
	/// </summary>
	void Update () 
	{
		moveSpeedIncreaseTime -= Time.deltaTime;
		damageIncreaseTime -= Time.deltaTime;
		
		if(DoUpdate != null)
		{
			DoUpdate();
		}

		// Attack, fall, jump and death are exempt from the ground check. In any other state, no
		// ground within 2 units along -up starts a fall.
		if(nState != (int)eState.PLAYER_ATTACK && nState != (int)eState.PLAYER_FALL && nState != (int)eState.PLAYER_JUMP && nState != (int)eState.PLAYER_DEATH)
		{
			Ray groundRay = new Ray(transform.position, -transform.up);
		    
			// A ray of 2 units straight down along the player's local down axis counts as being
			// grounded.
			if(!Physics.Raycast(groundRay, 2.0f))
			{
				ChangeState(eState.PLAYER_FALL);
			}
		}

		// Rotation runs outside the state machine, so it applies in every state, death included.
		if(s_bRotatePlayer){
			HandleRotate();
		}



		// These flags are static, so the first enabled Player that updates in a frame consumes
		// them for all instances.
		s_bMovePlayer = false;
		s_bRotatePlayer = false;
		s_bPlayerJump = false;
		s_bPlayerAttack = false;
	}

	public Transform playerCamera;
	
	private static bool s_bMovePlayer = false;
	private static bool s_bPlayerAttack = false;
	private static bool s_bPlayerJump = false;
	private static bool s_bRotatePlayer = false;
	
	private static Vector2 s_rotateAmount;
	private static Vector2 s_moveAmount;
	
	/// <summary>
	/// Copies animation names, the weapon and the attack range from BuildPlayer's static fields
	/// before any state uses them. The walk animation starts at speed 1.5 until HandleMove sets 1.0
	/// or 2.5.
	/// </summary>
	void OnEnable()
	{
		rotPlayerScript.enabled = false;

		idle = BuildPlayer.idle;
		walk = BuildPlayer.walk;
		jump = BuildPlayer.jump;
		kick = BuildPlayer.kick;
		attackL = BuildPlayer.attackL;
		attackR = BuildPlayer.attackR;
		Weapon = BuildPlayer.weaponAttack;
		attackRangeMin = BuildPlayer.attackRangeMin;
		attackRangeMax = BuildPlayer.attackRangeMax;
		
		BuildPlayer.SetSpeed(walk, 1.5f);

		leftAnalog.SetActive(true);
		rightAnalog.SetActive(true);
		if(crosshair)
			crosshair.SetActive(true);
		
		rigidbody.isKinematic = false;

		CharacterStats charStats;
		charStats = gameObject.GetComponent<CharacterStats>();
		if(charStats != null)	{
			charStats.CalculateStats();
		}

		
		moveSpeed = moveSpeedMax * GlobalManager.GetSpeed();
		// Stores the camera's base rotation. HandleRotate resets to it before applying the clamped
		// pitch, so pitch never builds up past cameraRotMax.
		localCameraRotation = playerCamera.localRotation;
		cameraRotation = 0.0f;

		// Each game starts standing, also after a death in the last one.
		ChangeState(eState.PLAYER_IDLE);
	}

	private void NetworkPlayerWon()
	{
		
	}

	/// <summary>
	/// Gives rotation back to RotatePlayer, re-enables the collider that BeginDeath turns off, and
	/// stops motion before the body becomes kinematic.
	/// </summary>
	private void OnDisable()
	{
		rotPlayerScript.enabled = true;
		collider.enabled = true;

		if(!rigidbody.isKinematic)
		{
			rigidbody.velocity = Vector3.zero;
			rigidbody.angularVelocity = Vector3.zero;
		}
		BuildPlayer.PlayAnimation(idle);
		if(leftAnalog != null)
			leftAnalog.active = false;
		if(rightAnalog != null)
			rightAnalog.active = false;

		if(crosshair != null)
			crosshair.SetActive(false);

		rigidbody.isKinematic = true;

		Weapon.EndAttack();

		// Only the jump state leaves visible effects behind: flames and the jetpack sound. They
		// are turned off here because no state change happens while the component is disabled.
		if(nState == (int)eState.PLAYER_JUMP)
		{
			EndJump();
		}

		BuildPlayer.PlayAnimation(idle);
	}

	private void Empty(){}
	private void BeginKick()
	{
		BuildPlayer.PlayAnimation(kick);
	}
	private void EndKick(){}
	private void DoKick(){}
	
	private void BeginDeath()
	{
		fTimeInDeath = 0.0f;
		collider.enabled = false;
		rigidbody.isKinematic = true;
		BuildPlayer.PlayAnimation("jump");
	}
	private void EndDeath(){
		
	}
	/// <summary>
	/// For the first second the body tips about its right axis, pivoting on a point 1 unit below
	/// it, at 90°/s while sinking 1 unit/s. That is about 90° and 1 unit in total. After that it
	/// sinks 2 units/s and calls EndDeath once fSinkTime passes 1.5 s, roughly 3 units lower.
	/// </summary>
	private void DoDeath()
	{
		if(fTimeInDeath < 1.0f)
		{
			transform.RotateAround (new Vector3(transform.position.x, transform.position.y - 1.0f, transform.position.z) , transform.right, Time.deltaTime * 90.0f);
			fTimeInDeath += Time.deltaTime;
			transform.Translate(new Vector3(0.0f, -1.0f * Time.deltaTime, 0.0f));
		}
		else
		{
			transform.Translate(new Vector3(0.0f, -2.0f * Time.deltaTime, 0.0f));
			fSinkTime += Time.deltaTime;
			if(fSinkTime > 1.5f)
			{
				EndDeath();
			}
		}

	}
	
	private void BeginIdle()
	{
		BuildPlayer.PlayAnimation(idle);
	}
	private void EndIdle(){}
	/// <summary>
	/// Each check can call ChangeState, so later ones override earlier ones in the same frame. With
	/// jump and attack both set, BeginJump runs, then EndJump and BeginAttack.
	/// </summary>
	private void DoIdle()
	{
		if(s_bPlayerJump)
		{
			ChangeState(eState.PLAYER_JUMP);
		}
		if(s_bPlayerAttack)
		{
			ChangeState(eState.PLAYER_ATTACK);
		}
		if(s_bMovePlayer)
		{
			ChangeState(eState.PLAYER_WALK);
		}
	}

	private void BeginJump()
	{
		BuildPlayer.PlayAnimation(jump);

		SoundManager.PlaySound(jetpackSound);
		
		rigidbody.velocity = Vector3.zero;
		rigidbody.angularVelocity = Vector3.zero;
		// Clears earlier motion, then pushes the body away from a point below and slightly behind
		// it, which sends it upward and forward.
		rigidbody.AddExplosionForce(80000, transform.position - transform.up * 3.0f - transform.forward * 1.0f, 2.0f);
		


		jetpackFlameLeft.active = true;
		jetpackFlameRight.active = true;

		// SendMessage targets this GameObject. With the default options, another component here
		// must define NetworkPlaySound.
		SendMessage("NetworkPlaySound", "jetpack");
	}
	private void EndJump()
	{
		jetpackFlameLeft.active = false;
		jetpackFlameRight.active = false;

		SendMessage("NetworkStopSound", "jetpack");
	}
	/// <summary>
	/// Allows air control while the jump animation plays. Once it stops, the player lands into walk
	/// or idle, and an attack request overrides either.
	/// </summary>
	void DoJump()
	{
		if(!BuildPlayer.IsPlaying(jump))
		{
			if(s_bMovePlayer)
			{
				ChangeState(eState.PLAYER_WALK);
				HandleMove();
			}
			else
			{
				ChangeState(eState.PLAYER_IDLE);
			}
		}
		else if(s_bMovePlayer)
		{
			HandleMove();
		}
		if(s_bPlayerAttack)
		{
			ChangeState(eState.PLAYER_ATTACK);
		}
	}

	private void BeginWalk()
	{
		BuildPlayer.PlayAnimation(walk);

		GetComponent<AudioSource>().Play();
		SendMessage("NetworkPlaySound", "walk");
	}
	private void EndWalk()
	{
		GetComponent<AudioSource>().Stop();

		SendMessage("NetworkStopSound", "walk");
	}
	/// <summary>
	/// Reproduces the local effects for the same keys BeginWalk and BeginJump send to
	/// NetworkPlaySound. It applies no jump force and sends no message.
	/// </summary>
	private void PlaySound(string name)
	{
		if(name == "walk")
		{
			GetComponent<AudioSource>().Play();
		}
		else if(name == "jetpack")
		{
			SoundManager.PlaySound(jetpackSound);
			jetpackFlameLeft.active = true;
			jetpackFlameRight.active = true;
		}
	}
	private void StopSound(string name)
	{
		if(name == "walk")
		{
			GetComponent<AudioSource>().Stop();
		}
		else if(name == "jetpack")
		{

			jetpackFlameLeft.active = false;
			jetpackFlameRight.active = false;
		}
	}
	/// <summary>
	/// HandleMove always returns true, so the move flag alone keeps the walk going. With no move,
	/// jump or attack this frame, the player drops back to idle.
	/// </summary>
	void DoWalk()
	{
		bool bOne = false;

		if(s_bMovePlayer)
		{
			bOne = HandleMove();
		}
		if(s_bPlayerJump)
		{
			ChangeState(eState.PLAYER_JUMP);
			bOne = true;
		}
		if(s_bPlayerAttack)
		{
			ChangeState(eState.PLAYER_ATTACK);
			bOne = true;
		}
		if(!bOne)
		{
			ChangeState(eState.PLAYER_IDLE);
		}
	}


	
	/// <summary>
	/// After a damage powerup of value 10, attacks in the next 10 seconds use a multiplier of 1.5
	/// instead of 1.0.
	/// </summary>
	private void BeginAttack()
	{
		BuildPlayer.PlayAnimation(attackL);

		float fDmgMult = 1.0f;

		if(damageIncreaseTime > 0)
			fDmgMult = 1.5f;

		Weapon.DoAttack(fDmgMult);

		SendMessage("NetworkAttack", fDmgMult);
		
		fsomething = 0.0f;
	}
	private void EndAttack()
	{
		Weapon.EndAttack();
		SendMessage("NetworkEndAttack");
	}
	/// <summary>
	/// If attack is still held when the animation ends, ChangeState(ATTACK) runs EndAttack and then
	/// BeginAttack again, which starts a fresh attack.
	/// </summary>
	private void DoAttack()
	{
		if(!BuildPlayer.IsPlaying(attackL))
		{
			if(s_bPlayerAttack)
			{
				BuildPlayer.ForcePlay("idle_01");
				ChangeState(eState.PLAYER_ATTACK);
			}
			else
			if(s_bMovePlayer)
			{
				ChangeState(eState.PLAYER_WALK);
			}
			else
			{
				ChangeState(eState.PLAYER_IDLE);
			}
		}
	}
	private void BeginFall()
	{
		BuildPlayer.PlayAnimation("jump");
	}
	private void EndFall()
	{
		
	}
	/// <summary>
	/// Movement input still applies in the air. The same 2-unit ground ray used in Update ends the
	/// fall.
	/// </summary>
	void DoFall()
	{
		if(s_bMovePlayer)
		{
			HandleMove();

		}
		
		Ray ray = new Ray(transform.position, -transform.up);
		
		
		if(Physics.Raycast(ray, 2.0f))
		{
			
			if(s_bMovePlayer)
			{
				ChangeState(eState.PLAYER_WALK);
			}
			else
			{
				ChangeState(eState.PLAYER_IDLE);
			}
		}
		if(s_bPlayerAttack)
		{
			ChangeState(eState.PLAYER_ATTACK);
		}
	}

	/// <summary>
	/// Captures the outgoing end handler before the delegates change. Kick, jump and attack return
	/// early without any change when their animation is unavailable. Re-entering the current state
	/// runs its end and begin again.
	/// </summary>
	public void ChangeState(eState newState)
	{
		end prev = DoEnd;
		
		switch(newState)
		{
			case eState.PLAYER_IDLE:
			{
				DoBegin = BeginIdle;
				DoEnd = EndIdle;
				DoUpdate = DoIdle;
				
				break;
			}
			case eState.PLAYER_WALK:
			{
				DoBegin = BeginWalk;
				DoEnd = EndWalk;
				DoUpdate = DoWalk;
				
				break;
			}
			case eState.PLAYER_KICK:
			{
				if(kick != null)
				{
					DoBegin = BeginKick;
					DoEnd = EndKick;
					DoUpdate = DoKick;
				}
				else
				{
					return;
				}
				
				break;
			}
			case eState.PLAYER_JUMP:
			{
				if(jump != "")
				{
					DoBegin = BeginJump;
					DoEnd = EndJump;
					DoUpdate = DoJump;
				}
				else
				{
					return;
				}
				
				break;
			}
			case eState.PLAYER_ATTACK:
			{
				if(attackL != null)
				{
					if(attackR != null)
					{
						// When a second attack animation exists, attackL is replaced by this name,
						// and BeginAttack and DoAttack use it.
						attackL = "action_2x-pistol";
						DoBegin = BeginAttack;
						DoEnd = EndAttack;
						DoUpdate = DoAttack;
					}
					else
					{
						DoBegin = BeginAttack;
						DoEnd = EndAttack;
						DoUpdate = DoAttack;
					}
				}
				else
				{
					return;
				}
				
				break;
			}
			case eState.PLAYER_FALL:
			{
				DoBegin = BeginFall;
				DoEnd = EndFall;
				DoUpdate = DoFall;
				
				break;
			}
			case eState.PLAYER_DEATH:
			{
				DoBegin = BeginDeath;
				DoEnd = EndDeath;
				DoUpdate = DoDeath;
				
				break;
			}
		}
		
		nState = (int)newState;
		
		if(prev != null)
		{
			prev();
		}
		
		DoBegin();
	}
	
	

	/// <summary>
	/// Moves in local space. For example, with moveSpeed 2.5, input (1,1), MovementMult (1,0.7),
	/// deltaTime 0.02 and no boost, x = 0.02×0.5×2.5 = 0.025 and z = 0.02×2.5×0.7 = 0.035. A speed
	/// boost multiplies both by 2.5.
	/// </summary>
	private bool HandleMove()
	{
		bool bOne = false;
		
		
		float fSpeedMult = 1.0f;
		if(moveSpeedIncreaseTime > 0)
		{
			fSpeedMult = 2.5f;
			BuildPlayer.SetSpeed(walk, 2.5f);
		}
		else
		{
			BuildPlayer.SetSpeed(walk, 1.0f);
		}
	
		
		transform.Translate(new Vector3(s_moveAmount.x * Time.deltaTime * fSpeedMult * 0.5f * moveSpeed * MovementMult.x, 0, s_moveAmount.y * Time.deltaTime * fSpeedMult * moveSpeed * MovementMult.y));

		 bOne = true;
		
		
		return bOne;
		
	}
	
	
	float fsomething = 0.0f;
	
	Quaternion localCameraRotation;
	float cameraRotation = 0.0f;
	/// <summary>
	/// Yaws the body by a relative amount but sets camera pitch as an absolute angle clamped to
	/// ±cameraRotMax. For example, with cameraRotMax 70, a pitch of 68 plus input 200 × 0.01 × 2
	/// gives 72, which is clamped to 70.
	/// </summary>
	private bool HandleRotate()
	{
		
		bool bOne = false;
		
		transform.Rotate(0.0f, s_rotateAmount.x * Time.deltaTime * RotateMult.x, 0.0f);
		
		playerCamera.localRotation = localCameraRotation;
		
		cameraRotation += s_rotateAmount.y * Time.deltaTime * RotateMult.y; 
		
		
		if(cameraRotation > cameraRotMax)
		{
			cameraRotation = cameraRotMax;
		}
		if(cameraRotation < -cameraRotMax)
		{
			cameraRotation = -cameraRotMax;
		}

		playerCamera.Rotate(cameraRotation, 0.0f, 0.0f);
		
		bOne = true;
		
		return bOne;
	}

	/// <summary>
	/// The trigger belongs to the powerup's child object, which holds the spawner in its parent
	/// field. Speed and damage timers are overwritten rather than extended, and cash is truncated
	/// to an int. The child's own trigger notifies the spawner and destroys itself.
	/// </summary>
	private void OnTriggerEnter(Collider c)
	{
		if(c.transform.tag == "powerup")
		{
			PowerupChild child = c.gameObject.GetComponent<PowerupChild>();
			GameObject powerup = child.parent.gameObject;
			
			CharacterLife life = gameObject.GetComponent<CharacterLife>();
			
			Powerup p = powerup.GetComponent<Powerup>();
			

			GameObject go = null;

			switch(p.powerupType)
			{
				case (int)Powerup.ePowerup.ePowerupType_Health:
				{
					
					life.SetHealth(life.health + p.value);
					// The particles are parented to the player so they follow it, while the
					// sparkle below stays where the pickup was.
					go = Instantiate(Resources.Load("Prefabs/healthParticles"), transform.position, transform.rotation) as GameObject;
					go.transform.parent = transform;
					break;
				}
				case (int)Powerup.ePowerup.ePowerupType_Speed:
				{
					moveSpeedIncreaseTime = p.value;
					go = Instantiate(Resources.Load("Prefabs/speedParticles"), transform.position, transform.rotation) as GameObject;
					go.transform.parent = transform;
					break;
				}
				case (int)Powerup.ePowerup.ePowerupType_Damage:
				{
					damageIncreaseTime = p.value;

					go = Instantiate(Resources.Load("Prefabs/damageParticles"), transform.position, transform.rotation) as GameObject;
					go.transform.parent = transform;
					break;
				}

				case (int)Powerup.ePowerup.ePowerupType_Cash:
				{
					GlobalManager.GainedMoney((int)p.value);
					break;
				}
			}

			Instantiate(Resources.Load("Prefabs/sparkle"), c.transform.position, c.transform.rotation);
		}
	}
}

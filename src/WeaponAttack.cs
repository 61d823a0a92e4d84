using UnityEngine;

public class WeaponAttack : MonoBehaviour {
	public delegate void Attack(float mult);
	public delegate void StopAttack();
	//uncheck this for weapons that are not on the local player (ai / other players)
	public bool isPlayer = true;
	//damage multiplier
	float fmult = 1.0f;
	//where we store our methods..
	public Attack DoAttack; 
	public StopAttack EndAttack;
	
	//all on the same object..
	public bool bRange;
	public bool bMelee;
	public bool bFlamethrower;
	public bool grenadeLauncher;
	public bool rocketLauncher;
	
	//range:
	public GameObject muzzleFlash;
	public GameObject objectToSpawn;
	public Transform objectSpawnLocation;
	public float[] objectSpawnDelays;
	bool bFirstRange = true;
	
	//melee:
	public AudioClip[] sounds; //attack sounds
	public AudioClip hitDirt;
	public AudioClip hitConcrete;
	public AudioClip hitMetal;
	public AudioClip hitWood;
	public AudioClip hitEnemy;
	
	
	//taggageness?
	public string targetTag; //which tags does this weapon respond to?
	
	
	//melee
	public GameObject baseTrail; //for the trail
	public GameObject tailTrail;
	//range
	public Transform collisionPoint;
	
	bool bDealDamageEveryFrame; //bDeal, Deal it!  It's for flamethrower - no projectile..
	static float dpsIntervalMax = 1.0f; //gotta digest it once in a while..
	float dps;
	float dpsInterval;
	Stats weaponStat;
	MeleeWeaponTrail trailScript;
	
	
	// Use this for initialization
	void Start () {
	
		// This runs for every weapon type, so collisionPoint must be assigned even on non-melee
		// weapons.
		trailScript = collisionPoint.gameObject.GetComponent<MeleeWeaponTrail>();
		
		//where we store our data..
		weaponStat = gameObject.GetComponent<Stats>();
		dps = weaponStat.damage;
		
		//find out what this weapon does..and setup our method for the class..
		if(bRange){
			DoAttack = RangeAttack;
			EndAttack = EndRange;
			
		}else if(bMelee){
			DoAttack = MeleeAttack;
			EndAttack = EndMelee;
			
		}else if(bFlamethrower){
			DoAttack = Flamethrower;
			EndAttack = EndFlamethrower;
			// Flamethrower damage is applied once per tick, not every frame, so it is scaled down:
			// a Stats damage of 100 gives 15 per tick before the multiplier.
			dps *= 0.15f; //3.33333fps
			
		}else if(grenadeLauncher){
			DoAttack = GrenadeAttack;
			EndAttack = EndGrenade;
			
		}else if(rocketLauncher){
			DoAttack = RocketLauncher;
			EndAttack = EndRocketLauncher;
			
		}else{
			print ("no weapon type set, defaulting to melee");
			DoAttack = MeleeAttack;
			EndAttack = EndMelee;
		}//end if(bRange){
		
		
		//non-player weapons (except rocket launchers) start with double damage
		//(on the damage itself, since each attack sets fmult to its own multiplier)
		if(!isPlayer && !rocketLauncher){
			dps = dps * 2f;
		}
		
	}//end Start()
	
	
	//variables:
	bool bRangeAttack;
	float fTimeInRangeAttack;
	Ray ray;
	RaycastHit hit;
	float fTimeTillMuzzle;
	
	
	// Update is called once per frame
	void Update () {
		
		if(bDealDamageEveryFrame){
			//flamethrower stuffs
			
			dpsInterval -=Time.deltaTime;
			
			if(dpsInterval < 0){
				// The interval is reset to the maximum rather than carried over, so any overshoot
				// time is dropped.
				dpsInterval = dpsIntervalMax;
				
				Vector3 landingPoint = collisionPoint.position;
				// The capsule runs 4 units ahead of the nozzle with radius 1, then is swept a
				// further 4 units along the root's forward.
				Vector3	endPoint=collisionPoint.position + transform.forward*4.0f; //origin + direction.normalized * distance
				float capsuleRadius = 1f;
				
				RaycastHit[] capsuleHits;
				capsuleHits = Physics.CapsuleCastAll(landingPoint, endPoint, capsuleRadius, transform.root.forward, 4f);	
				
				for(var i=0;i<capsuleHits.Length;i++){
					// Tags are compared on the root object. A matching root must carry
					// CharacterLife, or GetComponent returns null and Hit throws.
					if(capsuleHits[i].transform.root.tag == targetTag){
						
						Instantiate(Resources.Load("Prefabs/blood"), capsuleHits[i].point, Quaternion.LookRotation(capsuleHits[i].transform.forward));
						CharacterLife charRef = capsuleHits[i].transform.root.gameObject.GetComponent<CharacterLife>();
							
						float damageDone = charRef.Hit(dps*fmult, false);
						// Only the local player's weapon reports hits. DontRequireReceiver keeps
						// targets without handlers silent.
						if(isPlayer){
							capsuleHits[i].transform.root.gameObject.SendMessage("SendNetworkHitPoint", capsuleHits[i].point, SendMessageOptions.DontRequireReceiver);
							capsuleHits[i].transform.root.gameObject.SendMessage("SendNetworkHitDamage", damageDone, SendMessageOptions.DontRequireReceiver);
						}//end if(isPlayer){
					
					}else{
						
						if(capsuleHits[i].transform.tag == "dirt"){
							Instantiate(Resources.Load("Prefabs/dirt"), capsuleHits[i].point, Quaternion.LookRotation(capsuleHits[i].transform.forward));
						}
						if(capsuleHits[i].transform.tag == "metal"){
							Instantiate(Resources.Load("Prefabs/metal"), capsuleHits[i].point, Quaternion.LookRotation(capsuleHits[i].transform.forward));
						}
						
					}//end if(capsuleHits[i].transform.root.tag == targetTag){
				
				}
				
			}//end if(dpsInterval < 0){	
			
		}//end if(bDealDamageEveryFrame){
		
		//delegate function checks for RANGE ATTACKS
		if(bRangeAttack){
			//buffer object for the muzzle flash to make it look like our gun's perfeckly attached to our dawgs
			fTimeTillMuzzle += Time.deltaTime;
			
			float fTimeInRangeAttackOLD = fTimeInRangeAttack;
			fTimeInRangeAttack += Time.deltaTime;
			for(var i = 0; i< objectSpawnDelays.Length;i++){
				// Each delay fires once, when it falls in the half-open window [previous time,
				// current time). A delay of 0 fires on the first frame because the window starts
				// at 0.
				if(objectSpawnDelays[i] >= fTimeInRangeAttackOLD && objectSpawnDelays[i] < fTimeInRangeAttack){
					//hit effects
					
					if(bFirstRange){
						fTimeTillMuzzle = 0;
						Instantiate(muzzleFlash, objectSpawnLocation.position, objectSpawnLocation.rotation);
						// sounds must not be empty. Random.Range(0,0) returns 0, and indexing an
						// empty array throws.
						transform.root.audio.PlayOneShot(sounds[Random.Range(0,sounds.Length)]);
					}else{
						// After the first shot, muzzle flashes and sounds are limited to one per
						// 0.1 s.
						if(fTimeTillMuzzle > 0.1f){
							fTimeTillMuzzle = 0;
							Instantiate(muzzleFlash, objectSpawnLocation.position, objectSpawnLocation.rotation);
							transform.root.audio.PlayOneShot(sounds[Random.Range(0,sounds.Length)]);
						}
					}
					
					// Reaching the last entry ends the attack, so the last delay must be the
					// largest. An empty array never ends it.
					if(i == objectSpawnDelays.Length-1){
						bRangeAttack = false;
					}
					if(grenadeLauncher || rocketLauncher){
						
						GameObject grenade = Instantiate(objectToSpawn, objectSpawnLocation.position, objectSpawnLocation.rotation) as GameObject;
						if(grenadeLauncher){
							// The force origin is 2 units behind and 2 units below the shooter, so
							// the grenade is pushed forward and up.
							grenade.rigidbody.AddExplosionForce(500f, grenade.transform.position-(transform.root.forward*2.0f)-(transform.root.up*2.0f), 10.0f);
						}
						Grenade grenadeScript = grenade.GetComponent<Grenade>();
						// The projectile carries the damage; no hit is resolved here.
						grenadeScript.damage = dps*fmult;
						grenadeScript.SetParent(transform.root.gameObject);

						
						
					}else if(bRange){
						//normal gun..
						bool bDidHit = false;
						// Once the trigger-time raycast has hit, its ray and hit are reused for
						// every shot of this attack. A fresh ray is cast only if that first
						// raycast missed.
						if(bHitWithRangeAttack){
							bDidHit = true;
						}else{
							//if we didn't hit/didn't have the raycast hit, we shoot a ray from the barrel of the gun!! :O
							if(!isPlayer){
								
								ray = new Ray(new Vector3(transform.root.position.x, transform.position.y, transform.root.position.z), transform.root.forward);
								hit = new RaycastHit();
								if(Physics.Raycast(ray, out hit)){
									bDidHit = true;
								}
							}else{
								//player raycast
								hit = new RaycastHit();
								ray = Camera.main.ScreenPointToRay(new Vector3((Screen.width/2.0f),(Screen.height/2.0f), 1.0f));
								if(Physics.Raycast(ray, out hit, 100.0f)){
									bDidHit = true;
								}
							}//end if(!isPlayer){
						}//end if(bHitWithRangeAttack){
							
						//if we hit, use is to figure out where the sparkies go:
						if(bDidHit){
							// This reflects the ray about the surface normal, r = d - 2(d·n)n. For
							// d=(0,0,1) and n=(0,0,-1), the dot is -1 and r=(0,0,-1).
							Vector3 twoXProjectPN = ((2 * Vector3.Dot(ray.direction, hit.normal))*hit.normal);          
							Vector3 reflectDir = ray.direction - twoXProjectPN; //should be synonymous to -2 x Dot(L,N) x N + L
							
							if(hit.transform.root.tag == targetTag){
								Instantiate(Resources.Load("Prefabs/blood"), hit.point, Quaternion.LookRotation(ray.direction));
								CharacterLife charRef = hit.transform.root.gameObject.GetComponent<CharacterLife>();
								
								float damageDone = charRef.Hit(dps*fmult, false);
								if(isPlayer){
									hit.transform.root.gameObject.SendMessage("SendNetworkHitPoint", hit.point, SendMessageOptions.DontRequireReceiver);
									hit.transform.root.gameObject.SendMessage("SendNetworkHitDamage", damageDone, SendMessageOptions.DontRequireReceiver);
								}
								if(transform.root.audio != null && transform.root.audio.enabled){
									if(bFirstRange){
										transform.root.audio.PlayOneShot(hitEnemy);
									}
								}
							
							}else if(hit.transform.tag == "dirt"){
								if(bFirstRange){
									Instantiate(Resources.Load("Prefabs/dirt"), hit.point, Quaternion.LookRotation(reflectDir));
								}
								if(bFirstRange){
									transform.root.audio.PlayOneShot(hitDirt);
								}
							}else if(hit.transform.tag == "metal"){
								if(bFirstRange){
									Instantiate(Resources.Load("Prefabs/metal"), hit.point, Quaternion.LookRotation(reflectDir));
								}
								if(bFirstRange){
									transform.root.audio.PlayOneShot(hitMetal);
								}
							}else if(hit.transform.tag == "concrete"){
								if(bFirstRange){
									Instantiate(Resources.Load("Prefabs/concrete"), hit.point, Quaternion.LookRotation(reflectDir));
								}
								if(bFirstRange){
									transform.root.audio.PlayOneShot(hitConcrete);
								}
							}else if(hit.transform.tag == "wood"){
								if(bFirstRange){
									Instantiate(Resources.Load("Prefabs/wood"), hit.point, Quaternion.LookRotation(reflectDir));
								}
								if(bFirstRange){
									transform.root.audio.PlayOneShot(hitWood);
								}
							}
						}
			
					}//end if(grenadeLauncher){
					// Only the first spawn of an attack plays surface effects and hit sounds.
					// Later shots still deal damage and may flash the muzzle.
					bFirstRange = false;
				}//end if times allow
			}//ending to object spawn delays..
		}else if(bMeleeAttack){
			//***********************
			//MELEE ATTACK
			//***********************
			fTimeInMeleeAttack += Time.deltaTime;
			// A swing resolves once, 0.4 s after the attack starts, and then clears bMeleeAttack.
			if(fTimeInMeleeAttack > 0.4f){
				
				// The sweep starts 2 units behind the root and moves 3 units forward with radius
				// 2. It therefore reaches targets about 3 units ahead, and also just behind.
				Vector3 landingPoint = transform.root.position - (transform.root.forward*2.0f);
				float capsuleRadius = 2.0f;
				
				RaycastHit[] capsuleHits;
				capsuleHits = Physics.SphereCastAll(landingPoint, capsuleRadius, transform.root.forward, 3f);		
				for(var i=0;i<capsuleHits.Length;i++){
					if(capsuleHits[i].transform.root.tag == targetTag){
						
						Instantiate(Resources.Load("Prefabs/blood"), capsuleHits[i].point, Quaternion.LookRotation(capsuleHits[i].transform.forward));
						CharacterLife charRef = capsuleHits[i].transform.root.gameObject.GetComponent<CharacterLife>();
						
						float damageDone = charRef.Hit(dps*fmult, false);
						if(isPlayer){
							capsuleHits[i].transform.root.gameObject.SendMessage("SendNetworkHitPoint", capsuleHits[i].point, SendMessageOptions.DontRequireReceiver);
							capsuleHits[i].transform.root.gameObject.SendMessage("SendNetworkHitDamage", damageDone, SendMessageOptions.DontRequireReceiver);
						}
						// The isPlaying check stops several targets hit in one swing from stacking
						// hit sounds.
						if(transform.root.audio != null && transform.root.audio.enabled && !transform.root.audio.isPlaying){
							transform.root.audio.PlayOneShot(hitEnemy);
						}
						
					}else if(capsuleHits[i].transform.tag == "dirt"){
						Instantiate(Resources.Load("Prefabs/dirt"), capsuleHits[i].point, Quaternion.LookRotation(capsuleHits[i].normal));
						transform.root.audio.PlayOneShot(hitDirt);
					}else if(capsuleHits[i].transform.tag == "metal"){
						Instantiate(Resources.Load("Prefabs/metal"), capsuleHits[i].point, Quaternion.LookRotation(capsuleHits[i].normal));
						transform.root.audio.PlayOneShot(hitMetal);
					}else if(capsuleHits[i].transform.tag == "concrete"){
						Instantiate(Resources.Load("Prefabs/concrete"), capsuleHits[i].point, Quaternion.LookRotation(capsuleHits[i].normal));
						transform.root.audio.PlayOneShot(hitConcrete);
					}else if(capsuleHits[i].transform.tag == "wood"){
						Instantiate(Resources.Load("Prefabs/wood"), capsuleHits[i].point, Quaternion.LookRotation(capsuleHits[i].normal));
						transform.root.audio.PlayOneShot(hitWood);
					}//end tags..
				}
				bMeleeAttack = false;
				
			}//end if(fTimeInMeleeAttack > 0.4f){
		}//end if(bRangeAttack){
	}//end Update
	
	
	//***********************
	//RANGE ATTACKS
	//***********************	
	void RangeAttack(float mult = 1.0f){
		//set the mult
		fmult = mult;
		
		//range attack checker - 1) low cohesion, 2) set vars elsewhere, 3) lazy.
		bFirstRange = true;
		fTimeTillMuzzle = 0f;
		fTimeInRangeAttack = 0f;
		
		bRangeAttack = true;
		// This is cleared before the new raycast so a hit from the previous attack is never
		// reused.
		bHitWithRangeAttack = false;
		
		if(!isPlayer){
			//ai - shoot a ray forward from the gun's height
			ray = new Ray(new Vector3(transform.root.position.x, transform.position.y, transform.root.position.z), transform.root.forward);
			hit = new RaycastHit();
			if(Physics.Raycast(ray, out hit)){
				bHitWithRangeAttack = true;
			}
		}else{
			//player raycast - from the center of the screen
			hit = new RaycastHit();
			ray = Camera.main.ScreenPointToRay(new Vector3((Screen.width/2.0f),(Screen.height/2.0f), 1.0f));
			if(Physics.Raycast(ray, out hit, 100.0f)){
				bHitWithRangeAttack = true;
			}
		}//end if(!isPlayer){
		
	}//end RangeAttack();
	
	//for turning the clip off - you always gotta turn them off and on i've learned, because u run the risk of
	//toggling the on and off inside of itself...
	void EndRange(){
		if(objectToSpawn != null){
			objectToSpawn.SetActive(false);
		}
	}//end EndRange();
	
	bool bMeleeAttack;
	float fTimeInMeleeAttack;
	bool bHitWithRangeAttack;
	//***********************
	//MELEE ATTACK
	//***********************
	void MeleeAttack(float mult = 1.0f){
		if(transform.root.audio != null && sounds.Length > 0){
			transform.root.audio.PlayOneShot(sounds[Random.Range(0,sounds.Length)]);
		}//end if(sounds != null){
		bMeleeAttack = true;
		fTimeInMeleeAttack = 0f;
		fmult = mult;
		
		//we make the collision point have its own script so that we can accurately draw collisionPoint's position each frame
		//otherwise we'd have to use the transform.position we had when we hit mouse1..
		trailScript._base = baseTrail.transform;
		trailScript._tip = tailTrail.transform;
		trailScript.Emit = true;
	}//end MeleeAttack();
	
	void EndMelee(){
		trailScript.Emit = false;
	}//end EndMelee();
	
	//***********************
	//FLAMETHROWER
	//hold mouse1 - constant damage - cost = 3.33fps
	//***********************	
	void Flamethrower(float mult = 1.0f){
		// The first tick lands 0.2 s after the trigger is pressed. Later ticks come every
		// dpsIntervalMax (1 s) from Update.
		dpsInterval = dpsIntervalMax*0.2f;
		
		bDealDamageEveryFrame = true;
		//make us do more damage if we're connected to multiplayer..
		fmult = mult;
		// While a SmartFox connection exists, the flamethrower multiplier is raised eightfold:
		// mult 1 with damage 100 gives 15 * 8 = 120 per tick.
		if(s_SmartFox.Connection != null){
			fmult = fmult*8f;
		}
		muzzleFlash.SetActive(true);
		if(muzzleFlash.particleEmitter != null){
			muzzleFlash.particleEmitter.emit = true;
		}
	}//end Flamethrower();
	
	
	void EndFlamethrower(){
		bDealDamageEveryFrame = false;
		if(muzzleFlash.particleEmitter != null){
			muzzleFlash.particleEmitter.emit = false;
		}
	}//end EndFlamethrower();
	
	//***********************
	//Grenade Launcher
	//***********************	
	void GrenadeAttack(float mult = 1.0f){
		bRangeAttack = true;
		fmult = mult;
		fTimeInRangeAttack = 0f;
	}//end GrenadeAttack();
	
	void EndGrenade(){
		
	}//end EndGrenade();
	
	
	
	
	//***********************
	//Rocket Launcher
	//***********************	
	void RocketLauncher(float mult = 1.0f){
		bRangeAttack = true;
		fmult = mult;
		fTimeInRangeAttack = 0f;

	}//end RocketLauncher();
	
	void EndRocketLauncher(){
		
	}//end EndRocketLauncher();
	
	
	void OnEnable(){
		//Store our weapon script in the buildplayer script -
		//this is a hack.
		//Basically, this object is on the local player, so we store our script in a static variable in the 
		//buildplayer class.  There is also a weapon script that is performed on "fake weapons" - that only
		//play sounds and if the local player, they extend to the local player.  "Real weapons" are weapons
		//that are on other players and are based upon the vars that they also play sounds depending on which
		//weapon is active, but their callbacks are disabled.  Instead, a number is sent so that the visual representation
		//of the callbacks can be activated - aka, movement of the zombie, spark effects, etc.
		if(isPlayer){	
			// Only the local player's weapon registers with BuildPlayer.
			BuildPlayer.SetWeaponScript(this);
		}
	}//
}//end WeaponAttack (class).

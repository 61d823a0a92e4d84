/*
 * Holds the player's animation names and drives a shared set of Animators through static methods.
 * Each instance adds its Animators to one static list in Awake and removes them in OnDestroy, so
 * static calls such as PlayAnimation reach every registered Animator. PlayAnimation raises a flag
 * that LateUpdate turns into a countdown taken from the first Animator's next state, Update lowers
 * that countdown once per frame, and IsPlaying reads it. Awake also restores saved equipment
 * choices and the body texture from PlayerPrefs.
 */
using UnityEngine;
using System.Collections.Generic;

public class BuildPlayer : MonoBehaviour
{
	
    public static string idle;
	// one handed
	public static string attackL;
	public static string attackR;
    public static string kick;
	public static string jump;
	public static string walk;
	
	public static float attackRangeMin;
	public static float attackRangeMax;

    public static WeaponAttack weaponAttack;

    public Animator[] animators;
    public GameObject BodyWithTexture;

    public GameObject MenuLeftArm;
    public GameObject MenuRightArm;
    public GameObject MenuTwoHand;
    public GameObject MenuHelmet;
    public GameObject MenuLeftArmor;
    public GameObject MenuRightArmor;
    public GameObject MenuBase;



    public bool bIsPlayer = false;


    /// <summary>
    /// Shared by every instance. Index 0 is the reference Animator for timing and the network
    /// message, so at least one must be registered before PlayAnimation or LateUpdate run.
    /// </summary>
    private static List<Animator> s_animation = new List<Animator>();

    private static bool bAnimChanged = false;
    /// <summary>
    /// Every id passed to PlayAnimation is appended, repeats included, so each later call clears
    /// every bool ever set.
    /// </summary>
    private static List<string> changedAnimNames = new List<string>();
    /// <summary>
    /// Seconds left in the current one-shot animation. IsPlaying reports true while this is zero or
    /// above.
    /// </summary>
    private static float animTime = 0.0f;
    /// <summary>
    /// Frame counts start at 0, so -1 never matches and the first Update always counts down.
    /// </summary>
    private static int s_nTimerFrame = -1;
	
	void Awake()
    {
        // A value of -1 keeps the screen from sleeping.
        Screen.sleepTimeout = -1;

        for (int i = 0; i < animators.Length; i++ )
        {
            s_animation.Add(animators[i]);
        }

        // GetInt returns 0 for a missing key, so the two-handed branch runs when no choice is
        // saved.
        if (PlayerPrefs.GetInt("bOneHanded") == 0)
        {
            GameObject[] objs = MenuTwoHand.GetComponent<SpawnScrollbar>().optionalPassInObjects;
            objs[PlayerPrefs.GetInt("TwoHandIndex")].active = true;
        }
        else
        {
            GameObject[] objsL = MenuLeftArm.GetComponent<SpawnScrollbar>().optionalPassInObjects;
            GameObject[] objsR = MenuRightArm.GetComponent<SpawnScrollbar>().optionalPassInObjects;

            objsL[PlayerPrefs.GetInt("LeftArmIndex")].active = true;

            if (objsR[PlayerPrefs.GetInt("RightArmIndex")] != null)
                objsR[PlayerPrefs.GetInt("RightArmIndex")].active = true;
        }

        

        GameObject[] objsLA = MenuLeftArmor.GetComponent<SpawnScrollbar>().optionalPassInObjects;
        GameObject[] objsRA = MenuRightArmor.GetComponent<SpawnScrollbar>().optionalPassInObjects;

        if (objsLA[PlayerPrefs.GetInt("LeftArmorIndex")] != null)
            objsLA[PlayerPrefs.GetInt("LeftArmorIndex")].active = true;

        if (objsRA[PlayerPrefs.GetInt("RightArmorIndex")] != null)
            objsRA[PlayerPrefs.GetInt("RightArmorIndex")].active = true;

        Texture2D armourTex;
        string tex = PlayerPrefs.GetString("GearSkin", "Textures/GladiatorSkinFree/warbot-01");

        // The default path is used when no skin is saved. Setting the shared material changes
        // every renderer that uses it.
        armourTex = (Texture2D)Resources.Load(tex, typeof(Texture2D));
        BodyWithTexture.renderer.sharedMaterial.mainTexture = armourTex;
    }
	
	// Use this for initialization
	void Start () 
	{
        if (PlayerPrefs.GetInt("bOneHanded") != 0)
        {
            GameObject[] objsR = MenuRightArm.GetComponent<SpawnScrollbar>().optionalPassInObjects;
            if (objsR[PlayerPrefs.GetInt("RightArmIndex")] != null)
                objsR[PlayerPrefs.GetInt("RightArmIndex")].active = true;
        }

    }
	
	void OnDestroy()
	{
		for (int i = 0; i < animators.Length; i++)
		{
			s_animation.Remove(animators[i]);
		}
	}

	// Update is called once per frame
	void Update () 
	{
		// The timer is shared, so it counts down once a frame however many BuildPlayers run.
		if (s_nTimerFrame != Time.frameCount)
		{
			s_nTimerFrame = Time.frameCount;
			animTime -= Time.deltaTime;
		}
	}
	
	void LateUpdate () 
	{
		if(bAnimChanged)
		{
			bAnimChanged = false;
			// Only layer 0 of the first Animator is read. For a non-looping state the wait is 70%
			// of its length, so a 1.0 s clip gives 0.7 s. A looping state gives 0, which turns
			// IsPlaying false once the next Update subtracts a frame.
			if(s_animation[0].GetNextAnimatorStateInfo(0).loop == false)
			{
				animTime = s_animation[0].GetNextAnimatorStateInfo(0).length * 0.7f;
			}
			else
			{
				animTime = 0;
			}
		}
	}
	
	/// <summary>
	/// Clears each recorded bool on every Animator before setting id. It then records id and sends
	/// PlayAnimationNetwork to the root object of the first Animator.
	/// </summary>
	public static void PlayAnimation(string id)
	{
		
		foreach(Animator a in s_animation)
		{
			for(int i=0;i<changedAnimNames.Count;i++)
			{
				a.SetBool(changedAnimNames[i], false);
			}
			a.SetBool(id,true);
			
		}
		bAnimChanged = true;
		changedAnimNames.Add(id);
        s_animation[0].transform.root.gameObject.SendMessage("PlayAnimationNetwork", id);
	}
	
	/// <summary>
	/// The id is ignored; only the shared countdown decides the result.
	/// </summary>
	public static bool IsPlaying(string id)
	{
		if(animTime < 0)
		{
			return false;
		}
		return true;
	}
	
	public static void ResetAnims()
	{
		foreach(Animator a in s_animation)
		{
			
			for(int i=0;i<changedAnimNames.Count;i++)
			{
				a.SetBool(changedAnimNames[i],false);
			}
			
		}
	}
	
	/// <summary>
	/// Jumps straight to the state without setting bAnimChanged or recording the name, so the
	/// countdown and IsPlaying are unaffected.
	/// </summary>
	public static void ForcePlay(string id)
	{
		foreach(Animator a in s_animation)
		{
			for(int i=0;i<changedAnimNames.Count;i++)
			{
				a.SetBool(changedAnimNames[i],false);
			}
			a.Play(id);
		}
		
	}
	
	/// <summary>
	/// The id is unused; the speed goes to every registered Animator.
	/// </summary>
	public static void SetSpeed(string id, float speed)
	{
		foreach(Animator a in s_animation)
		{
            a.speed = speed;
		}
		
	}
	
	// IDLE animation
	public static void SetIdle(string id)
	{
		idle = id;
		// Unlike the other setters, this one plays the animation immediately.
		PlayAnimation(idle);
	}
	
	// Movement while walking
	public static void SetWalk(string w)
	{
		walk = w;
	}
	
	// Jumping animation
	public static void SetJump(string j)
	{
		jump = j;
	}
	
	//one handed sword
	// Attacking with one sword (left)
	public static void SetAttackLeft(string l)
	{
		attackL = l;
	}
	//also one handed sword
	//Attacking with one sword (right)
	public static void SetAttackRight(string r)
	{
		attackR = r;
	}
	public static void SetKick(string k)
    {
        kick = k;
    }

	public static void SetWeaponScript(WeaponAttack script)
    {
        weaponAttack = script;
    }
	
	public static void SetAttackRange(float min, float max)
    {
		attackRangeMin = min;
		attackRangeMax = max;
	}
	
}

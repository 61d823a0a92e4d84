using UnityEngine;

public class Animations : MonoBehaviour 
{
	public string idle;
	// for one handed sword
	public string attackL;
	public string attackR;
    public string kick = "kick";
	public string jump;
	public string walk;
	
	// minimum distance player has to move from initial touch position before attack animation is played
	public float attackDistanceMin;
	public float attackDistanceMax = 1.0f;
    public bool isPlayer = true;
	
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () 
	{
	}
	
	/// <summary>
	/// Only a player copies its clip names to the static BuildPlayer fields. Empty names leave the
	/// earlier value in place.
	/// </summary>
	void OnEnable()
	{
        if (isPlayer)
        {
            if (idle != string.Empty)
            {
                // SetIdle also starts the idle animation at once.
                BuildPlayer.SetIdle(idle);
            }

            if (attackL != string.Empty)
            {
                BuildPlayer.SetAttackLeft(attackL);
                // The attack range is only pushed when a left attack is set.
                BuildPlayer.SetAttackRange(attackDistanceMin, attackDistanceMax);
            }

            if (attackR != string.Empty)
            {
                BuildPlayer.SetAttackRight(attackR);

            }
            if (walk != string.Empty)
            {
                BuildPlayer.SetWalk(walk);
            }

            if (jump != string.Empty)
            {
                BuildPlayer.SetJump(jump);
            }

            if (kick != string.Empty)
            {
                BuildPlayer.SetKick(kick);
            }
        }
	}
	
	void OnDisable()
	{
	}
}

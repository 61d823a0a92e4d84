/*
 * Fills the character screen labels when it is enabled, recalculating equipment stats first so
 * damage and armor are current. Losses are derived as matches minus wins, e.g. 10 matches with 4
 * wins shows 6. Enabling and disabling are paired with the store's show and hide calls.
 */
using UnityEngine;

public class CharacterScreen : MonoBehaviour
{
	public UILabel username;
	public UILabel rank;
	public UILabel damage;
	public UILabel armor;
	public UILabel health;
	public UILabel wins;
	public UILabel loses;
	public UILabel matches;

	public CharacterStats playerStats;
	public CharacterLife playerLife;

	void OnEnable()
	{
		playerStats.CalculateStats();

		username.text = GlobalManager.username;
		rank.text = GlobalManager.ranking.ToString();

		damage.text = ((int)playerStats.damage).ToString();
		armor.text = ((int)playerStats.armor).ToString();
		health.text = ((int)playerLife.health).ToString();

		wins.text = "" + GlobalManager.wins;
		loses.text = "" + (GlobalManager.matches - GlobalManager.wins);
		matches.text = "" + GlobalManager.matches;

		InGameStore.FakeShow();
	}

	void OnDisable()
	{
		InGameStore.FakeHide();
	}
}

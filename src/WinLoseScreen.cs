/*
 * Fills the end-of-match screen each time it is enabled: the win or loss title, kills, damage
 * taken and dealt, run time, rank and money. On a win it pays out three times the BetValue
 * preference, shows the rank from GlobalManager.CalculateRank and posts wins, matches and level to
 * the rank server; on a loss the payout is 0.
 */
using UnityEngine;

public class WinLoseScreen : MonoBehaviour 
{
	public UILabel killsLabel;
	public UILabel damageTakenLabel;
	public UILabel damageDealtLabel;
	public UILabel timeLabel;
	public UILabel moneyLabel;
	public UILabel titleLabel;
	public UILabel xpLabel;
	
	public DamageSynchronizer damageStat;
	public FPSStorage timeStat;
	
	
	void OnEnable()
	{
		titleLabel.text = GameState.bPlayerWon ? Localization.Get("K_YouWin") : Localization.Get("K_YouLost");
		killsLabel.text = damageStat.nEnemiesKilled.ToString(); 
		damageTakenLabel.text = ((int)damageStat.fDamageTaken).ToString(); 
		damageDealtLabel.text = ((int)damageStat.fDamageGiven).ToString();
		
		// Truncates to whole seconds and splits into minutes, padding seconds to two digits: 125.7
		// becomes 125 and shows as 2:05.
		int seconds = ((int)timeStat.fGameRunTime);
		int minutes = 0;
		while(seconds >= 60)
		{
			seconds -= 60;
			minutes++;
		}

		timeLabel.text = minutes.ToString() + ":";
		timeLabel.text += (seconds < 10 ? "0" : string.Empty) + seconds.ToString();
		
		xpLabel.text = "0";
		
		
		float killsToCheck = damageStat.nEnemiesKilled * 200;
		float damageGivenToCheck = (damageStat.fDamageGiven / Mathf.Clamp(damageStat.fDamageTaken,1,1000000)) * 0.001f;
		float timeToCheck = 60f / timeStat.fGameRunTime;
		

		// Bet doubled plus the bet, so a bet of 50 pays 150.
		int money = (PlayerPrefs.GetInt("BetValue") * 2) + PlayerPrefs.GetInt("BetValue");
		if(GameState.bPlayerWon == false)
		{
			money = 0;
		}
		else
		{
			xpLabel.text = GlobalManager.CalculateRank().ToString();
			//Send match data to server
			var formFields = new System.Collections.Generic.Dictionary<string, string>();
			formFields["matchesWon"] = GlobalManager.wins.ToString();
			formFields["totalMatches"] = GlobalManager.matches.ToString();
			formFields["level"] = GlobalManager.rankingXP.ToString();
			StartCoroutine(GlobalManager.SendDataToServer(formFields, GlobalManager.SERVER_URL_TYPE.SERVER_RANK));
		}
		
		
		// Also called on a loss, with 0.
		GlobalManager.GainedMoney(money);
		moneyLabel.text = money.ToString();
	}
}

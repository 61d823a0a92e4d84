/// <summary>
/// Lists powerup kinds; POWERUP_MAX, valued four, equals the count before it.
/// </summary>
public enum ePowerupType
{
	POWERUP_HEALTH,
	POWERUP_SPEED,
	POWERUP_POWER,
	POWERUP_COIN,
	POWERUP_MAX
}

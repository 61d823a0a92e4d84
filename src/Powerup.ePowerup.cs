public partial class Powerup
{
	/// <summary>
	/// Indexes powerups; same order as ePowerupType.
	/// </summary>
	public enum ePowerup
	{
		ePowerupType_Health,
		ePowerupType_Speed,
		ePowerupType_Damage,
		ePowerupType_Cash
	}
}

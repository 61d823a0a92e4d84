// Stand-in for Unibill's PurchaseType (billing library not available here).
public enum PurchaseType
{
	Consumable,
	NonConsumable
}

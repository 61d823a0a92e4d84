// Stand-in for Unibill's PurchasableItem (billing library not available here): one product of the catalogue.
public class PurchasableItem
{
	public string Id;
	public string name;
	public PurchaseType PurchaseType;
	public string localizedPriceString;

	public PurchasableItem(string id, PurchaseType type, string price)
	{
		Id = id;
		name = id;
		PurchaseType = type;
		localizedPriceString = price;
	}
}

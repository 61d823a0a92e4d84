// Stand-in for Unibill's Unibiller (billing library not available here): a store that takes no payment, so no purchase
// succeeds unless a test's own call to TestCompletePurchase pays for it.
using System;
using UnityEngine;

public static class Unibiller
{
	public static event Action<UnibillState> onBillerReady;
	public static event Action<PurchasableItem> onPurchaseComplete;
	public static event Action<PurchasableItem> onPurchaseCancelled;
	public static event Action<PurchasableItem> onPurchaseFailed;
	public static event Action<PurchasableItem> onPurchaseRefunded;
	public static event Action<bool> onTransactionsRestored;

	static PurchasableItem[] catalogue =
	{
		new PurchasableItem("AdRemoval", PurchaseType.NonConsumable, "$0.99"),
		new PurchasableItem("GoldPack", PurchaseType.Consumable, "$0.99")
	};

	public static PurchasableItem[] AllNonConsumablePurchasableItems
	{
		get { return Array.FindAll(catalogue, i => i.PurchaseType == PurchaseType.NonConsumable); }
	}

	public static PurchasableItem[] AllConsumablePurchasableItems
	{
		get { return Array.FindAll(catalogue, i => i.PurchaseType == PurchaseType.Consumable); }
	}

	public static void Initialise(PurchasableItem[] items)
	{
		if (items != null) catalogue = items;
		if (onBillerReady != null) onBillerReady(UnibillState.SUCCESS);
	}

	static string s_paidId;

	public static void initiatePurchase(PurchasableItem item, string developerPayload)
	{
		if (item.Id == s_paidId)
		{
			s_paidId = null;
			if (onPurchaseComplete != null) onPurchaseComplete(item);
			return;
		}
		Debug.Log("Billing: purchase of " + item.Id + " not paid");
		if (onPurchaseFailed != null) onPurchaseFailed(item);
	}

	// The store answers a restore later, not within the call: on the next frame here.
	public static void restoreTransactions()
	{
		new GameObject("UnibillerRestore").AddComponent<RestoreAnswer>();
	}

	class RestoreAnswer : MonoBehaviour
	{
		void Update()
		{
			Destroy(gameObject);
			if (onTransactionsRestored != null) onTransactionsRestored(true);
		}
	}

	// Only a test calls this: the next purchase of that item is paid.
	public static void TestCompletePurchase(string id)
	{
		s_paidId = id;
	}
}

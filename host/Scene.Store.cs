using UnityEngine;

/// <summary>
/// Jobs 7 and 8: the in-game store (InGameStore) with its StoreButton and GoldLabel, and the
/// FreeGold button for a rewarded video. Store art comes from Resources "Store/...".
/// </summary>
public static partial class Scene
{
	public static GameObject store, storeButton, goldLabel, freeGold;

	static partial void BuildStore()
	{
		// GUIManager plays its AudioSource on every MyButton press (the store's cells are MyButtons).
		GameObject.Find("GUIManager").AddComponent<AudioSource>();

		goldLabel = Obj("GoldLabel");
		goldLabel.AddComponent<GoldLabel>().gold = goldLabel.AddComponent<UILabel>();

		store = Obj("InGameStore");
		InGameStore s = store.AddComponent<InGameStore>();
		s.titleFontLarge = new Font();
		s.titleFontSmall = new Font();
		s.fontLarge = new Font();
		s.style = Style();
		s.defaultStoreButtonBG = Tex("Store/itemHeader");
		s.storeBG = Tex("Store/background");
		s.adTexture = Tex("Store/ad");
		s.transparentBG = Tex("Store/faded");
		s.spinIcon = Tex("Store/spin");
		s.purchaseComplete = Tex("Store/purchaseComplete");
		s.nextTexture = Tex("Store/next");
		s.prevTexture = Tex("Store/prev");
		s.buttonBG = Tex("Store/button");
		s.storeItemTexture = Tex("Store/item");
		s.closeTexture = Tex("Store/close");
		s.closeButtonSize = new Vector2(0.1f, 0.1f);
		s.goldAmounts = new int[] { 10000 };
		s.goldStrings = new string[] { "10000 Gold" };
		s.goldTextures = new Texture2D[] { Tex("Store/GoldPack") };
		s.goldPref = new string[] { "GoldPack" };
		s.skinPackTexture = Tex("Store/GladiatorSkinPack1");
		s.healthUpgradeTexture = Tex("Store/health");
		s.speedUpgradeTexture = Tex("Store/speed");
		s.jetpackTexture = Tex("Store/jetpack");
		// The skin strip's one locked folder is GladiatorSkinPack1, the "Skin Pack" InitStore sells
		// itself; further packs would be listed here.
		s.skinPackPrefNames = new string[0];
		s.skinPackStoreNames = new string[0];
		s.skinPackTextures = new Texture2D[0];
		// In step with the billing stand-in's catalogue: AdRemoval (non-consumable), GoldPack (consumable).
		s.nonConsumableImages = new Texture2D[] { Tex("Store/AdRemoval") };
		s.nonConsumableFunctions = new string[] { "BoughtAdRemoval" };
		s.nonConsumableValues = new int[] { 0 };
		s.consumableImages = new Texture2D[] { Tex("Store/GoldPack") };
		s.consumableFunctions = new string[] { "BoughtGold" };
		s.consumableValues = new int[] { 10000 };
		// The menu's gold label steps aside while the store shows its own.
		s.turnOn = new GameObject[0];
		s.turnOff = new GameObject[] { goldLabel };

		storeButton = Obj("StoreButton");
		Button2D(storeButton, 250, 400, 70, 70);
		storeButton.AddComponent<StoreButton>();

		freeGold = Obj("FreeGold");
		Button2D(freeGold, 330, 400, 70, 70);
		freeGold.AddComponent<FreeGold>();
	}
}

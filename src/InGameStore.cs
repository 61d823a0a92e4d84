/*
 * Runs a paged shop overlay that sells gold-priced unlocks and upgrades as well as real-money
 * items through Unibiller, and slides it onto and off the screen. Start copies inspector values
 * into static fields, computes the layout and starts InitStore, which builds one tile per item
 * into two lists, storeItems and masterButtons, that share indexes. A tile click calls a Purchase*
 * handler; it starts the purchase, locks further purchases and stores a Bought* callback plus the
 * clicked button. The popup timer in doUpdate then runs that callback, which updates the player's
 * progress and removes or relabels the tile. Show and Hide register or unregister the GUI items
 * and set updateFunc to a transition that moves every element by showTime. Almost all state is
 * static and is shared by every instance.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class InGameStore : MonoBehaviour
{
	public Font titleFontLarge;
	public Font titleFontSmall;

	/// <summary>
	/// Full-size background button for the store panel. Its handler, EmptyButtonFunction, only
	/// reports the click. UpdateTransition moves it along with the rest of the panel.
	/// </summary>
	static MyButton backgroundTexButton;

	public Texture2D defaultStoreButtonBG;
	/// <summary>
	/// Seconds the success popup stays up, copied into fPurchaseLabelLife by ItemSuccess. doUpdate
	/// fades the popup in during the first part and out during the last 0.5 s. The fail time below
	/// works the same way.
	/// </summary>
	static float PURCHASE_SUCCESS_SHOW_TIME = 1.0f;
	static float PURCHASE_FAIL_SHOW_TIME = 2f;
	public Texture2D storeBG;

	/// <summary>
	/// Holds the Bought* method set by the last Purchase* handler. doUpdate invokes it once the
	/// success popup timer runs out, so only one purchase can be pending at a time.
	/// </summary>
	private delegate void GlobalSuccessCallbackDelegate();
	static GlobalSuccessCallbackDelegate GlobalSuccessCallback;
	private static string GlobalFailText;
	/// <summary>
	/// Method name that PurchasedCallback passes to SendMessage. It is taken from the
	/// functionToCall of the in-app item that was clicked.
	/// </summary>
	private static string GlobalSuccessCallbackFunctionName;
	/// <summary>
	/// The tile button of the purchase in progress; Bought* methods read its userData. The layout
	/// is [0] the store item, [1] its MasterStoreItem, [2] an int value (gold amount, weapon or
	/// armor index, or upgrade level), and [3] a pref name where one was given.
	/// </summary>
	private MyButton globalPurchasedButton;

	public Texture2D adTexture;
	public Texture2D transparentBG;
	public Texture2D spinIcon;
    public Font fontLarge;
	public GUIStyle style;
	public Texture2D purchaseComplete;
	public Texture2D nextTexture;
	public Texture2D prevTexture;
	public Texture2D buttonBG;
	/// <summary>
	/// storeItems and masterButtons are parallel: index n in one is the same tile as index n in the
	/// other. RemovGUIItems and PurchaseSuccess depend on this, so add to and remove from both
	/// together.
	/// </summary>
	static ArrayList storeItems = new ArrayList();

	static ArrayList masterButtons = new ArrayList();

	public Texture2D storeItemTexture;
	static Texture2D storeItemBG;
	static Texture2D s_defaultStoreButtonBG;
	static float storeItemTitleHeight;


	/// <summary>
	/// The grid holds 4 columns by 2 rows, which gives 8 tiles per page. Paging, layout and
	/// gridline counts are all derived from these two values.
	/// </summary>
	static int maxItemsX = 4;
	static int maxItemsY = 2;

	//store items will be one of these
	public Texture2D[] goldTextures;
	public int[] goldAmounts;
	public string[] goldStrings;
	static Texture2D[] s_goldTextures;
	static int[] s_goldAmounts;
	static string[] s_goldStrings;
	/// <summary>
	/// Sized from the screen when the class is first loaded. Start then recomputes this rect and
	/// the layout rects derived from it, before InitStore uses any of them.
	/// </summary>
	static Rect storeBoundary = new Rect(0.0f, 0.0f, Screen.width, Screen.height);
	public Texture2D skinPackTexture;
	public Texture2D healthUpgradeTexture;
	public Texture2D speedUpgradeTexture;
	public string[] goldPref;

	public Texture2D closeTexture;
	public Vector2 closeButtonSize;
	static MyButton closeButton;
	static MyLabel goldLabel;
	static MyButton restoreButton;
	private static Texture2D completePopupTex;
	private static UnityEngine.GUIStyle globalStyle;
	static MyLabel storeTitle;
	static Rect storeTitleArea = new Rect(storeBoundary.x, storeBoundary.y, storeBoundary.width, storeBoundary.height * 0.1f);
	static Rect storeInsideArea = new Rect(storeBoundary.x + storeBoundary.width * 0.05f, storeTitleArea.y, 0, 0);
	public float maxAlphaBG = 0.5f;
	static float spinAngle = 0.0f;
	static float fAlpha = 0.0f;
	/// <summary>
	/// These two flags select which popup doUpdate counts down and which one LateOnGUI draws.
	/// </summary>
	static bool bDisplayPurchaseSuccess = false;
	static bool bDisplayPurchaseFail = false;
	/// <summary>
	/// Countdown in seconds for the popup currently showing. ItemSuccess or ItemFail sets it, and
	/// doUpdate subtracts the frame time until it drops below zero.
	/// </summary>
	static float fPurchaseLabelLife = 1.0f;
	static Rect storeItemSize = new Rect(storeBoundary.x, storeBoundary.y, storeBoundary.width / maxItemsX, storeBoundary.height / maxItemsY);
	/// <summary>
	/// Purchase lock. It goes false when a purchase or restore starts, which makes LateOnGUI dim
	/// the screen and draw the spinner. It goes true again when a popup expires in doUpdate, or
	/// when restoreTransactionsComplete runs.
	/// </summary>
	static bool bCanDoInApp = true;

	static float fontHeight = 0.0f;
	static Font titleFont;
	static Color labelColor = new Color(1.0f, 0.5f, 0.0f, 1.0f);
	/// <summary>
	/// Passed as the texture for text-only buttons and labels.
	/// </summary>
	static Texture2D nullTexture = null;

	/// <summary>
	/// Zero-based page being shown. Its first tile index is nStorePageIndex * 8, so page 1 starts
	/// at tile 8.
	/// </summary>
	static int nStorePageIndex = 0;
	/// <summary>
	/// Indexed in step with Unibiller.AllNonConsumablePurchasableItems and
	/// AllConsumablePurchasableItems. Each array must be at least as long as the matching item
	/// list, or InitStore will index past its end.
	/// </summary>
	public Texture2D[] nonConsumableImages;
	public Texture2D[] consumableImages;
	public string[] nonConsumableFunctions;
	public string[] consumableFunctions;
	public int[] nonConsumableValues;
	public int[] consumableValues;
	/// <summary>
	/// Filled by InitStore with the non-consumable entries first and then the consumable ones, at
	/// the same indexes as purchaseItems.
	/// </summary>
	List<Texture2D> purchaseImages = new List<Texture2D>();
	List<string> purchaseFunctions = new List<string>();
	List<int> purchaseValues = new List<int>();

	/// <summary>
	/// Gridline labels. storeLineSeparatorH holds maxItemsX + 1 thin strips spaced along x at the
	/// column borders, and storeLineSeparatorV holds maxItemsY + 1 strips spaced along y at the row
	/// borders.
	/// </summary>
	static ArrayList storeLineSeparatorH = new ArrayList();
	static ArrayList storeLineSeparatorV = new ArrayList();
	/// <summary>
	/// Gridline thickness is a quarter of fontHeight: 4 px with fontHeight 16, 2.5 px with
	/// fontHeight 10.
	/// </summary>
	static Vector2 gridlineSize;

	/// <summary>
	/// Three parallel arrays. InitStore offers one 20000-gold tile for each pref name that is not
	/// unlocked, using the store name and texture at the same index.
	/// </summary>
	public string[] skinPackPrefNames;
	public string[] skinPackStoreNames;
	public Texture2D[] skinPackTextures;

	public Texture2D jetpackTexture;
	public GameObject skinLoader;
	/// <summary>
	/// Set by OnBillingReady. PurchaseGold and PurchaseAdRemoval require it; the gold-priced
	/// handlers do not check it.
	/// </summary>
	public static bool bBillingSupported = false;

	/// <summary>
	/// Show activates everything in turnOn and deactivates everything in turnOff; Hide does the
	/// reverse.
	/// </summary>
	public GameObject[] turnOn;
	public GameObject[] turnOff;
	static GameObject[] s_turnOn;
	static GameObject[] s_turnOff;
	/// <summary>
	/// Every Unibiller item, non-consumables followed by consumables, built at the start of
	/// InitStore.
	/// </summary>
	private PurchasableItem[] purchaseItems;


	/// <summary>
	/// Sets only the visibility flags. No GUI items are registered and no transition starts, but
	/// GetIsHidden reports false and doUpdate treats the store as shown.
	/// </summary>
	static public void FakeShow()
	{
		isBeingShown = true;
		bHidden = false;
	}

	/// <summary>
	/// Clears the same two flags that FakeShow sets, again without touching GUI items or
	/// transitions.
	/// </summary>
	static public void FakeHide()
	{
		isBeingShown = false;
		bHidden = true;
	}

	/// <summary>
	/// Pulse for the page arrows. arrowTimer bounces between 0.5 and 1.5 at one unit per second and
	/// is written to the arrows' alpha. From its initial 0 it is clamped to 0.5 on the first
	/// update, which flips the direction twice before it starts rising.
	/// </summary>
	float arrowTimer = 0.0f;
	float arrowMax = 1.5f;
	float arrowMin = 0.5f;
	float arrowTimerMult = 1.0f;
	static MyButton nextButton;
	static MyButton prevButton;
	/// <summary>
	/// Start must finish before InitStore, Show or Hide run, because they read the statics copied
	/// here, such as s_turnOn and storeBoundary. InitStore is only started at the end of this
	/// method.
	/// </summary>
	void Start()
	{
		s_turnOn = turnOn;
		s_turnOff = turnOff;
		s_ShowTransition = ShowTransition;
		s_HideTransition = HideTransition;
		storeItemBG = storeItemTexture;
		s_defaultStoreButtonBG = defaultStoreButtonBG;
		s_goldAmounts = goldAmounts;
		s_goldTextures = goldTextures;
		s_goldStrings = goldStrings;
		// Keeps this object alive across scene loads, so the static tile lists and the doUpdate
		// registration persist.
		DontDestroyOnLoad(this);
		globalStyle = style;
		fadedBG = transparentBG;
		spinImage = spinIcon;
		completePopupTex = purchaseComplete;
		titleFont = titleFontSmall;
        // Screens wider than 480 px get the large title font, the large style font and a
        // fontHeight of 16 instead of 10. fontHeight is the unit used for tile header rows.
        if (Screen.width > 480)
        {
            titleFont = titleFontLarge;
        }
		fontHeight = 10;
        if (Screen.width > 480)
        {
            fontHeight = 16;
            style.font = fontLarge;
        }
		styleFont = style.font;

		// The distance every element travels during a transition: one full screen.
		transitionSize = new Vector2(Screen.width, Screen.height);
		// The rest position is offset by transitionSize * showDir, so with showDir (0,-1) the
		// panel starts one screen above. On a 1280x720 screen the boundary is x 128, y 21.6-720 =
		// -698.4, 1024x576. The inside area is then x 179.2, y -612, 921.6x460.8, and each tile is
		// 230.4x230.4.
		storeBoundary = new Rect(Screen.width * 0.1f + transitionSize.x * showDir.x, Screen.height * 0.03f + transitionSize.y * showDir.y, Screen.width * 0.8f, Screen.height * 0.8f);
		storeTitleArea = new Rect((storeBoundary.x + storeBoundary.width / 2) - storeBoundary.width * 0.2f, storeBoundary.y, storeBoundary.width * 0.4f, storeBoundary.height * 0.1f);
		storeInsideArea = new Rect(storeBoundary.x + storeBoundary.width * 0.05f, storeTitleArea.y + storeTitleArea.height + storeBoundary.height * 0.05f, 0, 0);
		storeInsideArea.width = storeBoundary.width - (storeBoundary.width * 0.1f);
		storeInsideArea.height = storeBoundary.height - (storeTitleArea.height) - (storeBoundary.height * 0.1f);
		storeItemSize = new Rect(storeInsideArea.x, storeInsideArea.y, storeInsideArea.width / maxItemsX, storeInsideArea.height / maxItemsY);
		gridlineSize = new Vector2(fontHeight * 0.25f, fontHeight * 0.25f);
		storeItemTitleHeight = storeItemSize.height * 0.25f;
		// The text is rebuilt every frame in doUpdate. UpdateTransition moves this label into the
		// title band, at the left.
		goldLabel = new MyLabel(new Rect(storeInsideArea.x, storeInsideArea.y, storeInsideArea.width * 0.25f, storeInsideArea.height * 0.1f), " Gold: " + GlobalManager.GetGold(), new Color(1.0f, 0.5f, 0.0f, 1.0f));
		restoreButton = new MyButton(new Rect(storeInsideArea.x + storeInsideArea.width * 0.75f, storeInsideArea.y, storeInsideArea.width * 0.25f, storeInsideArea.height * 0.1f), Localization.Get("K_Restore"), false, false, buttonBG, RestoreTransactions, new ArrayList());
		// Both dimensions are scaled by storeBoundary.width, so equal closeButtonSize components
		// give a square button. UpdateTransition repositions it over the top-right corner.
		closeButton = new MyButton(new Rect(storeBoundary.x + storeInsideArea.width * (1.0f - closeButtonSize.x), storeBoundary.y, storeBoundary.width * closeButtonSize.x, storeBoundary.width * closeButtonSize.y), string.Empty, false, false, closeTexture, HideFunc, new ArrayList());

		// The handlers are attached before Unibiller.Initialise is called. onTransactionsRestored
		// gets two handlers; restoreTransactionsComplete is the one that lifts the purchase lock
		// set by RestoreTransactions.
		Unibiller.onBillerReady += OnBillingReady;
		Unibiller.onPurchaseCancelled += PurchaseCancelled;
		Unibiller.onPurchaseComplete += PurchaseSuccess;
		Unibiller.onPurchaseFailed += PurchaseFailed;
		Unibiller.onPurchaseRefunded += PurchaseRefunded;
		Unibiller.onTransactionsRestored += PurchaseRestored;
		Unibiller.onTransactionsRestored += restoreTransactionsComplete;

        // Tile building is deferred to a coroutine. It waits 0.2 s before reading Unibiller's item
        // lists.
        Unibiller.Initialise(null);
		StartCoroutine(InitStore());
	}

	private void HideFunc(MyButton e)
	{
		Hide();
	}

	/// <summary>
	/// Detaches the per-frame doUpdate that InitStore attached to GlobalManager.doGUIUpdate.
	/// </summary>
	private void OnDestroy()
	{
		GlobalManager.doGUIUpdate -= doUpdate;
	}
	//All button functions are empty so they get eaten by 
	//the viewport and not slash when clicking what is 
	//not a button
	void EmptyButtonFunction(MyButton e)
	{
		GlobalManager.ClickedGUIElement();
		MenuRoot.MenuItemClicked();
	}

	/// <summary>
	/// In-app handler that also requires bBillingSupported. It reports the click to GlobalManager
	/// and MenuRoot whether or not a purchase starts.
	/// </summary>
	void PurchaseAdRemoval(MyButton e)
	{
		if (CanPurchase() && bBillingSupported)
		{
			//add purchasing items
			InGameStore.InAppPurchase item = (InGameStore.InAppPurchase)e.userData[0];
			item.TryPurchase();
			bCanDoInApp = false;
			GlobalSuccessCallback = BoughtAdRemoval;
			globalPurchasedButton = e;
		}
		GlobalManager.ClickedGUIElement();
		MenuRoot.MenuItemClicked();
	}

	/// <summary>
	/// Runs from doUpdate after the success popup ends. RemoveGUIItems has to come before the list
	/// removal, because it unregisters the current page by index. Afterward, later tiles shift down
	/// one place, so ShowGUIItems registers the new page contents and ShowTransition repositions
	/// them.
	/// </summary>
	void BoughtAdRemoval()
	{
		InGameStore.InAppPurchase storeItem = (InGameStore.InAppPurchase)globalPurchasedButton.userData[0];
		MasterStoreItem storebutton = (MasterStoreItem)globalPurchasedButton.userData[1];

		RemoveGUIItems();
		GlobalManager.RemoveAd();
		RemoveInAppStoreItemWithButton(storeItem, storebutton);
		ShowGUIItems();
		ShowTransition();
	}

	/// <summary>
	/// Sets the LoadSkin pref to 1, activates skinLoader, and then drops the tile using the same
	/// remove, re-add and relayout sequence.
	/// </summary>
	void BoughtSkinLoader()
	{
		InGameStore.InAppPurchase storeItem = (InGameStore.InAppPurchase)globalPurchasedButton.userData[0];
		MasterStoreItem storebutton = (MasterStoreItem)globalPurchasedButton.userData[1];

		RemoveGUIItems();
		PlayerPrefs.SetInt("LoadSkin", 1);
		skinLoader.SetActive(true);
		RemoveInAppStoreItemWithButton(storeItem, storebutton);
		ShowGUIItems();
		ShowTransition();
	}

	void PurchaseGold(MyButton e)
	{
		if (CanPurchase() && bBillingSupported)
		{
			//add purchasing items
			InGameStore.InAppPurchase item = (InGameStore.InAppPurchase)e.userData[0];
			item.TryPurchase();
			bCanDoInApp = false;
			GlobalSuccessCallback = BoughtGold;
			globalPurchasedButton = e;
		}
		GlobalManager.ClickedGUIElement();
		MenuRoot.MenuItemClicked();
	}

	/// <summary>
	/// Consumable gold pack. It only credits userData[2] gold through GlobalManager.BoughtGold and
	/// keeps the tile, so the pack can be bought again.
	/// </summary>
	void BoughtGold()
	{
		InGameStore.InAppPurchase storeItem = (InGameStore.InAppPurchase)globalPurchasedButton.userData[0];
		MasterStoreItem storebutton = (MasterStoreItem)globalPurchasedButton.userData[1];
		int nGold = (int)globalPurchasedButton.userData[2];

		GlobalManager.BoughtGold(nGold);
	}

	/// <summary>
	/// Gold-priced handler. StoreItem.TryPurchase settles at once and may already have started the
	/// success or fail popup. Assigning GlobalSuccessCallback afterward still works, because the
	/// callback only runs when the popup expires in a later doUpdate.
	/// </summary>
	void PurchaseWeapon(MyButton e)
	{
		if (CanPurchase())
		{
			//add purchasing items
			InGameStore.StoreItem item = (InGameStore.StoreItem)e.userData[0];
			item.TryPurchase();
			bCanDoInApp = false;
			GlobalSuccessCallback = BoughtWeapon;
			globalPurchasedButton = e;
		}
		GlobalManager.ClickedGUIElement();
		MenuRoot.MenuItemClicked();
	}

	/// <summary>
	/// userData[2] is the weapon index and userData[3] its unlock pref name; both are passed to
	/// GlobalManager before the tile is removed.
	/// </summary>
	void BoughtWeapon()
	{
		InGameStore.StoreItem storeItem = (InGameStore.StoreItem)globalPurchasedButton.userData[0];
		MasterStoreItem storebutton = (MasterStoreItem)globalPurchasedButton.userData[1];
		int nWeapon = (int)globalPurchasedButton.userData[2];
		string sPlayerPref = (string)globalPurchasedButton.userData[3];

		RemoveGUIItems();

		GlobalManager.BoughtWeapon(sPlayerPref, nWeapon);
		GlobalManager.Unlocked(sPlayerPref);

		RemoveStoreItemWithButton(storeItem, storebutton);
		ShowGUIItems();
		ShowTransition();
	}

	void PurchaseWeaponUpgrade(MyButton e)
	{
		if (CanPurchase())
		{
			//add purchasing items
			InGameStore.StoreItem item = (InGameStore.StoreItem)e.userData[0];
			item.TryPurchase();
			bCanDoInApp = false;
			GlobalSuccessCallback = BoughtWeaponUpgrade;
			globalPurchasedButton = e;
		}
		GlobalManager.ClickedGUIElement();
		MenuRoot.MenuItemClicked();
	}

	/// <summary>
	/// The first purchase of a locked weapon only unlocks it; later purchases raise its upgrade
	/// level. The tile is removed once the level reaches max - 1. For example, with a max of 5 it
	/// goes at level 4; otherwise it is relabeled for the next level.
	/// </summary>
	void BoughtWeaponUpgrade()
	{
		InGameStore.StoreItem storeItem = (InGameStore.StoreItem)globalPurchasedButton.userData[0];
		MasterStoreItem storebutton = (MasterStoreItem)globalPurchasedButton.userData[1];
		int nWeapon = (int)globalPurchasedButton.userData[2];
		string sPlayerPref = (string)globalPurchasedButton.userData[3];

		RemoveGUIItems();
		// A weapon that is still locked is sold at its full base price, and buying it unlocks the
		// weapon without raising the level.
		if (!GlobalManager.IsUnlocked(string.Empty, GlobalManager.weaponUpgradePlayerPrefs[nWeapon]))
		{
			GlobalManager.Unlocked(GlobalManager.weaponUpgradePlayerPrefs[nWeapon]);
		}
		else
		{
			GlobalManager.PurchaseWeaponUpgrade(nWeapon);
		}

		if (GlobalManager.GetWeaponUpgradeLevel(nWeapon) >= GlobalManager.GetWeaponMaxUpgradeLevel() - 1)
		{
			RemoveStoreItemWithButton(storeItem, storebutton);
		}
		else
		{
			ChangeWeaponUpgradeEntry(nWeapon, GlobalManager.GetWeaponUpgradeLevel(nWeapon), storeItem, storebutton);
		}
		ShowGUIItems();
		ShowTransition();
	}

	void PurchaseArmorUpgrade(MyButton e)
	{
		if (CanPurchase())
		{
			//add purchasing items
			InGameStore.StoreItem item = (InGameStore.StoreItem)e.userData[0];
			item.TryPurchase();
			bCanDoInApp = false;
			GlobalSuccessCallback = BoughtArmorUpgrade;
			globalPurchasedButton = e;
		}
		GlobalManager.ClickedGUIElement();
		MenuRoot.MenuItemClicked();
	}

	/// <summary>
	/// Same flow as weapon upgrades without the unlock step. Each purchase raises the armor level
	/// at userData[2], and the tile is relabeled or removed by the same max - 1 rule.
	/// </summary>
	void BoughtArmorUpgrade()
	{
		InGameStore.StoreItem storeItem = (InGameStore.StoreItem)globalPurchasedButton.userData[0];
		MasterStoreItem storebutton = (MasterStoreItem)globalPurchasedButton.userData[1];
		int nArmor = (int)globalPurchasedButton.userData[2];
		string sPlayerPref = (string)globalPurchasedButton.userData[3];

		RemoveGUIItems();

		GlobalManager.PurchaseArmorUpgrade(nArmor);

		if (GlobalManager.GetArmorUpgradeLevel(nArmor) >= GlobalManager.GetArmorMaxUpgradeLevel() - 1)
		{
			RemoveStoreItemWithButton(storeItem, storebutton);
		}
		else
		{
			ChangeArmorUpgradeEntry(nArmor, GlobalManager.GetArmorUpgradeLevel(nArmor), storeItem, storebutton);
		}
		ShowGUIItems();
		ShowTransition();
	}

	void PurchaseHealthUpgrade(MyButton e)
	{
		if (CanPurchase())
		{
			//add purchasing items
			InGameStore.StoreItem item = (InGameStore.StoreItem)e.userData[0];
			item.TryPurchase();
			bCanDoInApp = false;
			GlobalSuccessCallback = BoughtHealthUpgrade;
			globalPurchasedButton = e;
		}
		GlobalManager.ClickedGUIElement();
		MenuRoot.MenuItemClicked();
	}

	/// <summary>
	/// Health uses a single global level rather than a per-item index. With healthUpgrades of
	/// length 5, buying at level 3 reaches level 4 and removes the tile; buying at a lower level
	/// relabels it for the next step.
	/// </summary>
	void BoughtHealthUpgrade()
	{
		InGameStore.StoreItem storeItem = (InGameStore.StoreItem)globalPurchasedButton.userData[0];
		MasterStoreItem storebutton = (MasterStoreItem)globalPurchasedButton.userData[1];
		int nHealthUpgrade = (int)globalPurchasedButton.userData[2];

		RemoveGUIItems();

		// Passes the target level, one above the current one.
		GlobalManager.PurchaseHealthUpgrade(GlobalManager.GetHealthUpgradeLevel() + 1);


		if (GlobalManager.GetHealthUpgradeLevel() >= GlobalManager.healthUpgrades.Length - 1)
		{
			RemoveStoreItemWithButton(storeItem, storebutton);
		}
		else
		{
			ChangeHealthUpgradeEntry(GlobalManager.GetHealthUpgradeLevel(), GlobalManager.GetHealthUpgradeLevel() + 1, storeItem, storebutton);
		}
		ShowGUIItems();
		ShowTransition();
	}

	void PurchaseSpeedUpgrade(MyButton e)
	{
		if (CanPurchase())
		{
			//add purchasing items
			InGameStore.StoreItem item = (InGameStore.StoreItem)e.userData[0];
			item.TryPurchase();
			bCanDoInApp = false;
			GlobalSuccessCallback = BoughtSpeedUpgrade;
			globalPurchasedButton = e;

		}
		GlobalManager.ClickedGUIElement();
		MenuRoot.MenuItemClicked();
	}

	/// <summary>
	/// Same scheme as health, using GlobalManager.speedUpgrades for the cap and
	/// ChangeSpeedUpgradeEntry for the relabel.
	/// </summary>
	void BoughtSpeedUpgrade()
	{
		InGameStore.StoreItem storeItem = (InGameStore.StoreItem)globalPurchasedButton.userData[0];
		MasterStoreItem storebutton = (MasterStoreItem)globalPurchasedButton.userData[1];

		RemoveGUIItems();

		GlobalManager.PurchaseSpeedUpgrade(GlobalManager.GetSpeedUpgradeLevel() + 1);


		if (GlobalManager.GetSpeedUpgradeLevel() >= GlobalManager.speedUpgrades.Length - 1)
		{
			RemoveStoreItemWithButton(storeItem, storebutton);
		}
		else
		{
			ChangeSpeedUpgradeEntry(GlobalManager.GetSpeedUpgradeLevel(), GlobalManager.GetSpeedUpgradeLevel() + 1, storeItem, storebutton);
		}
		ShowGUIItems();
		ShowTransition();
	}

	void PurchaseSkinPack(MyButton e)
	{
		if (CanPurchase())
		{
			//add purchasing items
			InGameStore.StoreItem item = (InGameStore.StoreItem)e.userData[0];
			item.TryPurchase();
			bCanDoInApp = false;
			GlobalSuccessCallback = BoughtSkinPack;
			globalPurchasedButton = e;

		}
		GlobalManager.ClickedGUIElement();
		MenuRoot.MenuItemClicked();
	}

	/// <summary>
	/// Shared by the GladiatorSkinPack1 tile and every extra skin-pack tile. StoreItem.Success has
	/// already set that item's pref to 1 before this runs.
	/// </summary>
	void BoughtSkinPack()
	{
		InGameStore.StoreItem storeItem = (InGameStore.StoreItem)globalPurchasedButton.userData[0];
		MasterStoreItem storebutton = (MasterStoreItem)globalPurchasedButton.userData[1];

		RemoveGUIItems();

		GlobalManager.BoughtSkinPack();
		RemoveStoreItemWithButton(storeItem, storebutton);

		ShowGUIItems();
		ShowTransition();
	}

	void PurchaseJetpack(MyButton e)
	{
		if (CanPurchase())
		{
			//add purchasing items
			InGameStore.StoreItem item = (InGameStore.StoreItem)e.userData[0];
			item.TryPurchase();
			bCanDoInApp = false;
			GlobalSuccessCallback = BoughtJetpack;
			globalPurchasedButton = e;
		}
		GlobalManager.ClickedGUIElement();
		MenuRoot.MenuItemClicked();
	}

	void BoughtJetpack()
	{
		InGameStore.StoreItem storeItem = (InGameStore.StoreItem)globalPurchasedButton.userData[0];
		MasterStoreItem storebutton = (MasterStoreItem)globalPurchasedButton.userData[1];

		RemoveGUIItems();

		GlobalManager.JetpackBought();
		RemoveStoreItemWithButton(storeItem, storebutton);

		ShowGUIItems();
		ShowTransition();

	}

	/// <summary>
	/// Fired through the static success event that every store item shares. Repeated calls leave
	/// the same state, so it does not matter how many times it was registered.
	/// </summary>
	static void ItemSuccess()
	{
		bDisplayPurchaseSuccess = true;
		fPurchaseLabelLife = PURCHASE_SUCCESS_SHOW_TIME;
	}

	/// <summary>
	/// Starts the 2 s fail popup. No callback runs when it ends; doUpdate only lifts the purchase
	/// lock.
	/// </summary>
	static void ItemFail()
	{
		bDisplayPurchaseFail = true;
		fPurchaseLabelLife = PURCHASE_FAIL_SHOW_TIME;
	}


	/// <summary>
	/// Handler for every tile built from a Unibiller item. The method name stored here is invoked
	/// later by PurchasedCallback, after the success popup ends.
	/// </summary>
	void PurchasedStoreItem(MyButton e)
	{
		if (CanPurchase())
		{
			InGameStore.InAppPurchase storeItem = (InGameStore.InAppPurchase)e.userData[0];
			storeItem.TryPurchase();

			bCanDoInApp = false;
			GlobalSuccessCallbackFunctionName = storeItem.functionToCall;
			GlobalSuccessCallback = PurchasedCallback;
			globalPurchasedButton = e;
		}
		GlobalManager.ClickedGUIElement();
		MenuRoot.MenuItemClicked();
	}

	/// <summary>
	/// SendMessage calls the named method on components of this GameObject, so functionToCall must
	/// match a method name such as one of the Bought* methods.
	/// </summary>
	void PurchasedCallback()
	{
		gameObject.SendMessage(GlobalSuccessCallbackFunctionName);
	}

	static bool CanPurchase()
	{
		return bCanDoInApp;
	}

	void BoughtUnlockAll()
	{
		InGameStore.StoreItem storeItem = (InGameStore.StoreItem)globalPurchasedButton.userData[0];
		MasterStoreItem storebutton = (MasterStoreItem)globalPurchasedButton.userData[1];

		RemoveGUIItems();

		GlobalManager.RemoveAd();
		RemoveStoreItemWithButton(storeItem, storebutton);
		ShowGUIItems();
		ShowTransition();

	}

	/// <summary>
	/// Both SUCCESS and SUCCESS_WITH_ERRORS count as billing available; every other state turns it
	/// off.
	/// </summary>
	void OnBillingReady(UnibillState state)
	{
		print("billing ready: " + state);
		if ((state == UnibillState.SUCCESS) || (state == UnibillState.SUCCESS_WITH_ERRORS))
		{
			bBillingSupported = true;
		}
		else
		{
			bBillingSupported = false;
		}
	}

	/// <summary>
	/// Looks up the in-app tile whose Unibiller Id matches and forwards the cancel to it, which
	/// raises the fail popup through DoFail.
	/// </summary>
	void PurchaseCancelled(PurchasableItem purchaseItem)
	{
		print("purchase cancelled: " + purchaseItem.Id);
		for (int i = 0; i < storeItems.Count; ++i)
		{
			InGameStore.InAppPurchase item = (InGameStore.InAppPurchase)storeItems[i];
			MasterStoreItem button = (MasterStoreItem)masterButtons[i];
			if (item.item.Id == purchaseItem.Id)
			{
				item.PurchaseCancelled(purchaseItem);
				--i;
				break;
			}
		}
	}

	void PurchaseFailed(PurchasableItem purchaseItem)
	{
		print("purchase failed: " + purchaseItem.Id);
		for (int i = 0; i < storeItems.Count; ++i)
		{
			InGameStore.InAppPurchase item = (InGameStore.InAppPurchase)storeItems[i];
			MasterStoreItem button = (MasterStoreItem)masterButtons[i];
			if (item.item.Id == purchaseItem.Id)
			{
				item.PurchaseFailed(purchaseItem);
				--i;
				break;
			}
		}
	}

	void PurchaseRefunded(PurchasableItem purchaseitem)
	{
		print("purchase refunded: " + purchaseitem.Id);
	}

	void PurchaseRestored(bool b)
	{
		print("purchase restored: " + b);
	}


	/// <summary>
	/// Builds every tile in a fixed order, which sets its grid position: in-app items, health,
	/// speed, jetpack, skin pack, extra skin packs, then one tile per weapon and per armor. Each
	/// tile is a MasterStoreItem: a full-tile button carrying userData, a header background button,
	/// and labels. Keep the name label first and the stats label second, because Change*Entry reads
	/// otherLabels[0] and [1].
	/// </summary>
	IEnumerator InitStore()
	{
		yield return new WaitForSeconds(0.2f);
		purchaseItems = new PurchasableItem[Unibiller.AllNonConsumablePurchasableItems.Length + Unibiller.AllConsumablePurchasableItems.Length];
		for (int i = 0; i < Unibiller.AllNonConsumablePurchasableItems.Length; ++i)
		{
			// purchaseImages.Count is the number of entries added so far, so it works as the next
			// free slot. With 2 non-consumables and 3 consumables, the slots filled are 0 and 1,
			// then 2, 3 and 4.
			purchaseItems[purchaseImages.Count] = Unibiller.AllNonConsumablePurchasableItems[i];
			purchaseImages.Add(nonConsumableImages[i]);
			purchaseFunctions.Add(nonConsumableFunctions[i]);
			purchaseValues.Add(nonConsumableValues[i]);
		}
		for (int i = 0; i < Unibiller.AllConsumablePurchasableItems.Length; ++i)
		{
			purchaseItems[purchaseImages.Count] = Unibiller.AllConsumablePurchasableItems[i];
			purchaseImages.Add(consumableImages[i]);
			purchaseFunctions.Add(consumableFunctions[i]);
			purchaseValues.Add(consumableValues[i]);
		}
		// Per-frame updates begin here, after the purchase lists are merged. No yield follows, so
		// the rest of the layout is finished before the next frame's doUpdate.
		GlobalManager.doGUIUpdate += doUpdate;

		backgroundTexButton = new MyButton(
			storeBoundary,
			string.Empty,
			false,
			false,
			storeBG,
			EmptyButtonFunction,
			new ArrayList(new object[] { 0 }));

		// maxItemsX + 1 = 5 strips at the column borders, each one tile-area high plus a gridline.
		// The next loop adds maxItemsY + 1 = 3 strips at the row borders.
		for (int i = 0; i < maxItemsX + 1; ++i)
		{
			storeLineSeparatorH.Add(new MyLabel(new Rect(storeInsideArea.x + storeItemSize.width * i - gridlineSize.x * 0.5f, storeInsideArea.y, gridlineSize.x, storeInsideArea.height + gridlineSize.y), string.Empty, fadedBG));
		}
		for (int i = 0; i < maxItemsY + 1; ++i)
		{
			storeLineSeparatorV.Add(new MyLabel(new Rect(storeInsideArea.x, storeInsideArea.y + storeItemSize.height * i - gridlineSize.y * 0.5f, storeInsideArea.width + gridlineSize.x, gridlineSize.y), string.Empty, fadedBG));
		}
		storeTitle = new MyLabel(storeTitleArea, Localization.Get("K_GameStore"), new Color(0.0f, 1.0f, 0.0f, 1.0f));

		InGameStore.IStoreItem item;
		MasterStoreItem mastButton;
		MyButton button;
		for (int i = 0; i < purchaseItems.Length; ++i)
		{
			// A non-consumable is offered only while the pref named after it is still 0 (not yet
			// bought); consumables are always offered.
			if ((PlayerPrefs.GetInt(purchaseItems[i].name) == 0 && purchaseItems[i].PurchaseType == PurchaseType.NonConsumable) || purchaseItems[i].PurchaseType == PurchaseType.Consumable)
			{
				item = new InGameStore.InAppPurchase(purchaseItems[i], purchaseFunctions[i]);
				item.RegisterSuccess(ItemSuccess);
				item.RegisterFail(ItemFail);
				storeItems.Add(item);
				mastButton = new MasterStoreItem();

				// The full-tile button receives the click. userData is {item, tile, value}, where
				// value comes from consumableValues or nonConsumableValues.
				button = new MyButton(
							new Rect(0, 0, storeItemSize.width, storeItemSize.height),
							string.Empty,
							false,
							false,
							nullTexture,
							PurchasedStoreItem,
							new ArrayList(new object[] { item, mastButton, purchaseValues[i] }));
				mastButton.button = button;

				// In-app tiles use a 3-fontHeight header, holding the name at 0.5 fontHeight and
				// the localized price at 1.5 fontHeight. The image fills the rest of the tile from
				// 3 fontHeights down.
				mastButton.otherButtons.Add(
					new StoreItemButton(
					new MyButton(
						new Rect(0, 0, storeItemSize.width, fontHeight * 3),
						string.Empty,
						false,
						false,
						defaultStoreButtonBG,
						EmptyButtonFunction,
						new ArrayList(new object[] { 0 }))));
				mastButton.otherLabels.Add(
					new StoreItemLabel(
					new MyLabel(
						new Rect(0, fontHeight * 0.5f, storeItemSize.width, fontHeight * 1),
						purchaseItems[i].name,
						nullTexture,
						labelColor)));
				mastButton.otherLabels.Add(
					new StoreItemLabel(
					new MyLabel(
						new Rect(0, fontHeight * 0.5f + fontHeight, storeItemSize.width, fontHeight * 1),
						purchaseItems[i].localizedPriceString,
						nullTexture,
						labelColor)));
				mastButton.otherLabels.Add(
					new StoreItemLabel(
					new MyLabel(
						new Rect(0, fontHeight * 3, storeItemSize.width, storeItemSize.height - fontHeight * 3),
						string.Empty,
						purchaseImages[i],
						new Color(1.0f, 1.0f, 1.0f, 1.0f))));

				masterButtons.Add(mastButton);
			}
		}
		// Offered only while the current level is below the last index of healthUpgrades. The
		// price is 1000 * (level + 1), so at level 2 the tile reads "Lv 3" and costs 3000.
		if (GlobalManager.GetHealthUpgradeLevel() < GlobalManager.healthUpgrades.Length - 1)
		{
			item = new InGameStore.StoreItem("nHealthUpgradess" + GlobalManager.GetHealthUpgradeLevel(), 1000 * (GlobalManager.GetHealthUpgradeLevel() + 1));
			item.RegisterSuccess(ItemSuccess);
			item.RegisterFail(ItemFail);
			storeItems.Add(item);

			mastButton = new MasterStoreItem();
			//button create
			button = new MyButton(
						new Rect(0, 0, storeItemSize.width, storeItemSize.height),
						string.Empty,
						false,
						false,
						nullTexture,
						PurchaseHealthUpgrade,
						new ArrayList(new object[] { item, mastButton, GlobalManager.GetHealthUpgradeLevel() }));
			mastButton.button = button;

			//image create
			mastButton.otherButtons.Add(
				new StoreItemButton(
				new MyButton(
					new Rect(0, 0, storeItemSize.width, fontHeight * 4),
					string.Empty,
					false,
					false,
					defaultStoreButtonBG,
					EmptyButtonFunction,
					new ArrayList(new object[] { 0 }))));

			//label name create
			mastButton.otherLabels.Add(
				new StoreItemLabel(
				new MyLabel(
					new Rect(0, fontHeight * 0.5f, storeItemSize.width, fontHeight * 3),
					Localization.Get("K_UpgradeHealth") + ": Lv " +
					(GlobalManager.GetHealthUpgradeLevel() + 1) + '\n' +
					(1000 * (GlobalManager.GetHealthUpgradeLevel() + 1)) + " gold",
					nullTexture,
					labelColor)));

			//label name create
			mastButton.otherLabels.Add(
		new StoreItemLabel(
		new MyLabel(
			new Rect(0, fontHeight * 4, storeItemSize.width, storeItemSize.height - fontHeight * 4),
			"Health:\n" + GlobalManager.GetHealth(GlobalManager.GetHealthUpgradeLevel()) +
			" -> " +
			GlobalManager.GetHealth(GlobalManager.GetHealthUpgradeLevel() + 1),
			healthUpgradeTexture,
			new Color(1.0f, 1.0f, 1.0f, 1.0f))));

			//store button
			masterButtons.Add(mastButton);
		}


		if (GlobalManager.GetSpeedUpgradeLevel() < GlobalManager.speedUpgrades.Length - 1)
		{
			item = new InGameStore.StoreItem("nSpeedUpgradess" + GlobalManager.GetSpeedUpgradeLevel(), 1000 * (GlobalManager.GetSpeedUpgradeLevel() + 1));
			item.RegisterSuccess(ItemSuccess);
			item.RegisterFail(ItemFail);
			storeItems.Add(item);

			mastButton = new MasterStoreItem();
			//button create
			button = new MyButton(
						new Rect(0, 0, storeItemSize.width, storeItemSize.height),
						string.Empty,
						false,
						false,
						nullTexture,
						PurchaseSpeedUpgrade,
						new ArrayList(new object[] { item, mastButton, GlobalManager.GetSpeedUpgradeLevel() }));
			mastButton.button = button;

			//image create
			mastButton.otherButtons.Add(
				new StoreItemButton(
				new MyButton(
					new Rect(0, 0, storeItemSize.width, fontHeight * 4),
					string.Empty,
					false,
					false,
					defaultStoreButtonBG,
					EmptyButtonFunction,
					new ArrayList(new object[] { 0 }))));

			//label name create
			mastButton.otherLabels.Add(
				new StoreItemLabel(
				new MyLabel(
					new Rect(0, fontHeight * 0.5f, storeItemSize.width, fontHeight * 3),
					Localization.Get("K_UpgradeSpeed") + ": Lv " +
					(GlobalManager.GetSpeedUpgradeLevel() + 1) + '\n' +
					(1000 * (GlobalManager.GetSpeedUpgradeLevel() + 1)) + " " + Localization.Get("K_Gold"),
					nullTexture,
					labelColor)));

			//label name create
			mastButton.otherLabels.Add(
		new StoreItemLabel(
		new MyLabel(
			new Rect(0, fontHeight * 4, storeItemSize.width, storeItemSize.height - fontHeight * 4),
			Localization.Get("K_Speed") + ":\n" + GlobalManager.GetSpeed(GlobalManager.GetSpeedUpgradeLevel()) +
			" -> " +
			GlobalManager.GetSpeed(GlobalManager.GetSpeedUpgradeLevel() + 1),
			speedUpgradeTexture,
			new Color(1.0f, 1.0f, 1.0f, 1.0f))));

			//store button
			masterButtons.Add(mastButton);
		}

		// Fixed price of 20000 gold. The tile is skipped when GlobalManager reports bJetpack
		// unlocked.
		if (!GlobalManager.IsUnlocked("bJetpack", "bJetpack"))
		{
			item = new InGameStore.StoreItem("bJetpack", 20000);
			item.RegisterSuccess(ItemSuccess);
			item.RegisterFail(ItemFail);
			storeItems.Add(item);
			mastButton = new MasterStoreItem();
			//button create
			button = new MyButton(
						new Rect(0, 0, storeItemSize.width, storeItemSize.height),
						string.Empty,
						false,
						false,
						nullTexture,
						PurchaseJetpack,
						new ArrayList(new object[] { item, mastButton }));
			mastButton.button = button;

			//image create
			mastButton.otherButtons.Add(
				new StoreItemButton(
				new MyButton(
					new Rect(0, 0, storeItemSize.width, fontHeight * 4),
					string.Empty,
					false,
					false,
					defaultStoreButtonBG,
					EmptyButtonFunction,
					new ArrayList(new object[] { 0 }))));

			mastButton.otherLabels.Add(
				new StoreItemLabel(
				new MyLabel(
					new Rect(0, fontHeight * 0.5f, storeItemSize.width, fontHeight * 3),
					Localization.Get("K_Jetpack") + "\n" + 20000 + " " + Localization.Get("K_Gold"),
					nullTexture,
					labelColor)));

			mastButton.otherLabels.Add(
				new StoreItemLabel(
				new MyLabel(
					new Rect(0, fontHeight * 0.5f + fontHeight, storeItemSize.width, fontHeight * 1),
					string.Empty,
					nullTexture,
					labelColor)));

			mastButton.otherLabels.Add(
				new StoreItemLabel(
				new MyLabel(
					new Rect(0, fontHeight * 4, storeItemSize.width, storeItemSize.height - fontHeight * 4),
					string.Empty,
					jetpackTexture,
					new Color(1.0f, 1.0f, 1.0f, 1.0f))));
			//store button
			masterButtons.Add(mastButton);
		}


		// The one named skin pack, at 15000 gold. Its header uses the same 4-fontHeight layout as
		// the other gold items.
		if (!GlobalManager.IsSkinPackUnlocked())
		{
			item = new InGameStore.StoreItem("GladiatorSkinPack1", 15000);
			item.RegisterSuccess(ItemSuccess);
			item.RegisterFail(ItemFail);
			storeItems.Add(item);
			mastButton = new MasterStoreItem();
			//button create
			button = new MyButton(
						new Rect(0, 0, storeItemSize.width, storeItemSize.height),
						string.Empty,
						false,
						false,
						nullTexture,
						PurchaseSkinPack,
						new ArrayList(new object[] { item, mastButton }));
			mastButton.button = button;

			//image create
			mastButton.otherButtons.Add(
				new StoreItemButton(
				new MyButton(
					new Rect(0, 0, storeItemSize.width, fontHeight * 4),
					string.Empty,
					false,
					false,
					defaultStoreButtonBG,
					EmptyButtonFunction,
					new ArrayList(new object[] { 0 }))));

			//label name create
			mastButton.otherLabels.Add(
				new StoreItemLabel(
				new MyLabel(
					new Rect(0, fontHeight * 0.5f, storeItemSize.width, fontHeight * 3),
					"Skin Pack" + "\n" + 15000 + " " + Localization.Get("K_Gold"),
					nullTexture,
					labelColor)));

			//label name create
			mastButton.otherLabels.Add(
				new StoreItemLabel(
				new MyLabel(
					new Rect(0, fontHeight * 0.5f + fontHeight, storeItemSize.width, fontHeight * 1),
					string.Empty,
					nullTexture,
					labelColor)));

			//label name create
			mastButton.otherLabels.Add(
				new StoreItemLabel(
				new MyLabel(
					new Rect(0, fontHeight * 4, storeItemSize.width, storeItemSize.height - fontHeight * 4),
					string.Empty,
					skinPackTexture,
					new Color(1.0f, 1.0f, 1.0f, 1.0f))));

			//store button
			masterButtons.Add(mastButton);
		}

		{
			// One 20000-gold tile for each entry in skinPackPrefNames that is still locked. Its
			// pref name is also stored as userData[2].
			for (int indx = 0; indx < skinPackPrefNames.Length; ++indx)
			{
				if (!GlobalManager.IsUnlocked(skinPackPrefNames[indx], skinPackPrefNames[indx]))
				{
					item = new InGameStore.StoreItem(skinPackPrefNames[indx], 20000);
					item.RegisterSuccess(ItemSuccess);
					item.RegisterFail(ItemFail);
					storeItems.Add(item);
					mastButton = new MasterStoreItem();
					//button create
					button = new MyButton(
								new Rect(0, 0, storeItemSize.width, storeItemSize.height),
								string.Empty,
								false,
								false,
								nullTexture,
								PurchaseSkinPack,
								new ArrayList(new object[] { item, mastButton, skinPackPrefNames[indx] }));
					mastButton.button = button;

					//image create
					mastButton.otherButtons.Add(
						new StoreItemButton(
						new MyButton(
							new Rect(0, 0, storeItemSize.width, fontHeight * 4),
							string.Empty,
							false,
							false,
							defaultStoreButtonBG,
							EmptyButtonFunction,
							new ArrayList(new object[] { 0 }))));

					//label name create
					mastButton.otherLabels.Add(
						new StoreItemLabel(
						new MyLabel(
							new Rect(0, fontHeight * 0.5f, storeItemSize.width, fontHeight * 3),
							skinPackStoreNames[indx] + "\n" + 20000 + " " + Localization.Get("K_Gold"),
							nullTexture,
							labelColor)));

					//label name create
					mastButton.otherLabels.Add(
						new StoreItemLabel(
						new MyLabel(
							new Rect(0, fontHeight * 0.5f + fontHeight, storeItemSize.width, fontHeight * 1),
							string.Empty,
							nullTexture,
							labelColor)));

					//label name create
					mastButton.otherLabels.Add(
						new StoreItemLabel(
						new MyLabel(
							new Rect(0, fontHeight * 4, storeItemSize.width, storeItemSize.height - fontHeight * 4),
							string.Empty,
							skinPackTextures[indx],
							new Color(1.0f, 1.0f, 1.0f, 1.0f))));

					//store button
					masterButtons.Add(mastButton);
				}
			}
		}

		//make sure there are still weapon upgrades left
		for (int i = 0; i < GlobalManager.weaponUpgradePlayerPrefs.Length; ++i)
		{
			// The while loop ends with a break, so it works as an if: each weapon gets at most one
			// tile, for its next level.
			int indx = GlobalManager.GetWeaponUpgradeLevel(i);
			while (indx < GlobalManager.GetWeaponMaxUpgradeLevel() - 1)
			{

				// The header grows by one fontHeight for each newline in the store name. "A\nB"
				// gives titleSize 3, so the background is 5 fontHeights tall and the name label 4.
				int titleSize = 2;
				for (int j = 0; j < GlobalManager.weaponUpgradeStoreNames[i].Length; ++j)
				{
					if (GlobalManager.weaponUpgradeStoreNames[i][j] == '\n')
						++titleSize;
				}

				int price;
				// Each level costs half the base price times (level + 1): with a base of 1000,
				// level 2 costs 1500. A locked weapon costs the full base price instead.
				price = (int)(GlobalManager.s_weaponPurchasePrices[i] * (0.5f * (indx + 1)));
				if (!GlobalManager.IsUnlocked(string.Empty, GlobalManager.weaponUpgradePlayerPrefs[i]))
				{
					price = GlobalManager.s_weaponPurchasePrices[i];
				}
				// The item's pref name is the weapon's pref name with the level appended, so each
				// level gets its own key, which StoreItem.Success sets to 1.
				item = new InGameStore.StoreItem(GlobalManager.weaponUpgradePlayerPrefs[i] + indx, price);
				item.RegisterSuccess(ItemSuccess);
				item.RegisterFail(ItemFail);
				storeItems.Add(item);

				// userData is {item, tile, weapon index, pref name}, which BoughtWeaponUpgrade
				// reads as [0] to [3].
				mastButton = new MasterStoreItem();
				//button create
				button = new MyButton(
							new Rect(0, 0, storeItemSize.width, storeItemSize.height),
							string.Empty,
							false,
							false,
							nullTexture,
							PurchaseWeaponUpgrade,
							new ArrayList(new object[] { item, mastButton, i, GlobalManager.weaponUpgradePlayerPrefs[i] }));
				mastButton.button = button;

				//image create
				mastButton.otherButtons.Add(
					new StoreItemButton(
					new MyButton(
						new Rect(0, 0, storeItemSize.width, fontHeight * (titleSize + 2)),
						string.Empty,
						false,
						false,
						defaultStoreButtonBG,
						EmptyButtonFunction,
						new ArrayList(new object[] { 0 }))));

				//label name create
				string labelText = GlobalManager.weaponUpgradeStoreNames[i] + ": Lv " +
					(indx + 1) + '\n' +
					price + " " + Localization.Get("K_Gold");
				mastButton.otherLabels.Add(
			new StoreItemLabel(
			new MyLabel(
				new Rect(0, fontHeight * 0.5f, storeItemSize.width, fontHeight * (titleSize + 1)),
				labelText,
				nullTexture,
				labelColor)));

				//label name create
				labelText = "Damage:\n" + GlobalManager.GetDamageAtLevel(i, indx) +
					" -> " +
					GlobalManager.GetDamageAtLevel(i, indx + 1);
				// A locked weapon shows only its level-0 damage, with no arrow to a next level.
				if (!GlobalManager.IsUnlocked(string.Empty, GlobalManager.weaponUpgradePlayerPrefs[i]))
				{
					labelText = "Damage:\n" + GlobalManager.GetDamageAtLevel(i, 0);
				}
				mastButton.otherLabels.Add(
					new StoreItemLabel(
					new MyLabel(
						new Rect(0, fontHeight * 3, storeItemSize.width, storeItemSize.height - fontHeight * 3),
						labelText,
						GlobalManager.weaponUpgradeTextures[i],
						new Color(1.0f, 0.0f, 0.0f, 1.0f))));

				//store button
				masterButtons.Add(mastButton);
				break;
			}
		}
		// Mirrors the weapon loop for armor, with the same price formula and the same
		// one-tile-per-entry break.
		for (int i = 0; i < GlobalManager.armorUpgradePlayerPrefs.Length; ++i)
		{
			// Entries without an upgrade texture get no tile.
			if (GlobalManager.armorUpgradeTextures[i] == null)
				continue;
			int indx = GlobalManager.GetArmorUpgradeLevel(i);
			while (indx < GlobalManager.GetArmorMaxUpgradeLevel() - 1)
			{

				int titleSize = 2;
				for (int j = 0; j < GlobalManager.armorUpgradeStoreNames[i].Length; ++j)
				{
					if (GlobalManager.armorUpgradeStoreNames[i][j] == '\n')
						++titleSize;
				}
				int price;
				price = (int)(GlobalManager.armorPurchasePrices[i] * (0.5f * (indx + 1)));
				if (!GlobalManager.IsUnlocked(string.Empty, GlobalManager.armorUpgradePlayerPrefs[i]))
				{
					price = GlobalManager.armorPurchasePrices[i];
				}
				item = new InGameStore.StoreItem(GlobalManager.armorUpgradePlayerPrefs[i] + indx, price);
				item.RegisterSuccess(ItemSuccess);
				item.RegisterFail(ItemFail);
				storeItems.Add(item);

				mastButton = new MasterStoreItem();
				//button create
				button = new MyButton(
							new Rect(0, 0, storeItemSize.width, storeItemSize.height),
							string.Empty,
							false,
							false,
							nullTexture,
							PurchaseArmorUpgrade,
							new ArrayList(new object[] { item, mastButton, i, GlobalManager.armorUpgradePlayerPrefs[i] }));
				mastButton.button = button;

				//image create
				mastButton.otherButtons.Add(
					new StoreItemButton(
					new MyButton(
						new Rect(0, 0, storeItemSize.width, fontHeight * (titleSize + 2)),
						string.Empty,
						false,
						false,
						defaultStoreButtonBG,
						EmptyButtonFunction,
						new ArrayList(new object[] { 0 }))));

				//label name create
				string labelText = GlobalManager.armorUpgradeStoreNames[i] + ": Lv " +
					(indx + 1) + '\n' +
					price + " gold";
				mastButton.otherLabels.Add(
			new StoreItemLabel(
			new MyLabel(
				new Rect(0, fontHeight * 0.5f, storeItemSize.width, fontHeight * (titleSize + 1)),
				labelText,
				nullTexture,
				labelColor)));

				//label name create
				labelText = "Armor:\n" + GlobalManager.GetArmorAtLevel(i, indx) +
					" -> " +
					GlobalManager.GetArmorAtLevel(i, indx + 1);
				if (!GlobalManager.IsUnlocked(string.Empty, GlobalManager.armorUpgradePlayerPrefs[i]))
				{
					labelText = "Armor:\n" + GlobalManager.GetArmorAtLevel(i, 0);
				}
				mastButton.otherLabels.Add(
					new StoreItemLabel(
					new MyLabel(
						new Rect(0, fontHeight * 3, storeItemSize.width, storeItemSize.height - fontHeight * 3),
						labelText,
						GlobalManager.armorUpgradeTextures[i],
						new Color(1.0f, 0.0f, 0.0f, 1.0f))));

				//store button
				masterButtons.Add(mastButton);
				break;
			}

		}
		for (int indx = 0; indx < masterButtons.Count; ++indx)
		{
			mastButton = (MasterStoreItem)masterButtons[indx];
			int x = 0, y = 0;
			// Converts a tile index into a column and row by subtracting 4 until the remainder is
			// below 4. Index 6 becomes column 2, row 1.
			int tempIndx = indx;

			//creates new columns/rows according
			//to how many Items the store contains
			while (tempIndx >= maxItemsX)
			{
				tempIndx -= maxItemsX;
				++y;
				//creates new rows according to how many x there are
			}
			// Only page 0 is laid out here; tiles from index 8 on are placed by UpdateTransition
			// when their page is shown.
			if (y >= maxItemsY)
			{
				break;
			}
			x = tempIndx;

			MyButton button1 = mastButton.button;
			button1.loc.x = storeInsideArea.x + x * storeItemSize.width;
			button1.loc.y = storeInsideArea.y + y * storeItemSize.height;
			int i = 0;
			for (i = 0; i < mastButton.otherLabels.Count; ++i)
			{
				StoreItemLabel labelStore = (StoreItemLabel)mastButton.otherLabels[i];
				MyLabel myLabel = labelStore.guiItem;
				// Child labels and buttons keep their original offset inside the tile, so moving
				// the tile button and adding the offset carries them along.
				myLabel.loc.x = button1.loc.x + labelStore.originalPosition.x;
				myLabel.loc.y = button1.loc.y + labelStore.originalPosition.y;
			}
			for (i = 0; i < mastButton.otherButtons.Count; ++i)
			{
				StoreItemButton texStore = (StoreItemButton)mastButton.otherButtons[i];
				MyButton myTex = texStore.guiItem;
				myTex.loc.x = button1.loc.x + texStore.originalPosition.x;
				myTex.loc.y = button1.loc.y + texStore.originalPosition.y;
			}
		}
		// The arrows are 10% of the panel wide and 40% tall, vertically centred. UpdateTransition
		// re-places them on every step, with next flush against the right edge and prev just
		// outside the left edge.
		float nextandprevSizeX = storeBoundary.width * 0.1f;
		float nextandprevSizeY = storeBoundary.height * 0.4f;
		nextButton = new MyButton(new Rect(storeBoundary.x + storeBoundary.width - nextandprevSizeX, storeBoundary.y + storeBoundary.height * 0.5f - nextandprevSizeY * 0.5f, nextandprevSizeX, nextandprevSizeY),
			string.Empty,
			false,
			false,
			nextTexture,
			NextButton,
			new ArrayList(new object[] { 0 }));
		prevButton = new MyButton(new Rect(storeInsideArea.x + storeInsideArea.width - nextandprevSizeX, storeInsideArea.y + storeInsideArea.height * 0.5f - nextandprevSizeY * 0.5f, nextandprevSizeX, nextandprevSizeY),
			string.Empty,
			false,
			false,
			prevTexture,
			PrevButton,
			new ArrayList(new object[] { 0 }));
	}

	/// <summary>
	/// newUpgradeLevel is the level just reached, and the price uses the same formula as InitStore.
	/// With a base of 1000 and the new level 1, the tile reads "Lv 2" for 1000 gold. Setting nGold
	/// makes the next TryPurchase charge that price.
	/// </summary>
	void ChangeWeaponUpgradeEntry(int index, int newUpgradeLevel, InGameStore.StoreItem storeItem, MasterStoreItem mastStoreItem)
	{
		//price
		int price;
		price = (int)(GlobalManager.s_weaponPurchasePrices[index] * (0.5f * (newUpgradeLevel + 1)));

		StoreItemLabel statsLabel = (StoreItemLabel)mastStoreItem.otherLabels[1];
		StoreItemLabel nameLabel = (StoreItemLabel)mastStoreItem.otherLabels[0];
		// Assumes InitStore's label order: index 0 is the name and price, index 1 the stats.
		nameLabel.guiItem.text =
			GlobalManager.weaponUpgradeStoreNames[index] + ": Lv " +
				(newUpgradeLevel + 1) + '\n' +
				price + " gold";
		statsLabel.guiItem.text =
			"Damage:\n" + GlobalManager.GetDamageAtLevel(index, newUpgradeLevel) +
				" -> " +
				GlobalManager.GetDamageAtLevel(index, newUpgradeLevel + 1);
		storeItem.nGold = price;

	}

	void ChangeArmorUpgradeEntry(int index, int newUpgradeLevel, InGameStore.StoreItem storeItem, MasterStoreItem mastStoreItem)
	{
		int price;
		price = (int)(GlobalManager.armorPurchasePrices[index] * (0.5f * (newUpgradeLevel + 1)));

		StoreItemLabel statsLabel = (StoreItemLabel)mastStoreItem.otherLabels[1];
		StoreItemLabel nameLabel = (StoreItemLabel)mastStoreItem.otherLabels[0];
		nameLabel.guiItem.text =
			GlobalManager.armorUpgradeStoreNames[index] + ": Lv " +
				(newUpgradeLevel + 1) + '\n' +
				price + " gold";
		statsLabel.guiItem.text =
			"Armor:\n" + GlobalManager.GetArmorAtLevel(index, newUpgradeLevel) +
				" -> " +
				GlobalManager.GetArmorAtLevel(index, newUpgradeLevel + 1);
		storeItem.nGold = price;

	}

	void ChangeHealthUpgradeEntry(int index, int newUpgradeLevel, InGameStore.StoreItem storeItem, MasterStoreItem mastStoreItem)
	{
		// Called with the new level + 1, so after reaching level 2 the next purchase costs 3 * 1000
		// = 3000, the same 1000 * (level + 1) that InitStore asks.
		int price = newUpgradeLevel * 1000;

		// The stats text ignores index and reads the global health level directly, showing the
		// current value and the next one.
		StoreItemLabel statsLabel = (StoreItemLabel)mastStoreItem.otherLabels[1];
		StoreItemLabel nameLabel = (StoreItemLabel)mastStoreItem.otherLabels[0];
		nameLabel.guiItem.text = "Upgrade Health: Lv " +
				(newUpgradeLevel) + '\n' +
				price + " gold";
		statsLabel.guiItem.text =
			"Health:\n" + GlobalManager.GetHealth(GlobalManager.GetHealthUpgradeLevel()) +
				" -> " +
				GlobalManager.GetHealth(GlobalManager.GetHealthUpgradeLevel() + 1);
		storeItem.nGold = price;

	}

	/// <summary>
	/// Called with level + 1, like the health version. After reaching level 1 the next step reads
	/// "Lv 2" and costs 2000.
	/// </summary>
	void ChangeSpeedUpgradeEntry(int index, int newUpgradeLevel, InGameStore.StoreItem storeItem, MasterStoreItem mastStoreItem)
	{

		int price = newUpgradeLevel * 1000;

		StoreItemLabel statsLabel = (StoreItemLabel)mastStoreItem.otherLabels[1];
		StoreItemLabel nameLabel = (StoreItemLabel)mastStoreItem.otherLabels[0];
		nameLabel.guiItem.text = "Upgrade Speed: Lv " +
				(newUpgradeLevel) + '\n' +
				price + " gold";
		statsLabel.guiItem.text =
			"Speed:\n" + GlobalManager.GetSpeed(GlobalManager.GetSpeedUpgradeLevel()) +
				" -> " +
				GlobalManager.GetSpeed(GlobalManager.GetSpeedUpgradeLevel() + 1);
		storeItem.nGold = price;

	}

	/// <summary>
	/// Unregisters the current page before changing the index, because RemoveGUIItems picks the
	/// items to remove from nStorePageIndex. Then it wraps past the last page back to 0.
	/// </summary>
	void NextButton(MyButton e)
	{
		RemoveGUIItems();
		++nStorePageIndex;
		// Float division keeps the fraction: 11 tiles / 8 = 1.375, which rounds up to 2 pages,
		// where integer division would give 1.
		float numberOfItems = masterButtons.Count;
		int maxNumber = Mathf.CeilToInt(numberOfItems / (maxItemsX * maxItemsY));
		if (nStorePageIndex >= maxNumber)
			nStorePageIndex = 0;
		// Normally showTime is already at its maximum here, so this only positions the new page's
		// tiles and clears updateFunc.
		ShowTransition();
		ShowGUIItems();
		GlobalManager.ClickedGUIElement();
		MenuRoot.MenuItemClicked();
	}

	/// <summary>
	/// Steps back one page; going below zero wraps to the last page.
	/// </summary>
	void PrevButton(MyButton e)
	{
		RemoveGUIItems();
		--nStorePageIndex;
		if (nStorePageIndex < 0)
		{
			float numberOfItems = masterButtons.Count;
			int maxNumber = Mathf.CeilToInt(numberOfItems / (maxItemsX * maxItemsY));
			// For example, 11 tiles make 2 pages, so stepping back from page 0 lands on page 1.
			nStorePageIndex = maxNumber - 1;
		}
		ShowTransition();
		ShowGUIItems();
		GlobalManager.ClickedGUIElement();
		MenuRoot.MenuItemClicked();
	}
	/// <summary>
	/// Runs every frame through GlobalManager.doGUIUpdate. It refreshes the gold text, animates the
	/// purchase overlay, counts down popups, drives the show/hide transition and pulses the page
	/// arrows.
	/// </summary>
	void doUpdate()
	{
		//this is for the gold label update
		goldLabel.text = " Gold: " + GlobalManager.GetGold();

		// While the store is shown, the click report goes to GlobalManager every frame, the same
		// call the buttons make.
		if (isBeingShown)
			GlobalManager.ClickedGUIElement();

		//checks in app purchase variables to see if we are currently doing an online thing

		if (!bCanDoInApp)
		{
			// The spinner turns 360° per second, and the dimming alpha rises by 1 per second until
			// it reaches maxAlphaBG.
			spinAngle += Time.deltaTime * 360.0f;
			fAlpha += Time.deltaTime;
			if (fAlpha > maxAlphaBG)
			{
				fAlpha = maxAlphaBG;
			}
		}
		//display successful purchase amount
		if (bDisplayPurchaseSuccess)
		{

			fPurchaseLabelLife -= Time.deltaTime;

			// With a 1.0 s success time, completeAlpha rises at 2 per second during the first 0.5
			// s (already at 1 after a reset). It then falls to 0 during the last 0.5 s.
			if (fPurchaseLabelLife < 0.5)
			{
				completeAlpha -= Time.deltaTime * 2;
				if (completeAlpha < 0.0f)
					completeAlpha = 0.0f;
			}
			else
			{
				completeAlpha += Time.deltaTime * 2;
				if (completeAlpha > 1.0f)
					completeAlpha = 1.0f;
			}

			// When the popup expires, the lock and fade are reset before the callback runs, so a
			// Bought* method sees purchases enabled.
			if (fPurchaseLabelLife < 0.0f)
			{
				bDisplayPurchaseSuccess = false;

				bCanDoInApp = true;
				fAlpha = 0.0f;
				fPurchaseLabelLife = 2.0f;
				completeAlpha = 1.0f;
				// The success callback runs only here, after the popup has finished.
				if (GlobalSuccessCallback != null)
				{
					GlobalSuccessCallback();
				}
			}
		}

		// Same timeline for the fail popup, but it only resets the lock and alpha; no callback
		// runs.
		if (bDisplayPurchaseFail)
		{
			fPurchaseLabelLife -= Time.deltaTime;

			if (fPurchaseLabelLife < 0.5)
			{
				completeAlpha -= Time.deltaTime * 2;
				if (completeAlpha < 0.0f)
					completeAlpha = 0.0f;
			}
			else
			{
				completeAlpha += Time.deltaTime * 2;
				if (completeAlpha > 1.0f)
					completeAlpha = 1.0f;
			}

			if (fPurchaseLabelLife < 0.0f)
			{
				bDisplayPurchaseFail = false;

				bCanDoInApp = true;
				fAlpha = 0.0f;
				fPurchaseLabelLife = 2.0f;
				completeAlpha = 1.0f;
			}
		}

		// Holds ShowTransition or HideTransition while one is running; each transition sets it to
		// null when it finishes.
		if (updateFunc != null)
		{
			updateFunc();
		}

		// Moves the timer in the current direction and reverses it at either bound, so the arrows
		// pulse continuously.
		arrowTimer += Time.deltaTime * arrowTimerMult;
		if (arrowTimer > arrowMax)
		{
			arrowTimer = arrowMax;
			arrowTimerMult *= -1;
		}
		if (arrowTimer < arrowMin)
		{
			arrowTimer = arrowMin;
			arrowTimerMult *= -1;
		}
		nextButton.color.a = arrowTimer;
		prevButton.color.a = arrowTimer;


	}
	/// <summary>
	/// Registered with GUIManager by ShowGUIItems, so it only draws while the store's GUI items are
	/// on. It draws the dim overlay and spinner while purchases are locked, and then the success
	/// image or the fail text.
	/// </summary>
	static void LateOnGUI()
	{
		Color c;
		if (!bCanDoInApp)
		{
			c = GUI.color;

			GUI.color = new Color(c.r, c.g, c.b, fAlpha);
			GUI.DrawTexture(new Rect(0.0f, 0.0f, Screen.width, Screen.height), fadedBG);
			GUI.color = c;
			// The GUI matrix is rotated about the screen centre only for the spinner draw. The
			// spinner is a square 10% of the screen width wide, centred on screen.
			GUIUtility.RotateAroundPivot(spinAngle, new Vector2(Screen.width / 2, Screen.height / 2));

			GUI.DrawTexture(new Rect(Screen.width / 2 - Screen.width * 0.05f, Screen.height / 2 - Screen.width * 0.05f, Screen.width * 0.1f, Screen.width * 0.1f), spinImage);

			// Rotating back by the same angle undoes the rotation, so nothing drawn later is
			// rotated.
			GUIUtility.RotateAroundPivot(-spinAngle, new Vector2(Screen.width / 2, Screen.height / 2));
		}
		// GUI.color's alpha is set to completeAlpha for the popup and restored to 1 afterward.
		if (bDisplayPurchaseSuccess)
		{
			c = GUI.color;
			c.a = completeAlpha;
			GUI.color = c;
			GUI.DrawTexture(new Rect(Screen.width * 0.3f, Screen.height * 0.45f, Screen.width * 0.4f, Screen.height * 0.1f), completePopupTex);
			c.a = 1.0f;
			GUI.color = c;

		}
		if (bDisplayPurchaseFail)
		{
			c = GUI.color;
			c.a = completeAlpha;
			GUI.color = c;

			GUI.Label(new Rect(Screen.width * 0.3f, Screen.height * 0.45f, Screen.width * 0.4f, Screen.height * 0.1f), GlobalFailText, globalStyle);
			c.a = 1.0f;
			GUI.color = c;
		}
	}

	/// <summary>
	/// Set by Show and FakeShow; while true, doUpdate reports a GUI click every frame.
	/// </summary>
	private static bool isBeingShown = false;

	/// <summary>
	/// Transition progress from 0 (off screen) to showTimeMax (at rest). UpdateTransition uses
	/// showTime / showTimeMax as the fraction of transitionSize that has been travelled.
	/// </summary>
	static float showTime = 0.0f;
	static float showTimeMax = 1.0f;
	public static bool bHidden = true;
	private static Texture2D fadedBG;
	private static Texture2D spinImage;
	/// <summary>
	/// The panel comes in from above: it starts one screen up and moves down by the screen height
	/// as the transition runs.
	/// </summary>
	static Vector2 showDir = new Vector2(0.0f, -1.0f);

	/// <summary>
	/// Requires Start to have run, because s_turnOn and s_turnOff are null until then. It registers
	/// the current page's GUI items and starts the slide-in.
	/// </summary>
	static public void Show()
	{
		foreach (GameObject obj in s_turnOn)
		{
			obj.SetActive(true);
		}
		foreach (GameObject obj in s_turnOff)
		{
			obj.SetActive(false);
		}

		isBeingShown = true;
		bHidden = false;
		ShowGUIItems();
		updateFunc = s_ShowTransition;
		// Removes all scrollbars through SpawnScrollbar while the store is open.
		SpawnScrollbar.RemoveScrollbar("DestroyAll");
	}

	static public bool GetIsHidden()
	{
		return bHidden;
	}

	/// <summary>
	/// The GUI items stay registered so the panel can slide out visibly; HideTransition removes
	/// them once showTime reaches 0.
	/// </summary>
	static public void Hide()
	{
		foreach (GameObject obj in s_turnOn)
		{
			obj.SetActive(false);
		}
		foreach (GameObject obj in s_turnOff)
		{
			obj.SetActive(true);
		}

		isBeingShown = false;
		bHidden = true;
		updateFunc = s_HideTransition;
	}

	delegate void UpdateFuncDelegate();
	/// <summary>
	/// updateFunc is invoked by doUpdate. s_ShowTransition and s_HideTransition are instance
	/// methods captured in Start, so the static Show and Hide can start them.
	/// </summary>
	static UpdateFuncDelegate updateFunc;
	static UpdateFuncDelegate s_ShowTransition;
	static UpdateFuncDelegate s_HideTransition;
	/// <summary>
	/// Advances progress by one frame's time, clamped at showTimeMax, and lays everything out.
	/// Called directly after a purchase or a page change while progress is already at its maximum,
	/// it only relays out the tiles.
	/// </summary>
	void ShowTransition()
	{
		showTime += Time.deltaTime;
		if (showTime > showTimeMax)
		{
			showTime = showTimeMax;
		}
		UpdateTransition();
		// Exact equality works here because the clamp above assigns showTimeMax itself.
		if (showTime == showTimeMax)
		{
			updateFunc = null;
		}
	}

	static Vector2 transitionSize;
	/// <summary>
	/// Places each element at its rest position minus transitionSize * progress * showDir. On a 720
	/// px screen the background goes from y -698.4 to 21.6 at full progress, passing -338.4
	/// halfway. Only tiles on the current page are placed.
	/// </summary>
	void UpdateTransition()
	{
		//move title
		storeTitle.loc.x = storeTitleArea.x - transitionSize.x * (showTime / showTimeMax) * showDir.x;
		// With showDir (0,-1), subtracting transitionSize.y * progress * -1 moves y down by up to
		// the screen height, while x stays fixed.
		storeTitle.loc.y = storeTitleArea.y - transitionSize.y * (showTime / showTimeMax) * showDir.y;
		//move background
		backgroundTexButton.loc.x = storeBoundary.x - transitionSize.x * (showTime / showTimeMax) * showDir.x;
		backgroundTexButton.loc.y = storeBoundary.y - transitionSize.y * (showTime / showTimeMax) * showDir.y;
		//move next arrow
		nextButton.loc.x = storeBoundary.x + storeBoundary.width - transitionSize.x * (showTime / showTimeMax) * showDir.x;
		nextButton.loc.y = storeBoundary.y + storeBoundary.height * 0.5f - nextButton.loc.height * 0.5f - transitionSize.y * (showTime / showTimeMax) * showDir.y;
		//move prev arrow
		prevButton.loc.x = storeBoundary.x - nextButton.loc.width - transitionSize.x * (showTime / showTimeMax) * showDir.x;
		prevButton.loc.y = storeBoundary.y + storeBoundary.height * 0.5f - prevButton.loc.height * 0.5f - transitionSize.y * (showTime / showTimeMax) * showDir.y;
		//move gold amount
		goldLabel.loc.x = storeInsideArea.x - transitionSize.x * (showTime / showTimeMax) * showDir.x;
		// The gold label and the restore button sit one title height above the inside area, on the
		// title row, at the left and at 75% across.
		goldLabel.loc.y = storeInsideArea.y - storeTitleArea.height - transitionSize.y * (showTime / showTimeMax) * showDir.y;
		//move restore transactions button
		restoreButton.loc.x = storeInsideArea.x - transitionSize.x * (showTime / showTimeMax) * showDir.x + storeInsideArea.width * 0.75f;
		restoreButton.loc.y = storeInsideArea.y - storeTitleArea.height - transitionSize.y * (showTime / showTimeMax) * showDir.y;

		//move close boundary button
		closeButton.loc.x = storeBoundary.x - transitionSize.x * (showTime / showTimeMax) * showDir.x + storeBoundary.width - storeBoundary.width * closeButtonSize.x * 0.5f;
		// The close button's top-left corner is offset by half its size, so the button straddles
		// the panel's top-right corner.
		closeButton.loc.y = storeBoundary.y - transitionSize.y * (showTime / showTimeMax) * showDir.y - storeBoundary.height * closeButtonSize.y * 0.5f;


		//figure out which objects to show according to what page we are on
		int n = 0;
		// Tiles for page p are indexes 8p up to 8p + 7, bounded by the list length; n - currIndx
		// gives the slot on the page.
		int currIndx = nStorePageIndex * maxItemsX * maxItemsY;
		int max = maxItemsX * maxItemsY;
		for (n = currIndx; n < masterButtons.Count && (n < max * (nStorePageIndex + 1)); ++n)
		{
			MasterStoreItem mastButton = (MasterStoreItem)masterButtons[n];



			int x = 0, y = 0;
			// Same index-to-cell conversion as in InitStore, applied to the slot within the
			// current page.
			int tempIndx = n - currIndx;

			//creates new columns/rows according
			//to how many Items the store contains
			while (tempIndx >= maxItemsX)
			{
				tempIndx -= maxItemsX;
				++y;
				//creates new rows according to how many x there are
			}
			if (y >= maxItemsY)
			{
				break;
			}
			x = tempIndx;

			MyButton button1 = mastButton.button;
			button1.loc.x = storeInsideArea.x - transitionSize.x * (showTime / showTimeMax) * showDir.x + x * storeItemSize.width;
			button1.loc.y = storeInsideArea.y - transitionSize.y * (showTime / showTimeMax) * showDir.y + y * storeItemSize.height;
			int i = 0;
			for (i = 0; i < mastButton.otherLabels.Count; ++i)
			{
				StoreItemLabel labelStore = (StoreItemLabel)mastButton.otherLabels[i];
				MyLabel myLabel = labelStore.guiItem;
				myLabel.loc.x = button1.loc.x + labelStore.originalPosition.x;
				myLabel.loc.y = button1.loc.y + labelStore.originalPosition.y;
			}
			for (i = 0; i < mastButton.otherButtons.Count; ++i)
			{
				StoreItemButton texStore = (StoreItemButton)mastButton.otherButtons[i];
				MyButton myTex = texStore.guiItem;
				myTex.loc.x = button1.loc.x + texStore.originalPosition.x;
				myTex.loc.y = button1.loc.y + texStore.originalPosition.y;
			}
		}
		//loop through other stuff
		for (n = 0; n < storeLineSeparatorH.Count; ++n)
		{
			MyLabel line = (MyLabel)storeLineSeparatorH[n];

			line.loc.x = storeInsideArea.x + storeItemSize.width * n - gridlineSize.x * 0.5f
				- transitionSize.x * (showTime / showTimeMax) * showDir.x;
			line.loc.y = storeInsideArea.y - gridlineSize.y * 0.5f
				- transitionSize.y * (showTime / showTimeMax) * showDir.y;
		}
		for (n = 0; n < storeLineSeparatorV.Count; ++n)
		{
			MyLabel line = (MyLabel)storeLineSeparatorV[n];
			line.loc.x = storeInsideArea.x - gridlineSize.x * 0.5f
				- transitionSize.x * (showTime / showTimeMax) * showDir.x;
			// Uses gridlineSize.x for the half-thickness offset; it equals gridlineSize.y, since
			// both are fontHeight * 0.25.
			line.loc.y = storeInsideArea.y + storeItemSize.height * n - gridlineSize.x * 0.5f
				- transitionSize.y * (showTime / showTimeMax) * showDir.y;
		}
	}

	/// <summary>
	/// Reverses the slide at one frame's time per call. When progress hits 0 it stops the
	/// transition and unregisters all store GUI items.
	/// </summary>
	void HideTransition()
	{
		showTime -= Time.deltaTime;
		if (showTime < 0.0f)
		{
			showTime = 0.0f;
		}
		UpdateTransition();
		if (showTime == 0.0f)
		{
			showTime = 0.0f;
			updateFunc = null;
			// The items are only removed once the panel is fully off screen.
			RemoveGUIItems();
		}
	}

	static float completeAlpha = 1.0f;

	static Font styleFont;
	/// <summary>
	/// Guard flag that makes RemoveGUIItems and ShowGUIItems safe to repeat: a second Show or
	/// Remove in a row does nothing.
	/// </summary>
	static bool bGUIItemsOn = false;
	/// <summary>
	/// Unregisters everything ShowGUIItems added for the current page, plus LateOnGUI. It must be
	/// called before nStorePageIndex or the tile lists change, or it would remove the wrong range.
	/// </summary>
	static void RemoveGUIItems()
	{
		if (bGUIItemsOn)
		{
			GUIManager.UnRegisterForLateOnGUI(LateOnGUI);
			GUIManager.Remove(backgroundTexButton);
			GUIManager.Remove(storeTitle);
			GUIManager.Remove(goldLabel);
			GUIManager.Remove(restoreButton);
			GUIManager.Remove(closeButton);
			int n = 0;
			int currIndx = nStorePageIndex * maxItemsX * maxItemsY;
			int max = maxItemsX * maxItemsY;

			for (n = currIndx; n < masterButtons.Count && (n < max * (nStorePageIndex + 1)); ++n)
			{
				// storeItems is read at the same indexes as masterButtons, so each visible tile's
				// item gets Shutdown.
				IStoreItem item = (IStoreItem)storeItems[n];
				item.Shutdown();
			}
			for (n = currIndx; n < masterButtons.Count && (n < max * (nStorePageIndex + 1)); ++n)
			{
				MasterStoreItem mastButton = (MasterStoreItem)masterButtons[n];
				GUIManager.Remove(mastButton.button);
				int i = 0;
				for (i = 0; i < mastButton.otherLabels.Count; ++i)
				{
					GUIManager.Remove(((StoreItemLabel)mastButton.otherLabels[i]).guiItem);
				}
				for (i = 0; i < mastButton.otherButtons.Count; ++i)
				{
					GUIManager.Remove(((StoreItemButton)mastButton.otherButtons[i]).guiItem);
				}
			}
			//loop through other stuff
			for (n = 0; n < storeLineSeparatorH.Count; ++n)
			{
				MyLabel line = (MyLabel)storeLineSeparatorH[n];
				GUIManager.Remove(line);
			}
			for (n = 0; n < storeLineSeparatorV.Count; ++n)
			{
				MyLabel line = (MyLabel)storeLineSeparatorV[n];
				GUIManager.Remove(line);
			}
			bGUIItemsOn = false;
			GUIManager.Remove(nextButton);
			GUIManager.Remove(prevButton);
		}

	}

	/// <summary>
	/// Locks purchases while Unibiller restores transactions; restoreTransactionsComplete unlocks
	/// them. No popup is shown.
	/// </summary>
	void RestoreTransactions(MyButton e)
	{
		if (CanPurchase())
		{
			Unibiller.restoreTransactions();
			bCanDoInApp = false;
		}
	}

	/// <summary>
	/// Matches the completed Unibiller item by Id among the tiles and forwards the success, which
	/// sets its pref and starts the success popup through DoSuccess.
	/// </summary>
	void PurchaseSuccess(PurchasableItem purchaseItem)
	{
		for (int i = 0; i < storeItems.Count; ++i)
		{
			InGameStore.InAppPurchase item = (InGameStore.InAppPurchase)storeItems[i];
			MasterStoreItem button = (MasterStoreItem)masterButtons[i];
			if (item.item.Id == purchaseItem.Id)
			{
				item.PurchaseSuccess(purchaseItem);
				// A non-consumable tile is removed right away, before the popup ends, because it
				// can no longer be bought; consumable tiles stay.
				if (purchaseItem.PurchaseType == PurchaseType.NonConsumable)
				{
					RemoveGUIItems();
					RemoveInAppStoreItemWithButton(item, button);
					ShowGUIItems();
					ShowTransition();
				}
				--i;
				break;
			}
		}
	}

	/// <summary>
	/// Connected to onTransactionsRestored in Start; it lifts the purchase lock whatever the
	/// result.
	/// </summary>
	void restoreTransactionsComplete(bool success)
	{
		bCanDoInApp = true;
	}

	/// <summary>
	/// Registers LateOnGUI, the fixed panel elements, the current page's tiles and the gridlines,
	/// all at depth 10.
	/// </summary>
	static void ShowGUIItems()
	{
		if (!bGUIItemsOn)
		{
			GUIManager.RegisterForLateOnGUI(LateOnGUI);
			GUIManager.Add(backgroundTexButton, 10);
			// The panel background is drawn at 75% opacity.
			backgroundTexButton.color.a = 0.75f;
			GUIManager.Add(storeTitle, 10, TextAnchor.MiddleCenter, titleFont);
			GUIManager.Add(goldLabel, 10, TextAnchor.MiddleLeft, s_defaultStoreButtonBG, styleFont);
			GUIManager.Add(restoreButton, 10, labelColor, styleFont);
			GUIManager.Add(closeButton, 10, labelColor, styleFont);

			//figure out which objects to show according to what page we are on
			int n = 0;
			int currIndx = nStorePageIndex * maxItemsX * maxItemsY;
			int max = maxItemsX * maxItemsY;
			bGUIItemsOn = true;

			for (n = currIndx; n < masterButtons.Count && (n < max * (nStorePageIndex + 1)); ++n)
			{
				MasterStoreItem mastButton = (MasterStoreItem)masterButtons[n];
				int i = 0;
				for (i = 0; i < mastButton.otherLabels.Count; ++i)
				{
					StoreItemLabel labelStore = (StoreItemLabel)mastButton.otherLabels[i];
					GUIManager.Add(labelStore.guiItem, 10, TextAnchor.MiddleCenter, styleFont);
				}
				for (i = 0; i < mastButton.otherButtons.Count; ++i)
				{
					StoreItemButton texStore = (StoreItemButton)mastButton.otherButtons[i];
					GUIManager.Add(texStore.guiItem, 10, labelColor, styleFont);
				}
				GUIManager.Add(mastButton.button, 10, labelColor, styleFont);
			}
			//only create next and previous buttons if there are multiple pages worth of items
			if (masterButtons.Count > maxItemsX * maxItemsY)
			{
				// The page arrows are only registered when there are more than 8 tiles, that is,
				// more than one page.
				GUIManager.Add(nextButton, 10);
				GUIManager.Add(prevButton, 10);
			}
			//loop through other stuff
			for (n = 0; n < storeLineSeparatorH.Count; ++n)
			{
				MyLabel line = (MyLabel)storeLineSeparatorH[n];
				GUIManager.Add(line, 10);
			}
			for (n = 0; n < storeLineSeparatorV.Count; ++n)
			{
				MyLabel line = (MyLabel)storeLineSeparatorV[n];
				GUIManager.Add(line, 10);
			}
		}
	}

	/// <summary>
	/// Removes the item and its tile from the parallel lists by reference and unregisters the
	/// tile's GUI items. Every later tile shifts down one index: removing index 3 of 10 moves old
	/// index 8 to 7, onto page 0.
	/// </summary>
	static void RemoveStoreItemWithButton(InGameStore.StoreItem storeItem, MasterStoreItem button)
	{
		int indx = 0;
		for (indx = 0; indx < storeItems.Count; ++indx)
		{
			if (storeItems[indx] == storeItem)
			{
				storeItems.RemoveAt(indx);
				break;
			}
		}

		for (indx = 0; indx < masterButtons.Count; ++indx)
		{
			if (masterButtons[indx] == button)
			{
				GUIManager.Remove(button.button);
				int j = 0;
				for (j = 0; j < button.otherButtons.Count; ++j)
				{
					StoreItemButton texStore = (StoreItemButton)button.otherButtons[j];
					GUIManager.Remove(texStore.guiItem);
				}
				for (j = 0; j < button.otherLabels.Count; ++j)
				{
					StoreItemLabel labelStore = (StoreItemLabel)button.otherLabels[j];
					GUIManager.Remove(labelStore.guiItem);
				}
				// Removal is done in masterButtons' own loop, so storeItems and masterButtons stay
				// aligned only when the pair passed in sits at the same index.
				masterButtons.RemoveAt(indx);
				break;
			}
		}
	}

	/// <summary>
	/// Same removal for in-app items; it differs only in the item's type.
	/// </summary>
	static void RemoveInAppStoreItemWithButton(InGameStore.InAppPurchase storeItem, MasterStoreItem button)
	{
		int indx = 0;
		for (indx = 0; indx < storeItems.Count; ++indx)
		{
			if (storeItems[indx] == storeItem)
			{
				storeItems.RemoveAt(indx);
				break;
			}
		}

		for (indx = 0; indx < masterButtons.Count; ++indx)
		{
			if (masterButtons[indx] == button)
			{
				GUIManager.Remove(button.button);
				int j = 0;
				for (j = 0; j < button.otherButtons.Count; ++j)
				{
					StoreItemButton texStore = (StoreItemButton)button.otherButtons[j];
					GUIManager.Remove(texStore.guiItem);
				}
				for (j = 0; j < button.otherLabels.Count; ++j)
				{
					StoreItemLabel labelStore = (StoreItemLabel)button.otherLabels[j];
					GUIManager.Remove(labelStore.guiItem);
				}
				masterButtons.RemoveAt(indx);
				break;
			}
		}
	}

	/// <summary>
	/// Base type for both kinds of item, holding the gold price and the success/fail hooks that
	/// InitStore connects to ItemSuccess and ItemFail.
	/// </summary>
	class IStoreItem
	{
		public int nGold = 0;
		/// <summary>
		/// These events are static, so every item shares them: registering on one item registers
		/// for all, and DoSuccess or DoFail on any item runs every handler. Because InitStore
		/// registers once per tile, each handler is attached as many times as there are tiles
		/// built.
		/// </summary>
		protected static event System.Action successCallbacks;
		protected static event System.Action failCallbacks;

		public virtual void Init()
		{

		}

		public virtual void Shutdown()
		{

		}

		public void RegisterSuccess(System.Action f)
		{
			successCallbacks += f;
		}

		public void UnRegisterSuccess(System.Action f)
		{
			successCallbacks -= f;
		}

		public void RegisterFail(System.Action f)
		{
			failCallbacks += f;
		}

		public void UnRegisterFail(System.Action f)
		{
			failCallbacks -= f;
		}

		public void DoSuccess()
		{
			if (successCallbacks != null)
			{
				successCallbacks();
			}
		}
		public void DoFail()
		{
			if (failCallbacks != null)
			{
				failCallbacks();
			}
		}


	}

	/// <summary>
	/// Gold-priced item that resolves at once, with no billing round trip.
	/// </summary>
	class StoreItem : InGameStore.IStoreItem
	{
		public string playerPrefName;

		public StoreItem(string prefName, int gold)
		{
			playerPrefName = prefName;
			nGold = gold;
		}

		public override void Init()
		{
		}

		public override void Shutdown()
		{
		}

		/// <summary>
		/// GlobalManager.CanPurchase decides affordability. On success, Success marks the pref,
		/// charges the gold and fires the success hooks; otherwise Fail shows an alert and fires
		/// the fail hooks.
		/// </summary>
		public bool TryPurchase()
		{
			if (GlobalManager.CanPurchase(nGold))
			{
				Success();
				return true;
			}
			else
			{
				Fail();
				return false;
			}
		}

		public void Success()
		{
			// The pref is written only when it is 0, so any nonzero value already stored is kept.
			if (PlayerPrefs.GetInt(playerPrefName) == 0)
			{
				PlayerPrefs.SetInt(playerPrefName, 1);
			}
			GlobalManager.Purchase(nGold);
			DoSuccess();
		}

		public void Fail()
		{
			Text2DSpawn.SpawnText(eTextSpawnType.TEXT_ALERT, "Not Enough Gold",
				Screen.width * 0.5f, Screen.height * 0.5f - 64, 2.0f);
			DoFail();
		}
	}

	/// <summary>
	/// Wraps one Unibiller item. The purchase result arrives later through Unibiller's events
	/// rather than from TryPurchase.
	/// </summary>
	class InAppPurchase : InGameStore.IStoreItem
	{
		public PurchasableItem item;
		public string functionToCall;
		public event System.Action successFunction;

		public InAppPurchase(PurchasableItem purchaseItem, string funcToCall)
		{
			functionToCall = funcToCall;
			item = purchaseItem;
			Init();

			// Each instance subscribes its own handlers, so every instance receives every
			// Unibiller completion, cancel and failure.
			Unibiller.onPurchaseCancelled += PurchaseCancelled;
			Unibiller.onPurchaseFailed += PurchaseFailed;
			Unibiller.onPurchaseComplete += PurchaseSuccess;
		}

		/// <summary>
		/// Removes the three handlers that the constructor attached.
		/// </summary>
		~InAppPurchase()
		{
			Unibiller.onPurchaseCancelled -= PurchaseCancelled;
			Unibiller.onPurchaseFailed -= PurchaseFailed;
			Unibiller.onPurchaseComplete -= PurchaseSuccess;
		}


		/// <summary>
		/// Starts the platform purchase and returns without a result; success or failure comes back
		/// through the handlers below.
		/// </summary>
		public void TryPurchase()
		{
			RegisterEvents();
			Unibiller.initiatePurchase(item, string.Empty);
		}

		public override void Init()
		{
			if (item.PurchaseType == PurchaseType.NonConsumable)
			{
				bool bBought = false;
				if (PlayerPrefs.GetInt(item.name) == 0)
				{
				}
				else
				{
					bBought = true;
				}
			}
			else
			{

			}

		}

		public override void Shutdown()
		{
			if (PlayerPrefs.GetInt(item.name) == 0)
			{
				UnRegisterEvents();
			}
		}

		public void RegisterEvents()
		{
		}

		public void UnRegisterEvents()
		{
		}


		public void PurchaseFail()
		{
			DoFail();
		}

		/// <summary>
		/// Compares Ids because every instance receives every completion. Marking the pref named
		/// after the item is what lets InitStore skip an owned non-consumable on the next launch.
		/// </summary>
		public void PurchaseSuccess(PurchasableItem purchaseItem)
		{
			print("purchase successfull reg: " + purchaseItem.Id);
			if (item.Id == purchaseItem.Id)
			{
				print("processing purchase");

				// Set only if still 0, like StoreItem.Success.
				if (PlayerPrefs.GetInt(purchaseItem.name) == 0)
				{
					PlayerPrefs.SetInt(purchaseItem.name, 1);
				}

				DoSuccess();


				if (item.PurchaseType == PurchaseType.NonConsumable)
				{
					UnRegisterEvents();
				}
			}
		}

		public void PurchaseCancelled(PurchasableItem purchaseItem)
		{
			print("purchase cancelled: " + purchaseItem.Id);
			PurchaseFail();
		}


		/// <summary>
		/// Fires the fail hooks and also shows a 5-second "Failed to purchase" alert at the centre
		/// of the screen.
		/// </summary>
		public void PurchaseFailed(PurchasableItem purchaseItem)
		{
			print("purchase failed: " + purchaseItem.Id);
			PurchaseFail();
			Text2DSpawn.SpawnText(eTextSpawnType.TEXT_ALERT, "Failed to purchase",
			Screen.width * 0.5f, Screen.height * 0.5f, 5.0f);
		}
	}
}

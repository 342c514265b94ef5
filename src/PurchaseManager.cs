/*
 * Wraps Unity IAP for the game: it maps game item keys to store product IDs, registers those
 * products, starts purchases and passes the results to listeners. A caller sets a PurchaseListener
 * and calls InitializePurchasing with a QueryPurchaseListener. The store then answers through
 * OnInitialized or OnInitializeFailed, which report to the query listener. After that,
 * BuyProductID starts purchases, and each completed purchase reaches the purchase listener through
 * ProcessPurchase. Neither listener is checked for null, so each must be set before the callback
 * that uses it arrives.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;

/// <summary>
/// Implementing IStoreListener makes Unity IAP call OnInitialized, OnInitializeFailed,
/// ProcessPurchase and OnPurchaseFailed on this object.
/// </summary>
public class PurchaseManager : MonoBehaviour, IStoreListener
{
    /// <summary>
    /// Set by the first instance to wake; any later instance destroys its own GameObject in Awake.
    /// </summary>
    [HideInInspector]
    public static PurchaseManager Instance;

    /// <summary>
    /// Fixed IDs that BuyConsumable and BuySubscription pass to BuyProductID.
    /// </summary>
    public static string kProductIDConsumable = "consumable";
    public static string kProductIDNonConsumable = "nonconsumable";
    public static string kProductIDSubscription = "subscription";

    private static string kProductNameAppleSubscription = "com.unity3d.subscription.new";
    private static string kProductNameGooglePlaySubscription = "com.unity3d.subscription.original";

    /// <summary>
    /// Two-way lookup between GameContants keys for hero classes, gem packs and party upgrades and
    /// the store product IDs. The ID prefixes unlock, gem_pack and max_level decide each product's
    /// type when it is registered.
    /// </summary>
    public class ProductId
    {
        public static readonly string PRODUCT_ID_UNLOCK_THIEF = "unlock_thief";
        public static readonly string PRODUCT_ID_UNLOCK_ARCHER = "unlock_archer";
        public static readonly string PRODUCT_ID_UNLOCK_PRIEST = "unlock_priest";
        public static readonly string PRODUCT_ID_UNLOCK_WIZARD = "unlock_wizard";
        public static readonly string PRODUCT_ID_UNLOCK_BARBARIAN = "unlock_barbarian";
        public static readonly string PRODUCT_ID_UNLOCK_DRUID = "unlock_druid";
        public static readonly string PRODUCT_ID_UNLOCK_PALADIN = "unlock_paladin";
        public static readonly string PRODUCT_ID_UNLOCK_TEMPLAR = "unlock_templar";
        public static readonly string PRODUCT_ID_UNLOCK_NECROMANCER = "unlock_necromancer";

        public static readonly string PRODUCT_ID_GEM_PACK_LARGE = "gem_pack_large";
        public static readonly string PRODUCT_ID_GEM_PACK_MEDIUM = "gem_pack_medium";
        public static readonly string PRODUCT_ID_GEM_PACK_SMALL = "gem_pack_small";
        public static readonly string PRODUCT_ID_GEM_PACK_TINY = "gem_pack_tiny";

        public static readonly string PRODUCT_ID_MAX_LEVEL_RELOAD_HERO = "max_level_reload_hero";
        public static readonly string PRODUCT_ID_MAX_LEVEL_HERO_APPEARANCE = "max_level_hero_appearance";
        public static readonly string PRODUCT_ID_MAX_LEVEL_COST_REDUCTION = "max_level_cost_reduction";
        public static readonly string PRODUCT_ID_MAX_LEVEL_GOLD_BONUS = "max_level_gold_bonus";
        public static readonly string PRODUCT_ID_MAX_LEVEL_OFFLINE_GOLD = "max_level_offline_gold";
        public static readonly string PRODUCT_ID_MAX_LEVEL_GAME_SPEED = "max_level_game_speed";


        /// <summary>
        /// Keys must be distinct: the collection initializer calls Add, so a repeated key would
        /// throw when the class is first used.
        /// </summary>
        private static readonly Dictionary<string, string> productIDDictionary = new Dictionary<string, string>
        {
            { GameContants.HeroClass.Thief.Value, PRODUCT_ID_UNLOCK_THIEF },
            { GameContants.HeroClass.Archer.Value, PRODUCT_ID_UNLOCK_ARCHER },
            { GameContants.HeroClass.Priest.Value, PRODUCT_ID_UNLOCK_PRIEST },
            { GameContants.HeroClass.Wizard.Value, PRODUCT_ID_UNLOCK_WIZARD },
            { GameContants.HeroClass.Barbarian.Value, PRODUCT_ID_UNLOCK_BARBARIAN },
            { GameContants.HeroClass.Druid.Value, PRODUCT_ID_UNLOCK_DRUID },
            { GameContants.HeroClass.Paladin.Value, PRODUCT_ID_UNLOCK_PALADIN },
            { GameContants.HeroClass.Templar.Value, PRODUCT_ID_UNLOCK_TEMPLAR },
            { GameContants.HeroClass.Necromancer.Value, PRODUCT_ID_UNLOCK_NECROMANCER },

            { GameContants.GemPack.Large.Value, PRODUCT_ID_GEM_PACK_LARGE },
            { GameContants.GemPack.Medium.Value, PRODUCT_ID_GEM_PACK_MEDIUM },
            { GameContants.GemPack.Small.Value, PRODUCT_ID_GEM_PACK_SMALL },
            { GameContants.GemPack.Tiny.Value, PRODUCT_ID_GEM_PACK_TINY },

            { GameContants.PartyUpgrade.ReloadButtonUpgrade.Value, PRODUCT_ID_MAX_LEVEL_RELOAD_HERO },
            { GameContants.PartyUpgrade.HeroPool.Value, PRODUCT_ID_MAX_LEVEL_HERO_APPEARANCE },
            { GameContants.PartyUpgrade.CostReductionBonus.Value, PRODUCT_ID_MAX_LEVEL_COST_REDUCTION },
            { GameContants.PartyUpgrade.GoldBonus.Value, PRODUCT_ID_MAX_LEVEL_GOLD_BONUS },
            { GameContants.PartyUpgrade.OfflineGoldBonus.Value, PRODUCT_ID_MAX_LEVEL_OFFLINE_GOLD },
            { GameContants.PartyUpgrade.GameSpeed.Value, PRODUCT_ID_MAX_LEVEL_GAME_SPEED }
        };


        /// <summary>
        /// Throws KeyNotFoundException for a key not in the map; call HasProductID first when the
        /// key may be missing.
        /// </summary>
        public static string GetProductID(string key)
        {
            return productIDDictionary[key];
        }

        public static bool HasProductID(string key)
        {
            return productIDDictionary.ContainsKey(key);
        }

        /// <summary>
        /// Reverse lookup by a linear scan using ordinal string equality.
        /// </summary>
        public static string GetKeyOfProductID(string productID)
        {
            foreach (var pair in productIDDictionary)
            {
                if (pair.Value.Equals(productID))
                {
                    return pair.Key;
                }
            }

            // Returned when no product ID matches, so callers must check for it.
            return string.Empty;
        }

        /// <summary>
        /// Copies every mapped product ID into a new list, which InitializePurchasing uses to
        /// register products.
        /// </summary>
        public static List<string> GetProductIdList()
        {
            List<string> productIdList = new List<string>();
            foreach(var pair in productIDDictionary)
            {
                productIdList.Add(pair.Value);
            }

            return productIdList;
        }
    }

    // Product managing of IAP.
    private IStoreController storeController;
    // The Apple Subsystem IStore interface for both Mac OS and iOS stores.
    private IExtensionProvider storeExtensionProvider;

    /// <summary>
    /// Receives the initialization result; replaced only when InitializePurchasing actually starts
    /// an initialization.
    /// </summary>
    private QueryPurchaseListener queryListener;
    /// <summary>
    /// Receives each completed purchase from ProcessPurchase; set through SetPurchaseListener.
    /// </summary>
    private PurchaseListener purchaseListener;

    /// <summary>
    /// Keeps one instance: a duplicate destroys its own GameObject.
    /// </summary>
    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        else if (Instance != this)
        {
            Destroy(gameObject);
        }
        // Applies to the root of this object's hierarchy, so the root and everything under it
        // survive scene loads.
        DontDestroyOnLoad(transform.root.gameObject);
    }

    void Start()
    {
        // Clears Unity IAP's transaction log when this object starts.
        UnityPurchasing.ClearTransactionLog();
    }

    public void SetPurchaseListener(PurchaseListener purchaseListener)
    {
        this.purchaseListener = purchaseListener;
    }

    /// <summary>
    /// Builds the product catalogue and starts Unity IAP's asynchronous initialization; the result
    /// arrives later in OnInitialized or OnInitializeFailed, not when this method returns.
    /// </summary>
    public void InitializePurchasing(QueryPurchaseListener listener)
    {
        // If we have already connected to Purchasing then bail out
        if (IsInitialized() == true)
        {
            // Once initialized, a second call returns here without storing or calling the new
            // listener, so that listener hears nothing.
            return;
        }
        queryListener = listener;

        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

        // Adding products to the purchasing system
        List<string> productIdList = ProductId.GetProductIdList();
        foreach (string productId in productIdList)
        {
            // The product type comes from an ordinal prefix match: gem_pack IDs are consumable,
            // unlock and max_level IDs are non-consumable, and an ID with none of these prefixes
            // is not added.
            if (productId.StartsWith("gem_pack", System.StringComparison.Ordinal))
            {
                Debug.Log("consumable: " + productId);
                builder.AddProduct(productId, ProductType.Consumable);
            } else if (productId.StartsWith("unlock", System.StringComparison.Ordinal) || productId.StartsWith("max_level", System.StringComparison.Ordinal)){
                builder.AddProduct(productId, ProductType.NonConsumable);
            }
        }

        // Initializing product
        UnityPurchasing.Initialize(this, builder);

        
    }

    /// <summary>
    /// Both references are set only in OnInitialized, so this stays false until the store reports
    /// success, including after a failed initialization.
    /// </summary>
    public bool IsInitialized()
    {
        // Check for controller
        return storeController != null && storeExtensionProvider != null;
    }

    // for showing price on GUI
    public string GetProductPrice(string key)
    {
        // Before initialization the result is the fixed text "Not available" instead of a store
        // price.
        if(storeController == null)
        {
            return "Not available";
        }
        // key is looked up as a store product ID, not a GameContants key; convert with
        // ProductId.GetProductID first.
        return storeController.products.WithID(key).metadata.localizedPriceString;
    }

    public void BuyConsumable()
    {
        BuyProductID(kProductIDConsumable);
    }

    /// <summary>
    /// Like GetProductPrice, this expects a store product ID.
    /// </summary>
    public void BuyNonConsumable(string key)
    {
        BuyProductID(key);
    }

    public void BuySubscription()
    {
        BuyProductID(kProductIDSubscription);
    }

    /// <summary>
    /// Only starts the purchase; success arrives later through ProcessPurchase and failure through
    /// OnPurchaseFailed.
    /// </summary>
    public void BuyProductID(string productId)
    {
        // When not initialized, or when the product is missing or unavailable, the call only logs
        // and neither listener is told.
        if (IsInitialized())
        {
            // Lookup the product in the Product reference list by storeSpecificId.
            Product product = storeController.products.WithID(productId);

            // If the look up found this product and it is available for purchase.
            if (product != null && product.availableToPurchase)
            {
                Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
                // ... buy the product.
                // Asynchronously.
                storeController.InitiatePurchase(product);
            }
            else
            {
                Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
            }
        }
        else
        {
            Debug.Log("BuyProductID FAIL. Not initialized.");
        }
    }

    // Restore purchase is only applicable to iOS and Mac OS.
    public void RestorePurchases()
    {
        // If Purchasing has not yet been set up ...
        if (!IsInitialized())
        {
            // ... report the situation and stop restoring. Consider either waiting for Purchasing initialization to complete, or retrying intialization.
            Debug.Log("RestorePurchases FAIL. Not initialized.");
            // Stops before storeExtensionProvider is used, since that reference is set only once
            // initialization succeeds.
            return;
        }

        // If we are running on an Apple device ... 
        if (Application.platform == RuntimePlatform.IPhonePlayer ||
            Application.platform == RuntimePlatform.OSXPlayer)
        {
            // ... begin restoring purchases
            Debug.Log("RestorePurchases started ...");

            // Fetch the Apple store-specific subsystem.
            var apple = storeExtensionProvider.GetExtension<IAppleExtensions>();
            // Begin the asynchronous process of restoring purchases. Expect a confirmation response in 
            // the Action<bool> below, and ProcessPurchase if there are previously purchased products to restore.
            apple.RestoreTransactions((result) =>
                {
                    // The first phase of restoration. If no more responses are received on ProcessPurchase then 
                    // no purchases are available to be restored.
                    Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
                });
        }
        // Otherwise ...
        else
        {
            // We are not running on an Apple device. No work is necessary to restore purchases.
            Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
        }
    }

    /// <summary>
    /// Unity IAP calls this after a successful Initialize; storing both references here is what
    /// makes IsInitialized true.
    /// </summary>
    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        Debug.Log("OnInitialized: PASS");
        storeController = controller;
        storeExtensionProvider = extensions;

        ProductCollection productCollection = storeController.products;
        Product[] productList = productCollection.all;
        foreach (var product in productList)
        {
            Debug.Log(string.Format("{0}, purchased:{1}", product.metadata.localizedTitle, product.hasReceipt));// important, for non-consum
        }

        // Every registered product is passed, owned or not, so the listener can read hasReceipt to
        // find owned ones; queryListener was set by InitializePurchasing before initialization
        // started.
        queryListener.OnSucess(productList);
    }

    /// <summary>
    /// Valid only after OnInitialized; before that storeController is null and the member access
    /// throws NullReferenceException.
    /// </summary>
    public Product[] GetAllProduct()
    {
        ProductCollection productCollection = storeController.products;
        return productCollection.all;
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
        // IsInitialized stays false afterwards, so InitializePurchasing can be called again to
        // retry.
        queryListener.OnFailure();
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        // Products restored through RestorePurchases also arrive here, so purchaseListener must be
        // set before any purchase or restore completes, or this line throws.
        purchaseListener.OnSuccess(args.purchasedProduct);
        // Returning Complete tells Unity IAP the purchase is finished as soon as the listener
        // returns, so it is not delivered again.
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        // Only logs; the purchase listener's OnFailure is not called.
        Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
    }

    public void FinishTransaction(ProductDefinition product, string transactionId)
    {
    }

    /// <summary>
    /// Within this class only OnSuccess is called, from ProcessPurchase.
    /// </summary>
    public interface PurchaseListener
	{
		void OnSuccess(Product purchasedProduct);
		void OnFailure();
	}

	/// <summary>
	/// OnSucess receives every product after initialization succeeds; OnFailure is called when
	/// initialization fails.
	/// </summary>
	public interface QueryPurchaseListener
	{
		void OnSucess(Product[] products);
		void OnFailure();
	}
}

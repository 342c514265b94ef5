// Stand-in for Unity IAP (UnityEngine.Purchasing): UnityPurchasing, the store that answers on a later frame; it is unpaid unless a test pays.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public static class UnityPurchasing
    {
        /// <summary>Test/host setting: initialisation answers OnInitializeFailed. The environment setting GAME_STORE_FAIL=1 does the same.</summary>
        public static bool FailInitializationForTest;

        private static bool payNextPurchase;

        public static void ClearTransactionLog()
        {
            Engine.Log("store: ClearTransactionLog");
        }

        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            List<Product> products = new List<Product>();
            foreach (ProductDefinition definition in builder.definitions)
            {
                products.Add(new Product(definition));
            }
            StoreController controller = new StoreController(listener, new ProductCollection(products.ToArray()));

            Later(() =>
            {
                if (FailInitializationForTest || Environment.GetEnvironmentVariable("GAME_STORE_FAIL") == "1")
                {
                    Engine.Log("store: initialisation failed");
                    listener.OnInitializeFailed(InitializationFailureReason.PurchasingUnavailable);
                }
                else
                {
                    Engine.Log("store: initialised with " + products.Count + " products");
                    listener.OnInitialized(controller, new ExtensionProvider());
                }
            });
        }

        /// <summary>For tests only: the next InitiatePurchase is paid, so ProcessPurchase is called instead of OnPurchaseFailed.</summary>
        public static void CompleteNextPurchaseForTest()
        {
            payNextPurchase = true;
        }

        internal static void Purchase(IStoreListener listener, Product product)
        {
            bool paid = payNextPurchase;
            payNextPurchase = false;
            Engine.Log("store: purchase " + product.definition.id + (paid ? " paid by test" : " unpaid"));
            Later(() =>
            {
                if (paid)
                {
                    product.hasReceipt = true;
                    listener.ProcessPurchase(new PurchaseEventArgs(product));
                }
                else
                {
                    listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                }
            });
        }

        // This stand-in's state is cleared at each Engine.Reset.
        static UnityPurchasing()
        {
            Engine.Resetting += OnResetting;
        }

        /// <summary>Runs the action on a later frame, as the service would answer.</summary>
        internal static void Later(Action action)
        {
            Engine.Later(action);
        }

        private static void OnResetting()
        {
            payNextPurchase = false;
            FailInitializationForTest = false;
        }
    }

    internal class StoreController : IStoreController
    {
        private readonly IStoreListener listener;

        public StoreController(IStoreListener listener, ProductCollection products)
        {
            this.listener = listener;
            this.products = products;
        }

        public ProductCollection products { get; private set; }

        public void InitiatePurchase(Product product)
        {
            UnityPurchasing.Purchase(listener, product);
        }
    }

    internal class ExtensionProvider : IExtensionProvider
    {
        public T GetExtension<T>()
        {
            if (typeof(T) == typeof(IAppleExtensions))
            {
                return (T)(object)new AppleExtensions();
            }
            return default(T);
        }
    }

    internal class AppleExtensions : IAppleExtensions
    {
        // Nothing was ever bought, so a restore finds nothing.
        public void RestoreTransactions(Action<bool> callback)
        {
            UnityPurchasing.Later(() => callback(true));
        }
    }
}

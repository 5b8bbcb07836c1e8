// Stands in for Unity IAP (UnityEngine.Purchasing): products and prices come from Plugins/catalog.txt
// (one "product id|price" a line); a purchase answers unpaid (PaymentDeclined) unless a test has set
// UnityPurchasing.payForTests; restore replays the non-consumables paid in this process.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable }

    public enum PurchaseProcessingResult { Complete, Pending }

    public enum PurchaseFailureReason { ProductUnavailable, PaymentDeclined }

    public enum InitializationFailureReason { AppNotKnown, PurchasingUnavailable, NoProductsAvailable }

    public interface IStoreListener {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product item, PurchaseFailureReason r);
        void OnInitializeFailed(InitializationFailureReason error);
    }

    public interface IStoreController {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    public interface IExtensionProvider {
        T GetExtension<T>();
    }

    public interface IAppleExtensions {
        void RestoreTransactions(Action<bool> callback);
    }

    public class ProductDefinition {
        public string id { get; private set; }
        public ProductType type { get; private set; }

        public ProductDefinition(string id, ProductType type) {
            this.id = id;
            this.type = type;
        }
    }

    public class ProductMetadata {
        public string localizedPriceString { get; private set; }

        public ProductMetadata(string localizedPriceString) {
            this.localizedPriceString = localizedPriceString;
        }
    }

    public class Product {
        public ProductDefinition definition { get; private set; }
        public ProductMetadata metadata { get; private set; }
        public bool availableToPurchase { get; private set; }
        public string receipt { get; internal set; }

        internal Product(ProductDefinition definition, ProductMetadata metadata, bool availableToPurchase) {
            this.definition = definition;
            this.metadata = metadata;
            this.availableToPurchase = availableToPurchase;
        }
    }

    public class ProductCollection {
        readonly List<Product> all;

        internal ProductCollection(List<Product> all) {
            this.all = all;
        }

        public Product WithID(string id) {
            foreach (Product p in all) {
                if (p.definition.id == id) return p;
            }
            return null;
        }
    }

    public class PurchaseEventArgs {
        public Product purchasedProduct { get; private set; }

        internal PurchaseEventArgs(Product purchasedProduct) {
            this.purchasedProduct = purchasedProduct;
        }
    }

    public class StandardPurchasingModule {
        static readonly StandardPurchasingModule instance = new StandardPurchasingModule();

        StandardPurchasingModule() {
        }

        public static StandardPurchasingModule Instance() {
            return instance;
        }
    }

    public class ConfigurationBuilder {
        internal readonly List<ProductDefinition> definitions = new List<ProductDefinition>();

        ConfigurationBuilder() {
        }

        /// <summary>
        /// The module argument is ignored here, whereas in Unity IAP the module decides which store
        /// the builder sets up.
        /// </summary>
        public static ConfigurationBuilder Instance(StandardPurchasingModule module) {
            return new ConfigurationBuilder();
        }

        public void AddProduct(string id, ProductType type) {
            definitions.Add(new ProductDefinition(id, type));
        }
    }

    public static class UnityPurchasing {
        // Set by a test's own call to have purchases paid; nothing in the game sets it.
        public static bool payForTests = false;

        // Products paid in this process, in order.
        static readonly List<Product> paid = new List<Product>();
        static int transactions = 0;

        /// <summary>
        /// Both outcomes reach the listener before Initialize returns, whereas Unity IAP reports
        /// initialisation asynchronously once the store has answered.
        /// </summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder) {
            string path = Path.Combine(AppContext.BaseDirectory, "Plugins", "catalog.txt");
            if (!File.Exists(path)) {
                Debug.Log("Store: no catalog at " + path);
                listener.OnInitializeFailed(InitializationFailureReason.PurchasingUnavailable);
                return;
            }
            Dictionary<string, string> prices = new Dictionary<string, string>();
            foreach (string line in File.ReadAllLines(path)) {
                string[] parts = line.Split('|');
                if (parts.Length < 2 || parts[0].Trim() == string.Empty) continue;
                prices[parts[0].Trim()] = parts[1].Trim();
            }

            List<Product> products = new List<Product>();
            int available = 0;
            foreach (ProductDefinition d in builder.definitions) {
                string price;
                if (prices.TryGetValue(d.id, out price)) {
                    products.Add(new Product(d, new ProductMetadata(price), true));
                    available++;
                }
                else {
                    Debug.Log("Store: " + d.id + " is not in the catalog");
                    products.Add(new Product(d, new ProductMetadata(string.Empty), false));
                }
            }
            if (available == 0) {
                listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
                return;
            }
            Store store = new Store(listener, new ProductCollection(products));
            listener.OnInitialized(store, store);
        }

        internal static void Purchase(IStoreListener listener, Product product) {
            if (product == null) {
                Debug.Log("Store: no product to purchase");
                return;
            }
            if (!product.availableToPurchase) {
                listener.OnPurchaseFailed(product, PurchaseFailureReason.ProductUnavailable);
                return;
            }
            if (!payForTests) {
                Debug.Log("Store: " + product.definition.id + " was not paid");
                listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                return;
            }
            transactions++;
            product.receipt = "{\"Store\":\"StandIn\",\"TransactionID\":\"" + transactions + "\",\"ProductID\":\"" + product.definition.id + "\"}";
            paid.Add(product);
            Debug.Log("Store: " + product.definition.id + " paid " + product.metadata.localizedPriceString);
            // The listener's result is ignored, so a Pending answer leaves nothing open here;
            // Unity IAP keeps such a transaction pending until the controller's
            // ConfirmPendingPurchase is called.
            listener.ProcessPurchase(new PurchaseEventArgs(product));
        }

        internal static void Restore(IStoreListener listener, ProductCollection products, Action<bool> callback) {
            List<string> replayed = new List<string>();
            foreach (Product p in paid.ToArray()) {
                if (p.definition.type != ProductType.NonConsumable) continue;
                if (replayed.Contains(p.definition.id)) continue;
                replayed.Add(p.definition.id);
                // Replays the product of the current initialisation when it has one.
                Product current = products.WithID(p.definition.id);
                if (current == null) current = p;
                current.receipt = p.receipt;
                Debug.Log("Store: restoring " + p.definition.id);
                listener.ProcessPurchase(new PurchaseEventArgs(current));
            }
            // The callback always gets true and runs before RestoreTransactions returns, whereas
            // Unity IAP's Apple restore finishes asynchronously and can report false when the
            // restore fails.
            if (callback != null) callback(true);
        }
    }

    // The controller and its extensions for one initialisation.
    class Store : IStoreController, IExtensionProvider, IAppleExtensions {
        readonly IStoreListener listener;
        readonly ProductCollection collection;

        public Store(IStoreListener listener, ProductCollection collection) {
            this.listener = listener;
            this.collection = collection;
        }

        public ProductCollection products { get { return collection; } }

        public void InitiatePurchase(Product product) {
            UnityPurchasing.Purchase(listener, product);
        }

        public T GetExtension<T>() {
            if (this is T) return (T)(object)this;
            return default(T);
        }

        public void RestoreTransactions(Action<bool> callback) {
            UnityPurchasing.Restore(listener, collection, callback);
        }
    }
}

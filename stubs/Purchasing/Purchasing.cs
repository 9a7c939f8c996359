// Stand-in for Unity IAP (billing): purchases answer unpaid unless a test accepts payment.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing;

public enum ProductType { Consumable, NonConsumable, Subscription }
public enum PurchaseProcessingResult { Complete, Pending }
public enum PurchaseFailureReason { PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid, UserCancelledPurchase, PaymentDeclined, DuplicateTransaction, Unknown }
public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }

public interface IStoreListener
{
    void OnInitialized(IStoreController controller, IExtensionProvider extensions);
    void OnInitializeFailed(InitializationFailureReason error);
    PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
    void OnPurchaseFailed(Product product, PurchaseFailureReason reason);
}

public interface IStoreController
{
    ProductCollection products { get; }
    void InitiatePurchase(Product product);
}

public interface IExtensionProvider
{
    T GetExtension<T>();
}

public interface IStoreExtension
{
}

public interface IAppleExtensions : IStoreExtension
{
    void RegisterPurchaseDeferredListener(Action<Product> callback);
}

public interface IPurchasingModule
{
}

public class StandardPurchasingModule : IPurchasingModule
{
    public static StandardPurchasingModule Instance() => new();
}

public class ProductDefinition
{
    public string id;
    public ProductType type;
}

public class ProductMetadata
{
    public string localizedTitle, localizedPriceString, isoCurrencyCode;
    public decimal localizedPrice;
}

public class Product
{
    public ProductDefinition definition;
    public ProductMetadata metadata;
    public bool availableToPurchase, hasReceipt;
    public string transactionID;
}

public class ProductCollection
{
    public Product[] all;

    public Product WithID(string id) => all.FirstOrDefault(p => p.definition.id == id);
}

public class PurchaseEventArgs(Product purchasedProduct)
{
    public readonly Product purchasedProduct = purchasedProduct;
}

public class ConfigurationBuilder
{
    internal readonly List<ProductDefinition> Definitions = new();

    public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest) => new();

    public ConfigurationBuilder AddProduct(string id, ProductType type)
    {
        Definitions.Add(new ProductDefinition { id = id, type = type });
        return this;
    }
}

public static class UnityPurchasing
{
    static bool _paymentAccepted;

    static UnityPurchasing()
    {
        Engine.Resetting += () => _paymentAccepted = false;
    }

    public static void SetPaymentAccepted(bool accepted) => _paymentAccepted = accepted;

    public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
    {
        var store = new Store(listener);
        // Every product is available at a fixed 0.99 USD, and its title is its id, unlike store
        // metadata.
        store.products.all = builder.Definitions.Select(d => new Product
        {
            definition = d,
            availableToPurchase = true,
            metadata = new ProductMetadata { localizedTitle = d.id, localizedPriceString = "$0.99", localizedPrice = 0.99m, isoCurrencyCode = "USD" }
        }).ToArray();
        listener.OnInitialized(store, store);
    }

    class Store(IStoreListener listener) : IStoreController, IExtensionProvider, IAppleExtensions
    {
        public ProductCollection products { get; } = new();

        public T GetExtension<T>() => this is T extension ? extension : default;

        public void RegisterPurchaseDeferredListener(Action<Product> callback)
        {
            // No purchase is ever deferred here.
        }

        public void InitiatePurchase(Product product)
        {
            // Declined unless SetPaymentAccepted(true) was called; a real store asks the user.
            if (!_paymentAccepted)
            {
                listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                return;
            }
            product.transactionID = Guid.NewGuid().ToString();
            product.hasReceipt = true;
            // A Pending result is not kept or delivered again here, unlike Unity IAP.
            listener.ProcessPurchase(new PurchaseEventArgs(product));
        }
    }
}

// Stand-in for Unity IAP (UnityEngine.Purchasing) and the store behind it
// (UnityEngine.Purchasing.Extension): no store is reached. Every purchase is answered as not paid;
// only a test's own call to Store.AnswerPaid makes it answer paid.
using System;
using UnityEngine;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable }

    public class ProductDefinition
    {
        public string id;
        public ProductType type;

        public ProductDefinition(string id, ProductType type) => (this.id, this.type) = (id, type);
    }

    public class Product
    {
        public ProductDefinition definition;
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct;
    }

    /// <summary>Told by the store when a product is bought and paid for.</summary>
    public interface IStoreListener
    {
        void ProcessPurchase(PurchaseEventArgs args);
    }
}

namespace UnityEngine.Purchasing.Extension
{
    public static class Store
    {
        static IStoreListener listener;
        static ProductDefinition[] products = new ProductDefinition[0];
        static bool paid;

        public static void Initialize(IStoreListener storeListener, params ProductDefinition[] definitions) =>
            (listener, products) = (storeListener, definitions);

        public static void AnswerPaid(bool answer) => paid = answer;

        public static void Purchase(string productId)
        {
            var definition = Array.Find(products, p => p.id == productId);
            if (definition == null || !paid)
            {
                Debug.Log("store: " + productId + " not paid");
                return;
            }
            listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = new Product { definition = definition } });
        }
    }
}

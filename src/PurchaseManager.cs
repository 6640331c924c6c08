/*
 * Registers "AllSkins" with the store as non-consumable on Awake and forwards buy requests by id;
 * a non-consumable purchase reaching ProcessPurchase goes to every subscriber of the static event,
 * or nowhere if there are none.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Extension;

/// <summary>
/// Sells the non-consumable "AllSkins" through the store; GamePurchase listens for it.
/// </summary>
public class PurchaseManager : MonoBehaviour, IStoreListener
{
    public static event Action<PurchaseEventArgs> OnPurchaseNonConsumable;

    void Awake()
    {
        Store.Initialize(this, new ProductDefinition("AllSkins", ProductType.NonConsumable));
    }

    public void BuyNonConsumable(string productId)
    {
        Store.Purchase(productId);
    }

    public void ProcessPurchase(PurchaseEventArgs args)
    {
        if (args.purchasedProduct.definition.type == ProductType.NonConsumable)
        {
            OnPurchaseNonConsumable?.Invoke(args);
        }
    }
}

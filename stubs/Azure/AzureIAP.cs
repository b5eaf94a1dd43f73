// Stands in for the maker's AzureIAP (in-app billing): Buy never pays; only a test can complete a purchase.
using System;
using UnityEngine;

public static class AzureIAP
{
    public static event Action<string> ProductBought;

    public static void Buy(string productId) { Debug.Log("AzureIAP: no store, " + productId + " not bought"); }

    // For tests only (InternalsVisibleTo Game.Tests): the store reports a paid product.
    internal static void CompletePurchase(string productId)
    {
        if (ProductBought != null) ProductBought(productId);
    }
}

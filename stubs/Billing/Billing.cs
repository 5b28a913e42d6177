// Stand-in for the in-app billing plugin: there is no store here, so every purchase answers unpaid
// (purchaseFailed). Nothing in it pays; only a test's own call may raise purchaseSuccessful.
using System;
using UnityEngine;

public static class RRInappBillingCallback
{
    public static Action<string> purchaseSuccessful;
    public static Action<string> purchaseCancelled;
    public static Action<string> purchaseFailed;
    public static Action<string> purchaseOrderReady;
}

public static class RRInappBillingPluginKit
{
    public static int currencyAmount;
    public static int currencyType;
    public static float realMoney;

    public static void InitInAppBillingSupport() { Debug.Log("[billing] no store on this platform"); }

    public static void BuyProduct(string productId) { Refuse(productId); }

    // The editor's fake purchase goes to the same store, which pays nothing.
    public static void BuySuccesfulPurchase() { Refuse("editor purchase"); }

    static void Refuse(string productId)
    {
        Debug.Log("[billing] " + productId + ": not paid");
        if (RRInappBillingCallback.purchaseFailed != null) RRInappBillingCallback.purchaseFailed("not paid");
    }
}

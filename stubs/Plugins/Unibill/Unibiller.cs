// Stand-in for Unibill (a third-party in-app billing library): lists the products of Resources/Unibill/Products;
// every purchase fails as unpaid. Only a test's own call (Unibiller.MarkPaidByTest) marks a product bought.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum UnibillState { SUCCESS, CRITICAL_ERROR }

public enum PurchaseType { Consumable, NonConsumable }

public class PurchasableItem
{
    public string Id { get; private set; }
    public string name { get; private set; }
    public string localizedPriceString { get; private set; }
    public PurchaseType PurchaseType { get; private set; }

    internal PurchasableItem(string id, string name, string price, PurchaseType type)
    {
        Id = id; this.name = name; localizedPriceString = price; PurchaseType = type;
    }
}

public static class Unibiller
{
    static readonly Dictionary<string, int> purchases = new Dictionary<string, int>();

    public static event Action<UnibillState> onBillerReady;
    public static event Action<Unibill.PurchaseEvent> onPurchaseCompleteEvent;
    public static event Action<Unibill.PurchaseFailedEvent> onPurchaseFailed;

    public static PurchasableItem[] AllPurchasableItems { get; private set; } = new PurchasableItem[0];

    // Reads the product list ("id | name | price | type" lines) and reports the biller ready.
    public static void Initialise()
    {
        TextAsset data = Resources.Load<TextAsset>("Unibill/Products");
        if (data == null)
        {
            if (onBillerReady != null) onBillerReady(UnibillState.CRITICAL_ERROR);
            return;
        }
        var items = new List<PurchasableItem>();
        foreach (string line in data.text.Split('\n'))
        {
            string[] f = line.Split('|');
            if (f.Length < 4 || line.TrimStart().StartsWith("#")) continue;
            items.Add(new PurchasableItem(f[0].Trim(), f[1].Trim(), f[2].Trim(), (PurchaseType)Enum.Parse(typeof(PurchaseType), f[3].Trim())));
        }
        AllPurchasableItems = items.ToArray();
        if (onBillerReady != null) onBillerReady(UnibillState.SUCCESS);
    }

    static PurchasableItem Find(string id)
    {
        return Array.Find(AllPurchasableItems, i => i.Id == id);
    }

    public static int GetPurchaseCount(PurchasableItem item)
    {
        int count;
        return purchases.TryGetValue(item.Id, out count) ? count : 0;
    }

    // The store is never paid here: every purchase fails.
    public static void initiatePurchase(string id)
    {
        PurchasableItem item = Find(id);
        Debug.Log("Unibill: purchase of " + id + " failed: unpaid");
        if (onPurchaseFailed != null) onPurchaseFailed(new Unibill.PurchaseFailedEvent(item));
    }

    // For tests only: the store reports the product paid.
    public static void MarkPaidByTest(string id)
    {
        PurchasableItem item = Find(id);
        purchases[id] = GetPurchaseCount(item) + 1;
        if (onPurchaseCompleteEvent != null) onPurchaseCompleteEvent(new Unibill.PurchaseEvent(item));
    }
}

namespace Unibill
{
    public class PurchaseEvent
    {
        public PurchasableItem PurchasedItem { get; private set; }
        internal PurchaseEvent(PurchasableItem item) { PurchasedItem = item; }
    }

    public class PurchaseFailedEvent
    {
        public PurchasableItem PurchasedItem { get; private set; }
        internal PurchaseFailedEvent(PurchasableItem item) { PurchasedItem = item; }
    }
}

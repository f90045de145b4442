// Stand-in for Brarozo.InAppPurchase.PurchaseController (Brarozo in-app purchase): the store; buying answers unpaid.
using System.Collections.Generic;
using UnityEngine;

namespace Brarozo.InAppPurchase
{
    public class PurchaseController : MonoBehaviour
    {
        public List<Purchase> purchases = new List<Purchase>();

        [System.NonSerialized]
        public List<Purchase> attempts = new List<Purchase>();

        public bool IsLoaded { get; private set; }

        void Start()
        {
            IsLoaded = true;
        }

        public Purchase GetPurchaseByID(string id)
        {
            if (purchases == null)
            {
                return null;
            }
            foreach (Purchase purchase in purchases)
            {
                if (purchase != null && purchase.id == id)
                {
                    return purchase;
                }
            }
            return null;
        }

        public void BuyPurchase(Purchase purchase)
        {
            if (purchase != null)
            {
                attempts.Add(purchase);
                Debug.Log("InAppPurchase: " + purchase.id + " not paid");
            }
        }
    }
}

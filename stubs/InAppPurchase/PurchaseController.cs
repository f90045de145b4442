// Stand-in for Brarozo.InAppPurchase.PurchaseController (Brarozo in-app purchase): the store; buying answers unpaid.
using System.Collections.Generic;
using UnityEngine;

namespace Brarozo.InAppPurchase
{
    public class PurchaseController : MonoBehaviour
    {
        public static bool testPays;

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
            if (purchase == null)
            {
                return;
            }
            attempts.Add(purchase);
            if (!testPays)
            {
                Debug.Log("InAppPurchase: " + purchase.id + " not paid");
                return;
            }
            Debug.Log("InAppPurchase: " + purchase.id + " paid");
            GameObject executorObject = GameObject.Find("BrarozoInAppPurchaseExecutor");
            PurchaseExecutor executor = executorObject != null ? executorObject.GetComponent<PurchaseExecutor>() : null;
            if (executor != null)
            {
                executor.Execute(purchase.id);
            }
        }
    }
}

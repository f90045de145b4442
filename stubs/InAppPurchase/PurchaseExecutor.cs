// Stand-in for Brarozo.InAppPurchase.PurchaseExecutor (Brarozo in-app purchase): pays out the reward of a paid product.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Brarozo.InAppPurchase
{
    public class PurchaseExecutor : MonoBehaviour
    {
        public List<PurchaseItem> items = new List<PurchaseItem>();

        [NonSerialized]
        public List<PurchaseItem> executed = new List<PurchaseItem>();

        [NonSerialized]
        public Action<PurchaseItem> onReward;

        public PurchaseItem GetPurchaseItemByID(string id)
        {
            if (items == null)
            {
                return null;
            }
            foreach (PurchaseItem item in items)
            {
                if (item != null && item.id == id)
                {
                    return item;
                }
            }
            return null;
        }

        public void Execute(string id)
        {
            PurchaseItem item = GetPurchaseItemByID(id);
            if (item == null)
            {
                Debug.LogWarning("InAppPurchase: no item for " + id);
                return;
            }
            executed.Add(item);
            Debug.Log("InAppPurchase: reward " + item.reward + " for " + id);
            if (onReward != null)
            {
                onReward(item);
            }
        }
    }
}

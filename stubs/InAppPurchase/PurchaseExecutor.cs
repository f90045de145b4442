// Stand-in for Brarozo.InAppPurchase.PurchaseExecutor (Brarozo in-app purchase): the products' rewards, as the store shows them.
using System.Collections.Generic;
using UnityEngine;

namespace Brarozo.InAppPurchase
{
    public class PurchaseExecutor : MonoBehaviour
    {
        public List<PurchaseItem> items = new List<PurchaseItem>();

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
    }
}

// Stand-in for Brarozo.InAppPurchase.PurchaseItem (Brarozo in-app purchase): a product's reward, as the store shows it.
using System;

namespace Brarozo.InAppPurchase
{
    [Serializable]
    public class PurchaseItem
    {
        public string id;
        public int reward;
    }
}

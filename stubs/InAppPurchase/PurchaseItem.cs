// Stand-in for Brarozo.InAppPurchase.PurchaseItem (Brarozo in-app purchase): a product's reward, paid out by the executor.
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

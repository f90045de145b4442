// Stand-in for Brarozo.InAppPurchase.Purchase (Brarozo in-app purchase): a store product and its shown price.
using System;

namespace Brarozo.InAppPurchase
{
    [Serializable]
    public class Purchase
    {
        public string id;
        public string formattedPrice;
    }
}

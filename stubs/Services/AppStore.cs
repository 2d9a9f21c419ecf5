// Stand-in for the app store's billing service, which IapManager asks. It answers unpaid: no
// product has a price and every purchase fails. Only a test may call SetPaying, to make it price
// products and let purchases succeed; nothing in src/ or example/ calls it.
using System;
using UnityEngine;

namespace UnityStandIn.Store
{
    public static class AppStore
    {
        private static bool paying;
        private static string productPrice;

        public static bool TryGetPrice(string productId, out string price)
        {
            price = paying ? productPrice : null;
            return paying;
        }

        /// Reports the result right away.
        public static void Purchase(string productId, Action<bool> onResult)
        {
            Debug.Log("Store: purchase of " + productId + (paying ? " paid" : " failed"));
            onResult(paying);
        }

        public static void SetPaying(bool paying, string price = "$0.99")
        {
            AppStore.paying = paying;
            productPrice = price;
        }
    }
}

// Stand-in for the phone's store billing (VoxelBusters NativePlugins): lists products priced from the caller's
// list; nothing is ever paid, so purchases fail and restores find nothing, unless a test marks a product paid.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace VoxelBusters.NativePlugins
{
    public class BillingProduct
    {
        public string productId, localizedPrice;
    }

    public static class Billing
    {
        static readonly HashSet<string> paid = new HashSet<string>();

        // Stand-in only, for tests: later purchases and restores of this product succeed (or fail again).
        public static void MarkPaidForTest(string productId, bool isPaid = true)
        {
            if (isPaid) paid.Add(productId);
            else paid.Remove(productId);
        }

        public static BillingProduct[] RequestProducts(string[] productIds, float[] usdPrices)
        {
            var products = productIds.Select((id, i) => new BillingProduct
                { productId = id, localizedPrice = "$" + usdPrices[i].ToString("0.00", CultureInfo.InvariantCulture) }).ToArray();
            Console.WriteLine("billing products " + string.Join(", ", products.Select(p => p.productId + " " + p.localizedPrice)));
            return products;
        }

        public static bool Buy(string productId)
        {
            var ok = paid.Contains(productId);
            Console.WriteLine($"billing buy {productId}: {(ok ? "paid" : "failed, not paid")}");
            return ok;
        }

        // The ids of the paid products.
        public static string[] Restore()
        {
            var found = paid.ToArray();
            Console.WriteLine("billing restore: " + (found.Length == 0 ? "nothing to restore" : string.Join(", ", found)));
            return found;
        }
    }
}

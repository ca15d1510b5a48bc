// Stand-in store's state (part of the UnityEngine.Purchasing stand-in): which products a test has
// marked paid for their next purchase, and the receipts the stand-in issued. Only a test's own call
// (MarkPaid) makes a purchase succeed.
using System;
using System.Collections.Generic;
using UnityEngine.Purchasing.Security;

namespace StandIn
{
    public static class Store
    {
        class Receipt : IPurchaseReceipt
        {
            public string productID { get; set; }
            public DateTime purchaseDate { get; set; }
            public string transactionID { get; set; }
        }

        static readonly HashSet<string> paid = new HashSet<string>();
        static readonly Dictionary<string, Receipt> receipts = new Dictionary<string, Receipt>();
        static int transactions;

        /// <summary>The next InitiatePurchase of this product is paid (once).</summary>
        public static void MarkPaid(string productId)
        {
            paid.Add(productId);
        }

        public static void Reset()
        {
            paid.Clear();
            receipts.Clear();
            transactions = 0;
        }

        internal static bool TakePaid(string productId)
        {
            return paid.Remove(productId);
        }

        internal static string NewTransactionId()
        {
            return "standin-" + (++transactions).ToString("D6");
        }

        internal static string IssueReceipt(string productId, string transactionId)
        {
            var text = "{\"Store\":\"StandIn\",\"TransactionID\":\"" + transactionId + "\",\"Payload\":\"" + productId + "\"}";
            receipts[text] = new Receipt { productID = productId, purchaseDate = DateTime.UtcNow, transactionID = transactionId };
            return text;
        }

        internal static IPurchaseReceipt FindReceipt(string text)
        {
            Receipt receipt;
            return text != null && receipts.TryGetValue(text, out receipt) ? receipt : null;
        }
    }
}

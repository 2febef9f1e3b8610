// Stand-in for the billing service (in-app purchases): every purchase answers unpaid.
using System;
using UnityEngine;

namespace Services
{
    /// <summary>Answers unpaid; only a test's own call may set TestAnswerPaid (nothing in the game or the host does).</summary>
    public static class Billing
    {
        public static bool TestAnswerPaid;

        public static void Purchase(string productId, Action<bool> onResult)
        {
            bool paid = TestAnswerPaid;
            Debug.Log("[billing] purchase " + productId + ": " + (paid ? "paid" : "unpaid"));
            if (onResult != null) onResult(paid);
        }
    }
}

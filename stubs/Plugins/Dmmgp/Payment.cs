// Stand-in for the DMM GAMES SDK's payment records (Payment, PaymentItem).
// A payment is unpaid; nothing here can pay it. Payment.TestSetPaid is a hook for tests only.
using System.Collections.Generic;

namespace Dmmgp.Unity
{
    public class Payment
    {
        public const string StatusUnpaid = "unpaid";
        public const string StatusPaid = "paid";

        internal static bool TestPaid;

        public string callbackUrl;
        public string finishPageUrl;
        public string message;
        public List<PaymentItem> paymentItems = new List<PaymentItem>();
        public string paymentId;
        public string status;
        public string orderedTime;

        // Tests only: makes the payment view report the next payments as completed (true) or not (false).
        public static void TestSetPaid(bool paid)
        {
            TestPaid = paid;
        }
    }

    public class PaymentItem
    {
        public string itemId;
        public string itemName;
        public int unitPrice;
        public int quantity;
        public string imageUrl;
        public string description;
    }
}

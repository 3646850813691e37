// Stand-in for the DMM GAMES SDK's REST API helper (profile of the signed-in DMM user, payments).
// The user is the local one: id from the environment variable GAME_DMM_USER_ID, else a default id.
// A posted payment is recorded as unpaid; only the payment view (SdkPlugin) could complete it.
using System;
using System.Collections.Generic;

namespace Dmmgp.Unity
{
    public static class RestApiHelper
    {
        public const string DefaultUserId = "10000001";
        private static int lastPaymentNumber;

        public static class Request
        {
            public static IObservable<RestApiResult<Person>> GetMyProfile(PeopleQueryParameterBuilder builder)
            {
                if (!SdkPlugin.Initialized)
                    return SdkObservable<RestApiResult<Person>>.Throw(new InvalidOperationException("SdkPlugin.Initialize was not called"));
                string id = Environment.GetEnvironmentVariable("GAME_DMM_USER_ID");
                if (string.IsNullOrEmpty(id)) id = DefaultUserId;

                // Only the fields the query asks for are filled in.
                List<string> fields = builder != null ? builder.fields : new List<string>();
                Person person = new Person();
                if (fields.Contains(Person.Fields.Id)) person.id = id;
                if (fields.Contains(Person.Fields.Nickname)) person.nickname = "DMM user " + id;
                if (fields.Contains(Person.Fields.AboutMe)) person.aboutMe = string.Empty;
                return SdkObservable<RestApiResult<Person>>.Return(new RestApiResult<Person>(person));
            }

            // setting restricts the payment methods; null means no restriction.
            public static IObservable<RestApiResult<Payment>> PostPayment(Payment payment, object setting)
            {
                if (!SdkPlugin.Initialized)
                    return SdkObservable<RestApiResult<Payment>>.Throw(new InvalidOperationException("SdkPlugin.Initialize was not called"));
                if (payment == null || payment.paymentItems.Count == 0)
                    return SdkObservable<RestApiResult<Payment>>.Throw(new ArgumentException("payment has no items"));
                foreach (PaymentItem item in payment.paymentItems)
                {
                    if (string.IsNullOrEmpty(item.itemId) || item.unitPrice <= 0 || item.quantity <= 0)
                        return SdkObservable<RestApiResult<Payment>>.Throw(new ArgumentException("bad payment item " + item.itemId));
                }

                Payment posted = new Payment();
                posted.callbackUrl = payment.callbackUrl;
                posted.finishPageUrl = payment.finishPageUrl;
                posted.message = payment.message;
                posted.paymentItems.AddRange(payment.paymentItems);
                posted.paymentId = "local-" + System.Threading.Interlocked.Increment(ref lastPaymentNumber);
                posted.status = Payment.StatusUnpaid;
                posted.orderedTime = DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ssZ");
                return SdkObservable<RestApiResult<Payment>>.Return(new RestApiResult<Payment>(posted));
            }
        }
    }

    // A REST reply: its entries.
    public class RestApiResult<T>
    {
        private readonly List<T> entry = new List<T>();

        public RestApiResult(params T[] entries)
        {
            entry.AddRange(entries);
        }

        public T GetFirstEntry()
        {
            return entry.Count > 0 ? entry[0] : default(T);
        }
    }
}

// Stand-in for the DMM GAMES SDK's SdkPlugin (sign-in and payment view of the DMM platform).
// No DMM service is reachable here: the payment view takes no money, so every payment ends
// not completed (WebViewEventKind.Failed) unless a test has called Payment.TestSetPaid(true).
using System;

namespace Dmmgp.Unity
{
    public static class SdkPlugin
    {
        internal static bool Initialized;

        public static void Initialize()
        {
            Initialized = true;
        }

        // Opens the payment view for a payment made by RestApiHelper.Request.PostPayment.
        public static IObservable<WebViewEvent> OpenPaymentViewAsObservable(Payment payment)
        {
            if (!Initialized)
                return SdkObservable<WebViewEvent>.Throw(new InvalidOperationException("SdkPlugin.Initialize was not called"));
            if (payment == null || string.IsNullOrEmpty(payment.paymentId))
                return SdkObservable<WebViewEvent>.Throw(new ArgumentException("payment was not posted"));
            if (!Payment.TestPaid)
                return SdkObservable<WebViewEvent>.Return(new WebViewEvent(WebViewEventKind.Failed, null));
            payment.status = Payment.StatusPaid;
            return SdkObservable<WebViewEvent>.Return(new WebViewEvent(WebViewEventKind.Succeeded, payment.paymentId));
        }
    }

    public enum WebViewEventKind
    {
        Succeeded,
        Cancelled,
        Failed,
    }

    // What the payment view reports when it closes: value is the payment id on success.
    public class WebViewEvent
    {
        public readonly WebViewEventKind kind;
        public readonly string value;

        public WebViewEvent(WebViewEventKind kind, string value)
        {
            this.kind = kind;
            this.value = value;
        }
    }

    // The SDK's answers: delivered at once to each subscriber, then completed (or an error).
    internal class SdkObservable<T> : IObservable<T>
    {
        private readonly T value;
        private readonly Exception error;

        private SdkObservable(T value, Exception error)
        {
            this.value = value;
            this.error = error;
        }

        public static IObservable<T> Return(T value) { return new SdkObservable<T>(value, null); }
        public static IObservable<T> Throw(Exception error) { return new SdkObservable<T>(default(T), error); }

        public IDisposable Subscribe(IObserver<T> observer)
        {
            if (error != null)
            {
                observer.OnError(error);
            }
            else
            {
                observer.OnNext(value);
                observer.OnCompleted();
            }
            return Done.Instance;
        }

        private class Done : IDisposable
        {
            public static readonly Done Instance = new Done();
            public void Dispose() { }
        }
    }
}

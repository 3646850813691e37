// Stand-in for UniRx: only Subscribe(onNext, onError), which the DMM SDK calls use on its results.
using System;

namespace UniRx
{
    public static class ObservableExtensions
    {
        public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext, Action<Exception> onError)
        {
            return source.Subscribe(new Observer<T>(onNext, onError));
        }

        private class Observer<T> : IObserver<T>
        {
            private readonly Action<T> onNext;
            private readonly Action<Exception> onError;

            public Observer(Action<T> onNext, Action<Exception> onError)
            {
                this.onNext = onNext;
                this.onError = onError;
            }

            public void OnNext(T value) { onNext(value); }
            public void OnError(Exception error) { onError(error); }
            public void OnCompleted() { }
        }
    }
}

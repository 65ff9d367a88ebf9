/*
 * A minimal observable that fans values out to subscribed observers. Subscribe adds an observer
 * once and hands back a disposer that removes it from the shared list, TrackExecute sends a value
 * to each observer in subscription order, and EndTransmission completes all of them and empties
 * the list.
 */
using System.Collections.Generic;
using System.Linq;
using Obtato.MessageCenter.Plugin;


namespace Obtato.MessageCenter.Client.Plugin
{
    public class Tracker<T> : IObservable<T>
    {
        private List<IObserver<T>> observers;

        #region 実装

        public Tracker()
        {
            this.observers = new List<IObserver<T>>();
        }

        #endregion

        #region ObservableTracker

        public System.IDisposable Subscribe(IObserver<T> observer)
        {
            // A repeated subscription is not added again but still gets a disposer.
            if (!this.observers.Contains(observer))
            {
                this.observers.Add(observer);
            }
            return new Unsubscriber(observers, observer);
        }

        public void TrackExecute(T loc)
        {
            foreach (var observer in observers.ToArray())
            {
                observer.OnNext(loc);
            }
        }

        public void EndTransmission()
        {
            // Iterates a copy so observers may unsubscribe inside OnCompleted; the Contains check
            // skips any removed by an earlier one.
            foreach (var item in observers.ToArray())
            {
                if (observers.Contains(item))
                {
                    item.OnCompleted();
                }
            }

            // Afterwards TrackExecute reaches no one and outstanding disposers do nothing.
            this.observers.Clear();
        }
        #endregion

        #region Unsubscribe

        /// <summary>
        /// 購読を解除する
        /// </summary>
        private class Unsubscriber : System.IDisposable
        {
            private List<IObserver<T>> _observers;
            private IObserver<T> _observer;

            public Unsubscriber(List<IObserver<T>> observers, IObserver<T> observer)
            {
                this._observers = observers;
                this._observer = observer;
            }

            public void Dispose()
            {
                // Disposing twice, or after EndTransmission, finds nothing to remove.
                if ((_observer != null) && (_observers.Contains(_observer)))
                {
                    _observers.Remove(_observer);
                }
            }
        }
        #endregion
    }
}

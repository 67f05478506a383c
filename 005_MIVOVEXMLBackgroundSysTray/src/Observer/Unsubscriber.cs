/*
 * Token returned by SubscriberHandler.Subscribe that holds the handler's own observers list.
 * Dispose removes the one observer from that list and does nothing if it is already gone.
 */
using System;
using System.Collections.Generic;

namespace MIVOVEX.ML.BackgroundSysTray.Observer
{
    internal class Unsubscriber<TSubscriberInfo> : IDisposable
    {
        private List<IObserver<TSubscriberInfo>> _observers;
        private IObserver<TSubscriberInfo> _observer;

        internal Unsubscriber(List<IObserver<TSubscriberInfo>> observers, IObserver<TSubscriberInfo> observer)
        {
            _observers = observers;
            _observer = observer;
        }

        public void Dispose()
        {
            if (_observers.Contains(_observer))
            {
                _observers.Remove(_observer);
            }
        }
    }
}

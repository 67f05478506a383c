/*
 * An observable holding a list of observers and a list of subscriber records. Subscribe adds an
 * observer once and replays every stored record to it. Status either stores a new record and
 * broadcasts it, or removes records by type and subtype and broadcasts the removal.
 * LastSubscriberClaimed completes and drops all observers. Each Subscribe returns an Unsubscriber
 * that shares the observers list.
 */
using System;
using System.Collections.Generic;

namespace MIVOVEX.ML.BackgroundSysTray.Observer
{
    public class SubscriberHandler : IObservable<SubscriberInfo>
    {
        private List<IObserver<SubscriberInfo>> _observers;

        private List<SubscriberInfo> _subscriberInfos;

        public SubscriberHandler()
        {
            _observers = new List<IObserver<SubscriberInfo>>();
            _subscriberInfos = new List<SubscriberInfo>();
        }

        /// <summary>
        /// Subscribe the user to receive info from subscriber publishers
        /// </summary>
        public IDisposable Subscribe(IObserver<SubscriberInfo> observer)
        {
            if (observer != null)
            {
                // A repeat subscription is not added again and gets no replay, yet it still
                // receives its own Unsubscriber.
                if (!_observers.Contains(observer))
                {
                    _observers.Add(observer);

                    foreach (SubscriberInfo info in _subscriberInfos)
                    {
                        observer.OnNext(info);
                    }
                }

                return new Unsubscriber<SubscriberInfo>(_observers, observer);
            }
            else
            {
                ArgumentNullException ex = new ArgumentNullException("argument observer is null");
                throw ex;
            }
        }

        /// <summary>
        /// Set the subscriber info on particular status change
        /// </summary>
        public void Status(int id, string name, SubscriberType subscriberType, SubscriberSubType subscriberSubType, OperationType operationType)
        {
            // An Add for a record that is already stored changes nothing and notifies no one.
            SubscriberInfo newInfo = new SubscriberInfo(id, name, subscriberType, subscriberSubType);
            newInfo.OperationType = operationType;
            // An entry with the same id, name, type and subtype is stored once.
            if (operationType == OperationType.Add && !_subscriberInfos.Exists(x => x.Id == id && x.Name == name && x.SubscriberType == subscriberType && x.SubscriberSubType == subscriberSubType))
            {
                // New entry to be added
                _subscriberInfos.Add(newInfo);

                foreach (IObserver<SubscriberInfo> observer in _observers)
                {
                    observer.OnNext(newInfo);
                }
            }
            else if (operationType == OperationType.Remove)
            {
                // Removal ignores id and name: every record with the same type and subtype
                // matches. Observers receive the caller's info once per match, so two matching
                // records mean two OnNext calls carrying the name passed in. Matches are gathered
                // here so that _subscriberInfos is not changed while it is being enumerated.
                List<SubscriberInfo> removalInfo = new List<SubscriberInfo>();
                foreach (SubscriberInfo info in _subscriberInfos)
                {
                    if ((newInfo.SubscriberType == info.SubscriberType && newInfo.SubscriberSubType == info.SubscriberSubType))
                    {
                        removalInfo.Add(info);

                        foreach (IObserver<SubscriberInfo> observer in _observers)
                        {
                            observer.OnNext(newInfo);
                        }
                    }           
                }

                // Remove the matched entries from subscriberInfo Array
                foreach (SubscriberInfo info in removalInfo)
                {
                    _subscriberInfos.Remove(info);
                }

                removalInfo.Clear();
            }
        }

         /// <summary>
         /// Stored records are kept, so later observers still get the replay. Unsubscribers issued
         /// earlier then find nothing to remove.
         /// </summary>
         public void LastSubscriberClaimed()
        {
            foreach (IObserver<SubscriberInfo> observer in _observers)
            {
                observer.OnCompleted();
            }

            _observers.Clear();
        }
    }
}

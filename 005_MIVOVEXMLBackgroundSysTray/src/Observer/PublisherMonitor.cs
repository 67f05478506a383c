/*
 * An observer that keeps a list of subscriber names, each name stored once, fed by
 * SubscriberHandler notifications. After every notification it prints the list to the console.
 * Subscribe attaches it to a handler and keeps the returned token. Unsubscribe disposes that token
 * and empties the list, and OnCompleted also empties the list.
 */
using System;
using System.Collections.Generic;

namespace MIVOVEX.ML.BackgroundSysTray.Observer
{
    public class PublisherMonitor : IObserver<SubscriberInfo>
    {
        private readonly string Name;
        private IDisposable cancellation;
        private List<string> subscribersInfo = new List<string>();
        public PublisherMonitor(string name)
        {
            // An empty name is rejected with the same ArgumentNullException as null.
            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentNullException("name");
            }
            Name = name;
        }

        public virtual void Subscribe(SubscriberHandler provider)
        {
            if (provider != null)
            {
                cancellation = provider.Subscribe(this);
            }
        }

        /// <summary>
        /// Needs an earlier Subscribe with a non-null provider, because cancellation is assigned
        /// only there.
        /// </summary>
        public virtual void Unsubscribe()
        {
            cancellation.Dispose();
            if (subscribersInfo != null && subscribersInfo.Count != 0)
            {
                subscribersInfo.Clear();
            }
        }

        public virtual void OnCompleted()
        {
            if (subscribersInfo != null && subscribersInfo.Count != 0)
            {
                subscribersInfo.Clear();
            }
        }

        /// <summary>
        /// Errors from the provider are ignored and leave the list unchanged.
        /// </summary>
        public void OnError(Exception error)
        {
        }

        public void OnNext(SubscriberInfo value)
        {
            if (value != null)
            {
                if (value.OperationType == OperationType.Remove)
                {
                    List<string> removeData = new List<string>();

                    // Matches are gathered first and removed afterwards, because removing from a
                    // List inside its own foreach throws InvalidOperationException.
                    foreach (string s in subscribersInfo)
                    {
                        if (s == value.Name)
                        {
                            removeData.Add(s);
                        }
                    }

                    foreach (string s in removeData)
                    {
                        subscribersInfo.Remove(s);
                    }
                }
                else if (value.OperationType == OperationType.Add)
                {
                    if (!subscribersInfo.Contains(value.Name))
                    {
                        subscribersInfo.Add(value.Name);
                    }
                }

                // Printing happens for Add and Remove alike, even when the list did not change.
                Console.WriteLine("Publisher information from {0}", Name);
                foreach (string subscriberInfo in subscribersInfo)
                {
                    Console.WriteLine(subscriberInfo);
                }
            }
        }
    }
}

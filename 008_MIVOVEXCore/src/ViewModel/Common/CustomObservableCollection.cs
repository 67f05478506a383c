/*
 * Extends ObservableCollection with a bulk add that raises one Reset notification instead of one
 * per item, and adds IsEmpty and HasItems flags for binding. Collection-changed events are handed
 * to the dispatcher helper's InvokeOnUi before the base handlers run. HasItems and IsEmpty are
 * re-raised inside that same callback.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using ML.CommonLibrary.Logging;
using MIVOVEX.Core.Util;
using MIVOVEX.Core.Service;
using System.Collections.Specialized;
using System.Linq;

namespace MIVOVEX.Core.ViewModel.Common
{
    public class CustomObservableCollection<T> : ObservableCollection<T>
    {
        public CustomObservableCollection() { }
        public CustomObservableCollection(IEnumerable<T> collection) : base(collection) { }
        public CustomObservableCollection(List<T> list) : base(list) { }
        public bool IsEmpty { get { return Count < 1; } }
        public bool HasItems { get { return Count > 0; } }

        /// <summary>
        /// Items are appended to the inner list directly, so no per-item Add events fire. Count,
        /// the indexer and a single Reset are announced once at the end, and an empty sequence
        /// still raises all three. A null argument is logged at Critical level and then throws
        /// ArgumentNullException.
        /// </summary>
        public virtual void AddRange(IEnumerable<T> collection)
        {
            if (collection == null)
            {
                LoggingServices.Instance.WriteLine<T>("AddRange. Null value", LogLevel.Critical);
                throw new ArgumentNullException("collection");
            }

            foreach (var item in collection)
            {
                Items.Add(item);
            }

            OnPropertyChanged(new PropertyChangedEventArgs("Count"));
            OnPropertyChanged(new PropertyChangedEventArgs("Item[]"));
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }
        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            ServiceLocator.GetService<IDispatcherHelper>().InvokeOnUi(()=> {
                base.OnCollectionChanged(e);
                // HasItems and IsEmpty are re-notified when the collection ends up empty, gains its
                // first item, or is reset.
                if (this.Count <= 1 || e.Action == NotifyCollectionChangedAction.Reset)
                {
                    OnPropertyChanged(new PropertyChangedEventArgs("HasItems"));
                    OnPropertyChanged(new PropertyChangedEventArgs("IsEmpty"));
                }
            });
        }
    }
}

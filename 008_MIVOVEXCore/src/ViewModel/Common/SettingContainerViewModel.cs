/*
 * Turns a settings container model into UI items for its regular and advanced settings, keeping
 * only settings that are supported and, if a category is given, in that category. It also maps
 * each setting identifier to the items that depend on that setting. Items report edits through
 * NotifySettingChanged. Depending on the mode, the container then applies the change through the
 * model's owner, hands it to a throttled batch stream, or only marks itself modified until
 * ApplySettingsAsync is called. A successful apply clears all modification flags, and a failed one
 * makes the regular items re-read their values.
 */
using GalaSoft.MvvmLight;

using MIVOVEX.Core.Model;
using MIVOVEX.Core.Util;

using ML.CommonLibrary.Logging;

using Nito.Mvvm;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Threading.Tasks;

namespace MIVOVEX.Core.ViewModel.Common
{
    public class SettingContainerViewModel : BaseViewModel
    {
        // Custom UI settings for this app
        public CustomUISettings CustomSettings;

        /// <summary>
        /// Raised only while changes are applied immediately; the throttled stream built by
        /// SetThrottledSettingsUpdateDelay listens to this event.
        /// </summary>
        public event EventHandler<SettingChangedEventArgs> SettingChanged;

        protected readonly ISettingContainer _model = null;
        /// <summary>
        /// Maps the identifier of a setting that others depend on to the items whose enabled and
        /// visible state must be re-evaluated when it changes. If item B's model lists A as a
        /// dependency, key A holds {B}.
        /// </summary>
        protected readonly Dictionary<string, HashSet<SettingItemViewModel>> _dependsMap;
        protected readonly SettingCategory _category;
        protected CustomObservableCollection<SettingItemViewModel> _items;
        protected Dictionary<string, SettingItemViewModel> _itemsMap;
        protected CustomObservableCollection<SettingItemViewModel> _advancedItems;
        protected Dictionary<string, SettingItemViewModel> _advItemsMap;
        /// <summary>
        /// Becomes true only when an edit arrives while immediate application is off, and is
        /// cleared by a successful apply, RevertChanges or ClearModificationState.
        /// </summary>
        protected bool _isModified = false;
        /// <summary>
        /// When true, each edit is applied at once or handed to the throttle stream; when false,
        /// edits only mark the container modified.
        /// </summary>
        protected bool _applyChangesImmediately = true;

        // For throttling settings update events
        protected IDisposable _updateStream;

        /// <summary>
        /// A null model, or a failure while adding the items, is logged and thrown on to the
        /// caller.
        /// </summary>
        public SettingContainerViewModel(ISettingContainer model, SettingCategory category = SettingCategory.None)
        {
            try
            {
                if (model == null)
                {
                    LoggingServices.Instance.WriteLine<SettingContainerViewModel>("SettingContainerViewModel. Null value", LogLevel.Error, null);
                    // The catch below logs this again before rethrowing it.
                    throw new ArgumentNullException(nameof(model));
                }
                _model = model;
                _category = category;

                _dependsMap = new Dictionary<string, HashSet<SettingItemViewModel>>();

                _items = new CustomObservableCollection<SettingItemViewModel>();
                _itemsMap = new Dictionary<string, SettingItemViewModel>();
                _advancedItems = new CustomObservableCollection<SettingItemViewModel>();
                _advItemsMap = new Dictionary<string, SettingItemViewModel>();
                CustomSettings = CustomUISettings.Instance;

                // Add container items
                AddToCollections(model.Properties, isAdvancedSettings: false);

                // Add advanced settings of container
                if (model.HasAdvancedSettings)
                {
                    // Advanced items are added after the regular ones; this second call registers
                    // the dependencies of both collections again, and the HashSets absorb the
                    // repeats.
                    AddToCollections(model.AdvancedSettings.Properties, isAdvancedSettings: true);
                }
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<SettingContainerViewModel>("SettingContainerViewModel. Exception:" + ex.Message + ex.InnerException, LogLevel.Error, null);
                // A bare rethrow keeps the original stack trace for the caller.
                throw;
            }
        }

        public SettingCategory Category => _category;

        public int Identifier => _model.Identifier;

        public string Name => _model.Name;

        public bool IsReadOnly => _model.IsReadOnly;

        public bool IsModified
        {
            get { return _isModified; }
            private set
            {
                if(_isModified != value)
                {
                    _isModified = value;
                    SafeRaisePropertyChanged(nameof(IsModified));
                }
            }
        }

        public bool IsApplyChangesImmediately
        {
            get { return _applyChangesImmediately; }
            set
            {
                if(_applyChangesImmediately != value)
                {
                    _applyChangesImmediately = value;
                    SafeRaisePropertyChanged(nameof(IsApplyChangesImmediately));
                }
            }
        }

        public CustomObservableCollection<SettingItemViewModel> Items
        {
            get { return _items; }
            set
            {
                _items = value;
                SafeRaisePropertyChanged(nameof(Items));
            }
        }

        public CustomObservableCollection<SettingItemViewModel> AdvancedItems
        {
            get { return _advancedItems; }
            set
            {
                _advancedItems = value;
                SafeRaisePropertyChanged(nameof(AdvancedItems));
            }
        }

        public Dictionary<string, SettingItemViewModel> ItemsMap
        {
            get { return _itemsMap; }
            set { _itemsMap = value; SafeRaisePropertyChanged(nameof(ItemsMap)); }
        }

        public Dictionary<string, SettingItemViewModel> AdvItemsMap
        {
            get { return _advItemsMap; }
            set { _advItemsMap = value; SafeRaisePropertyChanged(nameof(AdvItemsMap)); }
        }

        public ISettingContainer Model => _model;

        /// <summary>
        /// Rebuilds the regular items, their map and the dependency map; the advanced items and
        /// their map stay as they were.
        /// </summary>
        public virtual void RefreshItems()
        {
            // The dependency map is cleared too, because AddToCollections rebuilds it from scratch
            // over both the regular and advanced collections.
            _items.Clear();
            _itemsMap.Clear();
            _dependsMap.Clear();

            // Adds the regular items again and re-registers the dependencies of regular and
            // advanced items.
            AddToCollections(_model.Properties, isAdvancedSettings: false);

            // Reassigns the same instance only to raise PropertyChanged for Items.
            Items = _items;
        }

        public async Task<bool> ApplySettingsAsync()
        {
            // No target settings are passed, so the owner receives an empty array.
            var result = await InternalApplySettingsAsync();
            return result;
        }

        public void SetThrottledSettingsUpdateDelay(TimeSpan delay)
        {
            // Dispose old
            if (_updateStream != null)
            {
                // Only one pipeline may be live, so calling this again replaces the delay instead
                // of adding a second subscriber.
                _updateStream.Dispose();
                _updateStream = null;
            }

            // Publish shares one event subscription between the buffer and the throttle that
            // closes it. With a 500 ms delay and changes at 0, 100 and 200 ms, the throttle fires
            // at 700 ms and the buffer emits all three events. Distinct then drops repeated
            // models, and the apply runs on the dispatcher.
            var trigger = Observable.FromEventPattern<SettingChangedEventArgs>(this, nameof(SettingChanged));

            // Changes are collected until no change has arrived for the delay, then every setting
            // changed in the burst is applied as a target.
            _updateStream = trigger
                .Publish(t => t.Buffer(t.Throttle(delay)))
                .ObserveOn(this.GetService<IDispatcherHelper>())
                .Subscribe(x => { InternalApplySettingsAsync(x.Select(e => e.EventArgs.Setting.Model).Distinct().ToArray()).Forget(); });
        }

        public void RevertChanges()
        {
            // Only the regular items are reverted; advanced items and the models' IsModified flags
            // are left unchanged.
            foreach (var item in Items)
            {
                item.RevertChanges();
                item.IsModified = false;
            }
            IsModified = false;
        }

        /// <summary>
        /// Clears the flag at three levels: the container, every item view model, and every
        /// underlying setting model, for both regular and advanced settings.
        /// </summary>
        public void ClearModificationState()
        {
            IsModified = false;

            if (this.Model != null)
            {
                // Clear modification states for all settings within the container
                ClearModificationStateOfContainerItems(Items, this.Model.Properties);

                // Clear for advanced setting
                if (this.Model.AdvancedSettings != null)
                {
                    ClearModificationStateOfContainerItems(AdvancedItems, this.Model.AdvancedSettings.Properties);
                }
            }
        }
        public void RefreshModificationState()
        {
            // Only regular items count toward the container's modified state.
            IsModified = Items.Where(x => x.IsModified).Any();
        }

        /// <summary>
        /// Called by the item view models when their value changes. Exceptions are logged and
        /// swallowed so that an edit never throws into the UI.
        /// </summary>
        internal void NotifySettingChanged(SettingItemViewModel vm, object oldValue, object newValue)
        {
            try
            {
                // A read-only container ignores edits completely, including dependency
                // invalidation.
                if (IsReadOnly)
                    return;

                if (_applyChangesImmediately)
                {
                    // Call user-defined logic subscribed to SettingChanged event
                    SettingChanged?.Invoke(this, new SettingChangedEventArgs(vm));

                    // If we don't throttle updates, then apply changes immediately
                    if (_updateStream == null)
                    {
                        // Fire-and-forget: the apply result is not awaited, and a failure surfaces
                        // only through InternalApplySettingsAsync re-reading the item values.
                        InternalApplySettingsAsync(vm.Model).Forget();
                    }
                }
                else
                {
                    IsModified = true;
                }

                // Invalidate dependencies
                if (_dependsMap.Count > 0 && _dependsMap.ContainsKey(vm.Identifier))
                {
                    foreach (var item in _dependsMap[vm.Identifier])
                    {
                        item.InvalidateIsEnabled();
                        item.InvalidateIsVisible();
                    }
                }
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<SettingContainerViewModel>("NotifySettingChanged. Exception:" + ex.Message + ex.InnerException, LogLevel.Error, null);
            }
        }

        protected void AddToCollections(IEnumerable<ISetting> settings, bool isAdvancedSettings = false)
        {
            if (settings == null)
                return;

            //
            // Add every property to list of properties (settings) that can be changed via UI
            //
            foreach (var setting in settings)
            {
                // SettingCategory.None disables filtering. Otherwise, with a container category of
                // X, a setting of category Y is skipped.
                if (_category != SettingCategory.None && setting.Category != _category)
                    continue;

                if (!setting.IsSupported)
                    continue;

                var itemVM = new SettingItemViewModel(this, setting);
                if(!isAdvancedSettings)
                {
                    _items.Add(itemVM);
                    // If two settings share an identifier, both stay in the list, but the map
                    // keeps only the later one.
                    _itemsMap[setting.Identifier] = itemVM;
                }
                else
                {
                    _advancedItems.Add(itemVM);
                    _advItemsMap[setting.Identifier] = itemVM;
                }
            }

            //
            // Initialize dependencies
            //
            foreach (var item in _items.Concat(_advancedItems))
            {
                // This loop walks every item in both collections on every call, not only the
                // settings just added.
                if (item.Model.HasSettingDependencies)
                {
                    foreach (var settingDependency in item.Model.GetSettingDependencies())
                    {
                        if (!_dependsMap.ContainsKey(settingDependency.Identifier))
                        {
                            _dependsMap.Add(settingDependency.Identifier, new HashSet<SettingItemViewModel>());
                        }

                        _dependsMap[settingDependency.Identifier].Add(item);
                    }
                }
            }
        }

        /// <summary>
        /// Returns false without contacting the owner when the container is read-only.
        /// </summary>
        private async Task<bool> InternalApplySettingsAsync(params ISetting[] targetSettings)
        {
            bool result = false;
            if (!IsReadOnly)
            {
                bool applied = await _model.Owner.ApplySettingsAsync(_model, targetSettings);
                result = applied;

                if (result)
                    ClearModificationState();
                else
                {
                    // Makes only the regular items re-read their values from the models after a
                    // rejected apply.
                    foreach (var item in Items)
                    {
                        item.InvalidateValue();
                    }
                }
            }
            return result;
        }

        private void ClearModificationStateOfContainerItems(CustomObservableCollection<SettingItemViewModel> items, IEnumerable<ISetting> properties)
        {
            // A null collection or property list is skipped, so the other one is still cleared.
            if (items != null)
            {
                // Clear modification states for all settings within the container
                foreach (var item in items)
                {
                    item.IsModified = false;
                }
            }

            if (properties != null)
            {
                foreach (var property in properties)
                {
                    property.IsModified = false;
                }
            }
        }
    }

    // Custom event args used for triggering SettingChanged event
    // that provides relevant UI info to subscriber
    public class SettingChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Carries the item view model whose value changed, so that throttled subscribers can reach
        /// its model.
        /// </summary>
        public SettingChangedEventArgs(SettingItemViewModel setting)
        {
            Setting = setting;
        }

        public SettingItemViewModel Setting { get; }
    }
}

/*
 * Builds the display-page view models the same way as the capture container, but with
 * DisplaySettingItemViewModel items. Supported settings, optionally limited to one category, go
 * into a basic or advanced collection with an identifier map. Dependencies are indexed by the
 * identifier of the setting depended on. RefreshItems rebuilds only the basic collection and
 * leaves advanced items as they were.
 */
using MIVOVEX.Core.Model;
using MIVOVEX.Core.ViewModel.Common;
using ML.CommonLibrary.Logging;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace MIVOVEX.Core.ViewModel.IndividualSettings.Display
{
    public class DisplaySettingContainerViewModel : SettingContainerViewModel
    {
        public DisplaySettingContainerViewModel(ISettingContainer model, SettingCategory category = SettingCategory.None)
            : base(model, category)
        {
            try
            {
                // Thrown inside the try, so the catch logs it and the constructor returns without
                // creating the collections.
                if (model == null)
                {
                    LoggingServices.Instance.WriteLine<SettingContainerViewModel>($"{nameof(DisplaySettingContainerViewModel)}. Null value", LogLevel.Error, null);
                    throw new ArgumentNullException(nameof(model));
                }
                _items = new CustomObservableCollection<SettingItemViewModel>();
                _itemsMap = new Dictionary<string, SettingItemViewModel>();
                _advancedItems = new CustomObservableCollection<SettingItemViewModel>();
                _advItemsMap = new Dictionary<string, SettingItemViewModel>();
                _isModified = false;
                _applyChangesImmediately = true;
                CustomSettings = CustomUISettings.Instance;

                //Add to Display ViewModel collection
                AddToDisplayCollections(model.Properties, false);
                if (model.HasAdvancedSettings)
                {
                    AddToDisplayCollections(model.AdvancedSettings.Properties, true);
                }
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<SettingContainerViewModel>($"{nameof(DisplaySettingContainerViewModel)}. Exception:{ex.Message}{ex.InnerException}", LogLevel.Error, null);
            }
        }

        /// <summary>
        /// Removes the outgoing basic view models from every dependency set first, so the sets do
        /// not keep discarded items; advanced items stay in those sets because they are not
        /// rebuilt. The basic list and its map are then cleared and refilled from the model, and
        /// Items is reassigned for bindings.
        /// </summary>
        public override void RefreshItems()
        {
            foreach (var dependents in _dependsMap.Values)
            {
                dependents.ExceptWith(_items);
            }
            _items.Clear();
            _itemsMap.Clear();
            // The same filter and dependency registration as the initial load.
            AddToDisplayCollections(_model.Properties, false);

            this.Items = _items;
        }

        protected void AddToDisplayCollections(IEnumerable<ISetting> settings, bool isAdvancedSettings = false)
        {
            // Null input adds nothing and leaves the dependency index untouched.
            if (settings == null)
            {
                return;
            }
            foreach (var setting in settings)
            {
                // With SettingCategory.None every supported setting passes; otherwise only the
                // matching category does.
                if ((_category == SettingCategory.None || setting.Category == _category) && setting.IsSupported)
                {
                    var settingItemViewModel = new DisplaySettingItemViewModel(this, setting);
                    if (!isAdvancedSettings)
                    {
                        _items.Add(settingItemViewModel);
                        _itemsMap[setting.Identifier] = settingItemViewModel;
                    }
                    else
                    {
                        _advancedItems.Add(settingItemViewModel);
                        _advItemsMap[setting.Identifier] = settingItemViewModel;
                    }
                }
            }

            // Dependencies are indexed from the collection that matches the settings being added.
            foreach (var viewModel in isAdvancedSettings ? _advancedItems : _items)
            {
                // Every view model in the target collection is revisited, including ones from
                // earlier calls, and the HashSet absorbs repeats. Example: if item B depends on
                // settings A and C, B ends up in both _dependsMap[A] and _dependsMap[C].
                if (viewModel.Model.HasSettingDependencies)
                {
                    foreach (var dependingOnSetting in viewModel.Model.GetSettingDependencies())
                    {
                        if (!_dependsMap.ContainsKey(dependingOnSetting.Identifier))
                        {
                            _dependsMap.Add(dependingOnSetting.Identifier, new HashSet<SettingItemViewModel>());
                        }

                        _dependsMap[dependingOnSetting.Identifier].Add(viewModel);
                    }
                }
            }
        }
    }
}

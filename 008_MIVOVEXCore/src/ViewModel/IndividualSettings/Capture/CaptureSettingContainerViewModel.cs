/*
 * Builds the capture-page view models. Each supported setting in the container, optionally limited
 * to one category, becomes a CaptureSettingItemViewModel. It is filed in either the basic or the
 * advanced collection and in a lookup map keyed by identifier. The container also records which
 * item view models depend on which settings, so a change can be traced to its dependents. Item
 * view models call RefreshItems after some value changes, which rebuilds both collections from the
 * model.
 */
using MIVOVEX.Core.Model;
using MIVOVEX.Core.ViewModel.Common;
using ML.CommonLibrary.Logging;
using ML.CommonLibrary.Util;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace MIVOVEX.Core.ViewModel.IndividualSettings.Capture
{
    public class CaptureSettingContainerViewModel : SettingContainerViewModel
    {
        public CaptureSettingContainerViewModel(ISettingContainer model, SettingCategory category = SettingCategory.None)
            : base(model, category)
        {
            try
            {
                // Thrown inside the try, so the catch below logs it and the constructor completes
                // without creating the collections.
                if (model == null)
                {
                    LoggingServices.Instance.WriteLine<SettingContainerViewModel>($"{nameof(CaptureSettingContainerViewModel)}. Null value", LogLevel.Error, null);
                    throw new ArgumentNullException(nameof(model));
                }
                _items = new CustomObservableCollection<SettingItemViewModel>();
                _itemsMap = new Dictionary<string, SettingItemViewModel>();
                _advancedItems = new CustomObservableCollection<SettingItemViewModel>();
                _advItemsMap = new Dictionary<string, SettingItemViewModel>();
                _isModified = false;
                _applyChangesImmediately = true;
                CustomSettings = CustomUISettings.Instance;

                //Add to Capture ViewModel collection
                AddToCaptureCollections(model.Properties, false);
                if (model.HasAdvancedSettings)
                {
                    AddToCaptureCollections(model.AdvancedSettings.Properties, true);
                }
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<SettingContainerViewModel>($"{nameof(CaptureSettingContainerViewModel)}. Exception:{ex.Message}{ex.InnerException}", LogLevel.Error, null);
            }
        }

        /// <summary>
        /// Rebuilds both collections from the current model and reassigns Items and AdvancedItems
        /// so bindings see the new view models. The maps are not cleared; entries with the same
        /// identifier are overwritten by the new view models.
        /// </summary>
        public override void RefreshItems()
        {
            _items.Clear();
            _advancedItems.Clear();

            AddToCaptureCollections(_model.Properties, false);

            if (_model.HasAdvancedSettings)
            {
                AddToCaptureCollections(_model.AdvancedSettings.Properties, true);
            }

            Items = _items;
            AdvancedItems = _advancedItems;
        }

        protected void AddToCaptureCollections(IEnumerable<ISetting> settings, bool isAdvancedSettings = false)
        {
            // A null list adds nothing and registers no dependencies.
            if (settings == null)
            {
                return;
            }
            foreach (var setting in settings)
            {
                // SettingCategory.None means no category filter; unsupported settings are skipped
                // in every case.
                if ((_category == SettingCategory.None || setting.Category == _category) && setting.IsSupported)
                {
                    var settingItemViewModel = new CaptureSettingItemViewModel(this, setting);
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

            //To handle depending settings
            var currentViewModels = isAdvancedSettings ? _advancedItems : _items;

            // The pass covers the whole target collection, not only the settings just added, and
            // the HashSet keeps a view model from being registered twice under one identifier.
            // Example: if item B depends on setting A, _dependsMap[A's identifier] gains B's view
            // model.
            foreach (var viewModel in currentViewModels)
            {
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

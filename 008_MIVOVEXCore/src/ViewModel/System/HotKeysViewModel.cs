/*
 * Backs a hotkey settings page. It loads hotkey items and the global on/off flag from
 * IHotKeyService, sorts the items into general, rotation and capture lists by their HotKeyType
 * text, and publishes groups through TypesOfHotKeys. OnInitializeViewModelAsync and each
 * HotKeyChangedMessage run RefreshItems, which feeds PopulateHotKeyListsAsync, and both of them
 * replace the shared category lists and _hotKeyMap. Selecting and editing go through the commands:
 * SelectHotKeyAsync keeps at most one item selected across all categories, and BeginEditAsync
 * turns the typed key name into a VirtualKey number before saving it. Changing the toggle pushes
 * the new state to the service and then re-applies IsEnabled to the items.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using GalaSoft.MvvmLight.Messaging;
using MIVOVEX.Core.Service.HotKey;
using MIVOVEX.Core.Service.Localization;
using MIVOVEX.Core.Util;
using MIVOVEX.Core.ViewModel.Main;
using ML.CommonLibrary.Logging;
using ML.CommonLibrary.Model.HotKey;
using Newtonsoft.Json;
using Windows.System;
using Windows.UI.Xaml.Media;

namespace MIVOVEX.Core.ViewModel.System
{
    public class HotKeysViewModel : AsyncBaseViewModel
    {
        public CustomUISettings CustomSettings;
        /// <summary>
        /// Maps each VirtualKey member name to its numeric value. It is filled once in the
        /// constructor and read by BeginEditAsync, so a key name that is not a VirtualKey member
        /// name has no entry.
        /// </summary>
        private readonly Dictionary<string, int> _hotKeyNumberMap;

        private IList<HotKeysSettingContainer> _typesOfHotKeys;
        private IList<HotKeyItemViewModel> _general;
        private IList<HotKeyItemViewModel> _capture;
        private IList<HotKeyItemViewModel> _rotation;
        /// <summary>
        /// Maps each category to its item list and is rebuilt by PopulateHotKeyListsAsync; the
        /// selection methods walk it, so it must hold the lists built by the latest refresh.
        /// </summary>
        private Dictionary<HotKeyCategories, IList<HotKeyItemViewModel>> _hotKeyMap;
        private bool _hotkeySetting_Toggle;

        public string OffText { get; } = TranslatedText.FromId(TranslationId.GlobalSettings_Off).Text;

        public string OnText { get; } = TranslatedText.FromId(TranslationId.GlobalSettings_On).Text;

   

        public HotKeysViewModel()
        {
            CustomSettings = CustomUISettings.Instance;

            _typesOfHotKeys = new List<HotKeysSettingContainer>();
            _hotKeyMap = new Dictionary<HotKeyCategories, IList<HotKeyItemViewModel>>();

            _hotKeyNumberMap = new Dictionary<string, int>();

            BeginEditCommand = new Nito.Mvvm.AsyncCommand(async x =>
            {
                await BeginEditAsync((HotKeyItemViewModel)x);
            });

            SelectCommand = new Nito.Mvvm.AsyncCommand(async x =>
            {
                await SelectHotKeyAsync((HotKeyItemViewModel)x);
            });

            RestoreToDefaultColorsCommand = new Nito.Mvvm.AsyncCommand(async x =>
            {
                await RestoreToOriginalSettings();
            });

            GetService<IMessenger>().Register<HotKeyChangedMessage>(this, OnNotifyHotKeySettingChangedMessage);
            GetService<IMessenger>().Register<HotKeyActivatedMessage>(this, OnNotifyHotKeyActivatedMessage);

            // Enum.GetValues yields every VirtualKey value and ToString gives its member name,
            // which becomes the lookup text that HotKeyStrValue is matched against.
            foreach (VirtualKey key in (VirtualKey[])Enum.GetValues(typeof(VirtualKey)))
            {
                _hotKeyNumberMap[key.ToString()] = (int)key;
            }


        }

        public TranslatedText Title => TranslatedText.FromId(TranslationId.System_Tab_Title_HotKeys);

        public string HotKey_Settings_EnableDisable_Toggle_Name => (string)TranslatedText.FromId(TranslationId.HotKey_Settings_EnableDisable_Toggle_Name);

        public string HotKey_Settings_EnableDisable_Toggle_Description => (string)TranslatedText.FromId(TranslationId.HotKey_Settings_EnableDisable_Toggle_Description);

        public string HotKey_Settings_Restore_To_Original_Settings => (string)TranslatedText.FromId(TranslationId.HotKey_Settings_Restore_To_Original_Settings);




        public FontFamily FontFamily => CustomUISettings.Instance.FontFamily;

        public SolidColorBrush TextColor => CustomUISettings.Instance.ListTextColor;


        public IList<HotKeysSettingContainer> TypesOfHotKeys
        {
            get { return _typesOfHotKeys; }
            private set
            {
                if (_typesOfHotKeys!=value)
                {
                    _typesOfHotKeys = value;

                    SafeRaisePropertyChanged(nameof(TypesOfHotKeys));
                }
            }
        }

        /// <summary>
        /// Setting this pushes the new state to the service and runs RefreshHotKeys without blocking,
        /// announcing the change once every item's IsEnabled matches.
        /// </summary>
        public bool HotKeySetting_Toggle
        {
            get { return _hotkeySetting_Toggle; }
            set
            {
                // Equal values return early, so neither ToggleHotKey nor the refresh runs when
                // nothing changed; RestoreToOriginalSettings makes its own ToggleHotKey call for
                // that case.
                if (value != _hotkeySetting_Toggle)
                {
                    _hotkeySetting_Toggle = value;

                    if (HotKeySetting_Toggle)
                    {
                        GetService<IHotKeyService>().ToggleHotKey(true);
                    }
                    else
                    {
                        GetService<IHotKeyService>().ToggleHotKey(false);
                    }
                    // The refresh is awaited off the setter so the calling thread is not blocked;
                    // RefreshHotKeys catches its own errors, so this does not throw from there.
                    RefreshHotKeysAndRaiseToggleChanged();
                }
            }
        }




        private async void RefreshHotKeysAndRaiseToggleChanged()
        {
            await RefreshHotKeys();
            SafeRaisePropertyChanged(nameof(HotKeySetting_Toggle));
        }

        public global::System.Windows.Input.ICommand SelectCommand { get; }
        public global::System.Windows.Input.ICommand BeginEditCommand { get; }
        public global::System.Windows.Input.ICommand RestoreToDefaultColorsCommand { get; }

        /// <summary>
        /// Runs synchronously despite the Task return type, since nothing is awaited. It clears
        /// Selected on every item in every category of _hotKeyMap; an error part way through leaves
        /// the remaining items untouched and is only logged.
        /// </summary>
        public async Task DeselectAllHotKeysAsync()
        {
            try
            {
                foreach (KeyValuePair<HotKeyCategories, IList<HotKeyItemViewModel>> map in _hotKeyMap)
                {
                    foreach (HotKeyItemViewModel item in map.Value)
                    {
                        item.Selected = false;
                    }
                }
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine(@"HotKeysViewModel. DeselectAllHotKeysAsync. Error:"+ex.Message, LogLevel.ERROR);
            }
        }

        public async Task<bool> BeginEditAsync(HotKeyItemViewModel itemViewModel)
        {
            bool success = false;

            // A null item throws before the try block, so this error reaches the caller. Lookup
            // and service errors below are instead logged and give false.
            if (itemViewModel == null)
            {
                LoggingServices.Instance.WriteLine("BeginEditAsync. Null", LogLevel.ERROR);
                throw new ArgumentNullException(nameof(itemViewModel));
            }

            try
            {
                IHotKeyService hotKeyService = GetService<IHotKeyService>();

                // The key text must be a VirtualKey member name. Any other text makes the
                // dictionary throw KeyNotFoundException, which the catch logs, so SetHotKey is not
                // called and the method returns false.
                itemViewModel.HotKeyIntValue = _hotKeyNumberMap[itemViewModel.HotKeyStrValue];

                success = await hotKeyService.SetHotKey(itemViewModel);
                if (!success)
                {
                    Dialogs.ShowMessage(TranslationId.MessageBox_Error_Set_HotKey, TranslationId.MessageBox_Error_Failed_Title, TranslationId.MessageBox_Button_OK);
                }
                else
                {
                    // Only a successful save deselects the item; on failure it stays selected
                    // after the error dialog.
                    itemViewModel.Selected = false;  //hide text box
                }

                // Reads the service's enabled flag back through the property setter. A differing
                // value calls ToggleHotKey and refreshes the items, while an equal value does
                // nothing.
                HotKeySetting_Toggle = await hotKeyService.GetHotKeyEnabled();
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine("HotKeysViewModel. BeginEditAsync. Error:" + ex.Message, LogLevel.ERROR);
            }

            return await Task.FromResult(success);
        }


        protected override async Task OnInitializeViewModelAsync()
        {
            IHotKeyService hotKeyService = GetService<IHotKeyService>();

            // A missing service counts as not initialized instead of being dereferenced here.
            bool initialized = hotKeyService != null ? (await hotKeyService.Initialized()) : false;

            if (initialized)
            {
                await RefreshItems();
            }
            else
            {
                // When the service is not ready, the same refresh runs as a task with an
                // Initializing status through the tasks view model.
                ITasksViewModel tasksVM = GetService<ITasksViewModel>();

                await tasksVM.BeginTask(RefreshItems(), TranslationId.TaskStatus_Initializing, TaskType.Activating);
            }
        }

        /// <summary>
        /// Clears the cached lists and _hotKeyMap, then reloads everything through RefreshItems.
        /// RefreshItems creates new list objects, so the cleared ones are not reused, and the empty
        /// map sends PopulateHotKeyListsAsync down its Add path.
        /// </summary>
        private async void OnNotifyHotKeySettingChangedMessage(HotKeyChangedMessage obj)
        {
            if (_typesOfHotKeys != null)
            {
                _typesOfHotKeys.Clear();
            }

           if (_general != null)
            {
                _general.Clear();
            }

            if (_capture != null)
            {
                _capture.Clear();
            }

            if (_hotKeyMap != null)
            {
                _hotKeyMap.Clear();
            }

            await RefreshItems();

        }

        /// <summary>
        /// Any hotkey firing hides the tasks view model.
        /// </summary>
        private async void OnNotifyHotKeyActivatedMessage(HotKeyActivatedMessage obj)
        {
            await GetService<ITasksViewModel>().Hide();
        }


        private async Task RefreshItems()
        {
            try
            {
                IHotKeyService hotKeyService = GetService<IHotKeyService>();

                // Writes the backing field, not the property, so loading the stored flag neither
                // calls ToggleHotKey back into the service nor starts RefreshHotKeys; the change
                // is raised by hand on the next line.
                _hotkeySetting_Toggle = await hotKeyService.GetHotKeyEnabled();

                SafeRaisePropertyChanged(nameof(HotKeySetting_Toggle));

                List<HotKeyItemViewModel> allHotKeys = await hotKeyService.GetHotKeyItemViewModels();

                // An empty result is treated as missing settings: PopulateSettingsFromDB writes
                // the defaults and the read is tried once more.
                if (allHotKeys == null || allHotKeys.Count == 0)
                {
                    //hotKeySettings not in PC/RAM cache. Loading defaults to DB
                    await hotKeyService.PopulateSettingsFromDB();

                    //Trying again
                    allHotKeys = await hotKeyService.GetHotKeyItemViewModels();
                }

              // Only null after the retry is fatal; an empty list passes and yields three empty
              // groups. The throw lands in the catch below, so the category lists and
              // TypesOfHotKeys keep their earlier contents.
              if (allHotKeys == null)
               {
                   LoggingServices.Instance.WriteLine("RefreshItems. allhotkeysNull", LogLevel.ERROR);
                    throw new NullReferenceException("allhotkeys");
                }

                _general = new List<HotKeyItemViewModel>();
                _capture = new List<HotKeyItemViewModel>();
                _rotation = new List<HotKeyItemViewModel>();

                foreach (HotKeyItemViewModel item in allHotKeys)
                {

                    // Each item takes the flag just read from the service.
                    item.IsEnabled = HotKeySetting_Toggle;

                    // Parsing is case-sensitive here, unlike in SelectHotKeyAsync. A HotKeyType
                    // that names no member throws, which stops the loop and skips
                    // PopulateHotKeyListsAsync for this refresh. For example, "GENERAL" lands in
                    // _general, while a member other than the three handled below parses but joins
                    // no list.
                    var hotKeyType = Enum.Parse(typeof(HotKeyCategories), item.HotKeyType);

                    if (hotKeyType is HotKeyCategories)
                    {

                        switch ((HotKeyCategories)hotKeyType)
                        {

                            case HotKeyCategories.GENERAL:
                                _general.Add(item);
                                break;

                            case HotKeyCategories.ROTATION:
                                _rotation.Add(item);
                                break;

                            case HotKeyCategories.CAPTURE:
                                _capture.Add(item);
                                break;
                        }
                    }

                }

                await PopulateHotKeyListsAsync();
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine(@"HotKeysViewModel. Error in HotKeysViewModel in function RefreshItems in parsing hotKey type " + ex, LogLevel.ERROR);
            }

            await Task.CompletedTask;
        }

        /// <summary>
        /// Re-applies the current toggle to IsEnabled on the items the service returns, with the
        /// same empty-list fallback as RefreshItems, but neither regroups the items nor touches
        /// TypesOfHotKeys.
        /// </summary>
        private async Task RefreshHotKeys()
        {
            try
            {
                IHotKeyService hotKeyService = GetService<IHotKeyService>();

                List<HotKeyItemViewModel> allHotKeys = await hotKeyService.GetHotKeyItemViewModels();

                if (allHotKeys == null || allHotKeys.Count == 0)
                {
                    //showDefaults (hotKeySettings not in PC/RAM cache => loading defaults to DB)
                    await hotKeyService.PopulateSettingsFromDB();

                    //Trying again to get allHotKeys
                    allHotKeys = await hotKeyService.GetHotKeyItemViewModels();
                }

                if (allHotKeys == null)
                {
                    LoggingServices.Instance.WriteLine(@"RefreshHotKeys. allHotKeysNull", LogLevel.ERROR);
                    throw new NullReferenceException(nameof(allHotKeys));
                }

                foreach (HotKeyItemViewModel item in allHotKeys)
                {

                    item.IsEnabled = HotKeySetting_Toggle;

                }
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine(@"HotKeysViewModel. Error in HotKeysViewModel in function RefreshHotKeys" + ex, LogLevel.ERROR);
            }

            await Task.CompletedTask;
        }

        /// <summary>
        /// Stores the three freshly built lists in _hotKeyMap under their categories, whether or
        /// not a key was already there, then builds the containers shown on the page.
        /// </summary>
        private async Task PopulateHotKeyListsAsync()
        {
            try
            {
                if (_hotKeyMap != null)
                {
                    if (!_hotKeyMap.ContainsKey(HotKeyCategories.GENERAL))
                    {
                        _hotKeyMap.Add(HotKeyCategories.GENERAL, _general);
                    }
                    else
                    {
                        _hotKeyMap[HotKeyCategories.GENERAL] = _general;
                    }

                    if (!_hotKeyMap.ContainsKey(HotKeyCategories.ROTATION))
                    {
                        _hotKeyMap.Add(HotKeyCategories.ROTATION, _rotation);
                    }
                    else
                    {
                        _hotKeyMap[HotKeyCategories.ROTATION] = _rotation;
                    }

                    if (!_hotKeyMap.ContainsKey(HotKeyCategories.CAPTURE))
                    {
                        _hotKeyMap.Add(HotKeyCategories.CAPTURE, _capture);
                    }
                    else
                    {
                        _hotKeyMap[HotKeyCategories.CAPTURE] = _capture;
                    }


                    List<HotKeysSettingContainer> type = new List<HotKeysSettingContainer>();
                    // Branches on whether the translated capture text contains a period. Either
                    // branch adds the general container and then the rotation container, so
                    // capture items are reachable through _hotKeyMap but get no container here.
                    string test = await TranslatedText.FromId(TranslationId.SettingInfo_HotKey_Capture).GetTextAsync();

                    if (test != null && test.Contains("."))
                    {
                        type.Add(new HotKeysSettingContainer(
                            TranslatedText.FromId(TranslationId.SettingInfo_HotKey_General_Shortcut_Title).Text,
                            TranslatedText.FromId(TranslationId.SettingInfo_HotKey_General_Shortcut_Description).Text,
                            _general));

                        type.Add(new HotKeysSettingContainer(
                            TranslatedText.FromId(TranslationId.SettingInfo_HotKey_ScreenRotation).Text,
                            TranslatedText.FromId(TranslationId.Empty).Text,
                            _rotation));
                    }
                    else
                    {
                        type.Add(new HotKeysSettingContainer(
                            TranslatedText.FromId(TranslationId.SettingInfo_HotKey_General_Shortcut_Title).Text,
                            TranslatedText.FromId(TranslationId.SettingInfo_HotKey_General_Shortcut_Description).Text,
                            _general));

                        type.Add(new HotKeysSettingContainer(
                            TranslatedText.FromId(TranslationId.SettingInfo_HotKey_ScreenRotation).Text,
                            TranslatedText.FromId(TranslationId.Empty).Text,
                            _rotation));
                    }


                    // A new list never equals the old reference, so this always raises the
                    // TypesOfHotKeys change.
                    TypesOfHotKeys = type;
                }
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine(@"HotKeysViewModel. RefreshHotKeys. Error:"+ex, LogLevel.ERROR);
            }
        }

        /// <summary>
        /// Toggles the clicked item and clears Selected on every other item in all categories, so
        /// at most one item stays selected. For example, clicking an already selected item
        /// deselects it and leaves none selected, while clicking a rotation item when a general one
        /// is selected selects the rotation item and clears the general one.
        /// </summary>
        private async Task SelectHotKeyAsync(HotKeyItemViewModel item)
        {
            try
            {
                // Parses case-insensitively. An unknown type or a category missing from _hotKeyMap
                // throws, and the catch only logs it, leaving the selection as it was.
                HotKeyCategories category = (HotKeyCategories)Enum.Parse(
                    typeof(HotKeyCategories),
                    item.HotKeyType,
                    true);

                foreach (HotKeyItemViewModel currentItem in _hotKeyMap[category])
                {
                    if (currentItem == item)
                    {
                        if (currentItem.Selected)
                        {
                            currentItem.Selected = false;
                        }
                        else
                        {
                            currentItem.Selected = true;
                        }
                    }
                    else
                    {
                        currentItem.Selected = false;
                    }
                }

                foreach (KeyValuePair<HotKeyCategories, IList<HotKeyItemViewModel>> map in _hotKeyMap)
                {
                    if (map.Key != category)
                    {
                        foreach (HotKeyItemViewModel currentItem in map.Value)
                        {
                            currentItem.Selected = false;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine(@"HotKeysViewModel. SelectHotKeyAsync. Error:" + ex, LogLevel.ERROR);
            }

            await Task.CompletedTask;

        }

        /// <summary>
        /// Asks for confirmation first. On Reset it turns hotkeys off and hands the service restore
        /// to the tasks view model with a Saving status; Cancel changes nothing.
        /// </summary>
        private async Task RestoreToOriginalSettings()
        {
            try
            {
                ITasksViewModel taskVM = GetService<ITasksViewModel>();

                bool result = await Dialogs.ShowMessageAsync(TranslationId.MessageBox_HotKey_Reset_Confirm_Details, TranslationId.MessageBox_HotKey_Reset_Title, TranslationId.MessageBox_Button_Reset, TranslationId.MessageBox_Button_Cancel);
                if(result)
                {
                    // The setter calls ToggleHotKey(false) only if the flag was on, so the
                    // explicit call below covers the case where it was already off.
                    HotKeySetting_Toggle = false;

                    await GetService<IHotKeyService>().ToggleHotKey(HotKeySetting_Toggle);

                    Task<bool> task = GetService<IHotKeyService>().RestoreToOriginalSettings();

                    await taskVM.BeginTask(task, TranslatedText.FromId(TranslationId.TaskStatus_Saving), TaskType.Saving, TimeSpan.FromSeconds(0));
                }
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine("HotKeysViewModel. RestoreToOriginalSettings. Error:" + ex, LogLevel.ERROR);
            }

            await Task.CompletedTask;
        }
    }
}

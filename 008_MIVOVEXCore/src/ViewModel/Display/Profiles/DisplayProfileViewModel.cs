using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using ML.CommonLibrary.Logging;
using ML.CommonLibrary.Model.Settings.Display;
using MIVOVEX.Core.Service;
using MIVOVEX.Core.Service.Display;
using MIVOVEX.Core.Service.Localization;
using MIVOVEX.Core.Service.Telemetry;
using MIVOVEX.Core.Util;
using MIVOVEX.Core.Model;
using ML.CommonLibrary.Model.System;
using System.Windows.Input;
using Windows.UI.Xaml.Controls;
using MIVOVEX.Core.Service.Initializer;
using Windows.UI.Xaml;
using System.Globalization;
using ML.CommonLibrary.Model.Telemetry;

namespace MIVOVEX.Core.ViewModel.Display.Profiles
{
    #region DisplayProfileViewModel Class
    public abstract class DisplayProfileViewModel : AsyncBaseViewModel
    {
        #region Public Fields
        /// <summary>
        /// Defines Display Information model.
        /// </summary>
        public DisplayInformation Model;
        #endregion Public Fields

        #region Protected Properties
        /// <summary>
        /// Gets / sets Display Settings
        /// </summary>
        protected MIVOVEX.Core.ViewModel.IndividualSettings.Display.DisplaySettingContainerViewModel _displaySettings;

        /// <summary>
        /// Gets / sets Capability items.
        /// </summary>
        protected List<ViewModel.System.CapabilityItemViewModel> _capabilityItems;

        /// <summary>
        /// Gets / sets DisplayInfo Items
        /// </summary>
        protected List<DisplayInfoItemViewModel> _displayInfoItems;

        /// <summary>
        /// Gets / sets Supported Modes
        /// </summary>
        protected string _supportedModes;

        /// <summary>
        /// Gets/sets Display number.
        /// </summary>
        protected string _displayNumber;

        /// <summary>
        /// Gets/sets Possible Mirrorable displays
        /// </summary>
        protected Dictionary<string, DisplayProfileViewModel> _possibleMirrorableDisplays;

        /// <summary>
        /// Gets / sets Possible Extendable displays
        /// </summary>
        protected Dictionary<string, DisplayProfileViewModel> _possibleExtendableDisplays;

        /// <summary>
        /// Gets / sets Possible Disable Displays
        /// </summary>
        protected Dictionary<string, DisplayProfileViewModel> _possibleDisableDisplays;

        /// <summary>
        /// Gets / sets Possible Collage Displays
        /// </summary>
        protected Dictionary<string, DisplayProfileViewModel> _possibleCollageDisplays;

        /// <summary>
        /// Gets / sets flag to indicate if its part of a clone
        /// </summary>
        protected bool _isCloneSelected;

        /// <summary>
        /// Gets / sets flag to determine if a profile is visible.
        /// </summary>
        protected bool _isVisible = true;

        /// <summary>
        /// Gets / sets flag to determine if internal adapter.
        /// </summary>
        protected bool _isInternal;

        /// <summary>
        /// Gets/sets Flag to determine if display is selected or not.
        /// </summary>
        protected bool _isSelected;

        /// <summary>
        /// Gets/sets adapter image.
        /// </summary>
        protected Uri _intelAdapterImage;

        /// <summary>
        /// Gets/sets adapter status image.
        /// </summary>
        protected Uri _adapterStatusImage;

        /// <summary>
        /// Gets/sets flag to determine if collage is enabled.
        /// </summary>
        protected bool _collageEnabled = true;

        /// <summary>
        /// Gets/sets the value of ISettingContainer.
        /// </summary>
        protected ISettingContainer _settings;

        /// <summary>
        /// Gets or sets Menu options for more menu
        /// </summary>
        protected List<MenuFlyoutItemBase> list;
        /// <summary>
        /// Gets / sets Primary Menu option.
        /// </summary>
        protected MenuFlyoutItem _primaryItem;
        /// <summary>
        /// Gets / sets counter
        /// </summary>
        #endregion Protected Fields
        protected int _counter;
        /// <summary>
        /// Gets / sets a flag to determine if Display is connected to YangraDisplay
        /// </summary>
        protected bool _yangraDisplay;
        #region Constructors
        /// <summary>
        /// Constructor for Profile
        /// </summary>
        /// <param name="container">DisplayContainer Viewmodel</param>
        /// <param name="model">Model to create ViewModel</param>
        protected DisplayProfileViewModel(DisplayViewModel container, DisplayInformation model)
        {
            try
            {
                if (model == null)
                {
                    LoggingServices.Instance.WriteLine<DisplayProfileViewModel>("DisplayProfileViewModel. Null value", LogLevel.Error, null);
                    throw new ArgumentNullException("model");
                }

                this.Model = model;
                this.Container = container;
                _isSelected = false;
                OSName = model.UniqueDisplayID;
                this.Layout = new DisplayLayoutViewModel();
                _displayInfoItems = new List<DisplayInfoItemViewModel>();
                _capabilityItems = new List<ViewModel.System.CapabilityItemViewModel>();
                IsVisible = true;
                // int.Parse throws on a non-numeric UniqueDisplayID; the catch below swallows it,
                // leaving _isInternal false and _collageEnabled at its default of true.
                _isInternal = GetService<IDisplayService>().GetDisplayInternalStatus(int.Parse(this.Model.UniqueDisplayID, CultureInfo.InvariantCulture));
                _collageEnabled = model.CollageEnabled;
            }
            catch (Exception e)
            {
                LoggingServices.Instance.WriteLine<DisplayProfileViewModel>("DisplayProfileViewModel. Exception:" + e.Message + e.InnerException, LogLevel.Error, null);
            }

        }
        #endregion Constructors

        #region Public Properties
        /// <summary>
        /// Gets/sets flag to whether More Option Flyout will be displayed or not for the display profile
        /// </summary>
        public bool IsDisplayFlyoutHidden
        {
            get
            {
                // The flyout is hidden on the Mobile core family while collage is on, or when no
                // menu items exist; a null MenuOptionItems gives false for the count test, so the
                // flyout is then shown.
                return ((GetService<IAllInitializationService>().GetCoreFamily() == CoreFamily.Mobile) && GetService<IDisplayService>().CollageEnabled) || (MenuOptionItems?.Count <= 0);
            }
        }
        /// <summary>
        /// Gets the command to show the custom scale dialog.
        /// </summary>
        public ICommand ShowCustomScaleDialog { get; }
        /// <summary>
        /// Returns the CustomUISettings.
        /// </summary>
        public CustomUISettings CustomSettings
        {
            get
            {
                return CustomUISettings.Instance;
            }
        }

        /// <summary>
        /// Gets Clone text.
        /// </summary>
        public string CloneIdentifier
        {
            get
            {
                return TranslatedText.FromId(TranslationId.Display_Display_Label).Text + this.Model.Identifier.ToString();
            }
        }

        /// <summary>
        /// Gets Supported Modes title.
        /// </summary>
        public string SupportedModesTitle
        {
            get
            {
                return TranslatedText.FromId(TranslationId.Display_GeneralInfo_SupportedModes_Title).Text;
            }
        }

        /// <summary>
        /// Gets Flipped Display text.
        /// </summary>
        public string DisplayFlippedText
        {
            get
            {
                return TranslatedText.FromId(TranslationId.Display_Monitor_FlippedDisplay).Text;
            }
        }

        /// <summary>
        ///Gets / set flag to determine if a profile is visible.
        /// </summary>
        public bool IsVisible
        {
            get
            {
                return _isVisible;
            }
            set
            {
                _isVisible = value;
                SafeRaisePropertyChanged(nameof(IsVisible));
            }
        }

        ///<summary>
        ///Gets Narrator - More Option Flyout
        /// </summary>
        public string NarratorMoreOptions
        {
            get
            {
                return DisplayName + " " + MoreOptions;
            }
        }

        /// <summary>
        /// Gets More Option Flyout
        /// </summary>
        public string MoreOptions
        {
            get
            {
                return TranslatedText.FromId(TranslationId.Home_Extra_Options).Text;
            }
        }

        /// <summary>
        /// Gets more menu index string in format Dot0.
        /// </summary>
        public string MoreMenuAutomationId
        {
            get
            {
                // Produces IDs such as Dot1 for display number 1, used to locate the more-options
                // button.
                return "Dot" + DisplayNumber;
            }
        }

        /// <summary>
        /// Gets / sets flag to indicate if its part of a clone
        /// </summary>
        public bool IsCloneSelected
        {
            get
            {
                return _isCloneSelected;
            }

            set
            {
                _isCloneSelected = value;
                SafeRaisePropertyChanged(nameof(IsCloneSelected));
            }
        }

        /// <summary>
        /// Gets / sets Menu options for more menu
        /// </summary>
        public List<MenuFlyoutItemBase> MenuOptionItems { get; set; }

        /// <summary>
        /// Gets Display Container.
        /// </summary>
        public DisplayViewModel Container { get; protected set; }

        /// <summary>
        /// Gets Intel Adapter
        /// </summary>
        public Uri IntelAdapterImage
        {
            get
            {
                return _intelAdapterImage;
            }
            set
            {
                _intelAdapterImage = value;
                SafeRaisePropertyChanged(nameof(IntelAdapterImage));
            }
        }

        /// <summary>
        /// Gets / sets Adapter Status
        /// </summary>
        public Uri AdapterStatusImage
        {
            get
            {
                return _adapterStatusImage;
            }
            set
            {
                _adapterStatusImage = value;
                SafeRaisePropertyChanged(nameof(AdapterStatusImage));
            }
        }

        /// <summary>
        /// Gets flag to determin if internal display adapter.
        /// </summary>
        public bool IsInternal
        {
            get
            {
                return _isInternal;
            }
        }
        /// <summary>
        /// Gets/sets Display number.
        /// </summary>
        public String DisplayNumber
        {
            get
            {
                return _displayNumber;
            }

            set
            {
                _displayNumber = value;
                SafeRaisePropertyChanged(nameof(DisplayNumber));
                SafeRaisePropertyChanged(nameof(DisplayNumber_Disabled));
            }
        }

        /// <summary>
        /// Gets / sets Display Number for disabled button
        /// </summary>
        public string DisplayNumber_Disabled
        {
            get
            {
                // For display number 2 this gives "2_disabled".
                return _displayNumber + "_disabled";
            }
        }

        /// <summary>
        /// Gets / sets OSName of Display.
        /// </summary>
        public string OSName
        {
            get; protected set;
        }

        /// <summary>
        /// Gets/Sets the Active property of a display.
        /// </summary>
        public bool Active
        {
            get
            {
                return (_settings as IDisplayGeneralSettings).Active;
            }
        }

        /// <summary>
        /// Gets/Sets the Visibility Status of Disbaled Button.
        /// </summary>
        public bool DisabledButtonVisible
        {
            get
            {
                // The disabled button shows only for an inactive display that is also visible.
                return ((!(_settings as IDisplayGeneralSettings).Active) && IsVisible);
            }
        }

        /// <summary>
        /// Gets/Sets the Wireless property of a display.
        /// </summary>
        public bool Wireless
        {
            get
            {
                return (_settings as IDisplayGeneralSettings).Wireless;
            }
        }

        /// <summary>
        /// Gets/Sets the IntelAdapter property of a display.
        /// </summary>
        public bool IntelAdapter
        {
            get
            {
                return (_settings as IDisplayGeneralSettings).IntelAdapter;
            }
        }

        /// <summary>
        /// Gets/Sets the Primary property of a display.
        /// </summary>
        public bool Primary
        {
            get
            {
                return (_settings as IDisplayGeneralSettings).Primary;
            }
        }

        /// <summary>
        /// Gets / sets the Rotation settings of Display
        /// </summary>
        public DCRotation Rotation
        {
            get
            {
                return (_settings as IDisplayGeneralSettings).Rotation;
            }
        }
        /// <summary>
        /// Gets Display Friendly Name
        /// </summary>
        public string DisplayName
        {
            get
            {
                return this.Model.DisplayName;
            }
        }

        /// <summary>
        /// Gets/sets Layout Display View Model
        /// </summary>
        public DisplayLayoutViewModel Layout { get; protected set; }

        /// <summary>
        /// Gets / sets Display Settings
        /// </summary>
        public MIVOVEX.Core.ViewModel.IndividualSettings.Display.DisplaySettingContainerViewModel Display
        {
            get => _displaySettings;
            // The setter ignores the value and only raises the change notification.
            set => SafeRaisePropertyChanged(nameof(Display));
        }

        /// <summary>
        /// Gets Capability items.
        /// </summary>
        public IList<ViewModel.System.CapabilityItemViewModel> CapabilityItems
        {
            get
            {
                // With collage enabled, an empty list is returned, hiding capabilities without
                // discarding the loaded ones.
                if (_collageEnabled)
                {
                    return new List<ViewModel.System.CapabilityItemViewModel>();
                }
                else
                {
                    return _capabilityItems;
                }
            }
        }

        /// <summary>
        /// Gets DisplayInfo Items
        /// </summary>
        public IList<DisplayInfoItemViewModel> DisplayInfoItems
        {
            get
            {
                IList<DisplayInfoItemViewModel> displayinfoItems = new List<DisplayInfoItemViewModel>();
                // The non-short-circuit & still evaluates both sides; only items with ShowValue
                // true are copied into a new list on every read.
                if (_collageEnabled == false & _displayInfoItems != null && _displayInfoItems.Count > 0)
                {
                    foreach (DisplayInfoItemViewModel item in _displayInfoItems)
                    {
                        if (item.ShowValue == true)
                        {
                            displayinfoItems.Add(item);
                        }
                    }
                }
                return displayinfoItems;
            }
        }

        /// <summary>
        /// Gets flag to determine if display information is hidden.
        /// </summary>
        public bool InformationHidden
        {
            get
            {
                return _collageEnabled || IntelAdapter == false;
            }
        }
        /// <summary>
        /// Gets message shown when display information is hidden.
        /// </summary>
        public string InformationHiddenMessage
        {
            get
            {
                if (_collageEnabled == true)
                {
                    return TranslatedText.FromId(TranslationId.Display_Information_NotAvailable_Collage).Text;
                }
                else
                {
                    return TranslatedText.FromId(TranslationId.Display_Information_NotAvailable_NonIntel).Text;
                }
            }
        }

        /// <summary>
        /// Gets message shown when color settings are not available.
        /// </summary>
        public string ColorHiddenMessage
        {
            get
            {

                return TranslatedText.FromId(TranslationId.Display_Color_NotAvailable_NonIntel).Text;

            }
        }


        /// <summary>
        /// SupportedModes
        /// </summary>
        public string SupportedModes
        {
            get
            {
                return _supportedModes;
            }
        }

        /// <summary>
        /// Gets/sets flag to indicate if display is selected.
        /// </summary>
        public bool IsSelected
        {
            get
            {
                return _isSelected;
            }
            set
            {
                // The setter ignores the value; SetSelected is the way to change the selection.
                SafeDelayedRaisePropertyChanged(nameof(IsSelected));
            }
        }
        #endregion Public Properties

        #region Public Methods
        /// <summary>
        /// Starting the Layout Changes
        /// </summary>
        public void BeginLayoutChange()
        {
        }

        /// <summary>
        /// Ending the Layout Changes
        /// </summary>
        public void EndLayoutChange()
        {

            // Ending a layout change recalculates the arrangement around this display and then
            // enables Apply, so layout edits are staged until the user applies them.
            Container.Recalculate(this);
            Container.IsApplyEnabled = true;
        }
        /// <summary>
        /// Set Flag to determine if a profile is selected or not.
        /// </summary>
        /// <param name="value"></param>
        internal void SetSelected(bool value)
        {
            _isSelected = value;
            SafeRaisePropertyChanged(nameof(IsSelected));
        }

        #endregion Public Methods
        #region Protected Methods
        /// <summary>
        /// Called when need to initialize view model.
        /// </summary>
        /// <returns>Task awaitable</returns>
        protected override async Task OnInitializeViewModelAsync()
        {
            try
            {
                IDisplayService displayService = GetService<IDisplayService>();
                // These are reset first so that a re-initialization that fails or skips the fetch
                // does not show stale values.
                _displayInfoItems.Clear();
                _supportedModes = string.Empty;
                int displayId;
                // Settings load only for a positive numeric ID; otherwise _settings stays null and
                // the Active, Primary and similar getters that cast it will throw.
                if (int.TryParse(this.Model.UniqueDisplayID, out displayId) && displayId > 0)
                {
                    _settings = await displayService.GetSettingsAsync(displayId);
                    _displaySettings = new IndividualSettings.Display.DisplaySettingContainerViewModel(_settings, SettingCategory.DisplayGeneral);
                    // The image URIs are set through the dispatcher because they raise
                    // property-changed events that the bound UI observes.
                    ServiceLocator.GetService<IDispatcherHelper>().InvokeOnUi(() =>
                   {
                       IntelAdapterImage = new Uri("ms-appx:///Assets/en-us/Icons/24px/Display_Splash_Logo.png");
                       AdapterStatusImage = Primary ? new Uri("ms-appx:///Assets/en-us/Icons/24px/Star.png") : new Uri("ms-appx:///Assets/en-us/Icons/24px/No.png");
                   });
                   
                    // Info items, capabilities and supported modes are fetched only for Intel
                    // adapters; other displays keep the empty list and empty string set above.
                    if (IntelAdapter)
                    {
                        _displayInfoItems = await displayService.GetDisplayInfoItemViewModelsAsync(displayId);
                        _capabilityItems = await displayService.GetDisplayCapabilityAsync(displayId);
                        _supportedModes = await displayService.GetDisplayInfoSupportedModessAsync(displayId);
                    }
                }
            }
            catch (Exception e)
            {
                LoggingServices.Instance.WriteLine<DisplayProfileViewModel>("OnInitializeViewModelAsync. Exception:" + e.Message + e.InnerException, LogLevel.Error, null);
            }
        }
        #endregion Protected Methods
        #region Protected methods
        #region Initialize Flyout Options

        /// <summary>
        /// To initialize options of primary flyout option.
        /// </summary>
        public abstract void InitFlyoutItems();
        /// <summary>
        /// To initialize Primary Flyout Option
        /// </summary>
        protected abstract void InitPrimaryFlyoutOption();

        /// <summary>
        /// Makes this display the primary display.
        /// Triggred by View DisplayViewModel->SingleDisplayProfileViewModel on Click of MakePrimary Menu Option.
        /// </summary>
        protected async void MakePrimary(object sender, RoutedEventArgs e)
        {
            try
            {
                // Making primary is skipped when this display is already primary.
                if (!(_settings as IDisplayGeneralSettings).Primary)
                {
                    IDisplayService displayService = GetService<IDisplayService>();
                    await displayService.MakePrimaryDisplay(OSName);
                }
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<DisplayProfileViewModel>("MakePrimary. Exception:" + ex.Message + ex.InnerException, LogLevel.Error, null);
            }
        }

        /// <summary>
        /// Provides the mirror flyout option.
        /// Triggred by View DisplayViewModel->SingleDisplayProfileViewModel on Click of Mirror Menu Option.
        /// </summary>
        protected void InitMirrorFlyoutOption()
        {
            _possibleMirrorableDisplays = Container.GetDisplaysToMirrorFrom(this);
            // The mirror submenu appears only for an active display that has at least one mirror
            // candidate; the Mirror All item is added only with two or more candidates.
            if (_possibleMirrorableDisplays.Count > 0 && (_settings as IDisplayGeneralSettings).Active)
            {
                ServiceLocator.GetService<IDispatcherHelper>().InvokeOnUi(() =>
                {
                    list.Add(new MenuFlyoutSubItem() { Text = TranslatedText.FromId(TranslationId.Display_Monitor_Mirror_Button).Text });
                    if (_possibleMirrorableDisplays.Count > 1)
                    {
                        MenuFlyoutItem cloneall = new MenuFlyoutItem() { Text = TranslatedText.FromId(TranslationId.Display_Monitor_MirrorAll_Button).Text };
                        cloneall.Click += CloneAllDisplays;
                        ((MenuFlyoutSubItem)list[_counter]).Items.Add(cloneall);
                    }
                    if (_possibleMirrorableDisplays != null && _possibleMirrorableDisplays.Count > 0)
                    {
                        foreach (KeyValuePair<string, DisplayProfileViewModel> model in _possibleMirrorableDisplays)
                        {
                            MenuFlyoutItem disableinclone = new MenuFlyoutItem() { Text = TranslatedText.FromId(TranslationId.Display_Monitor_Label).Text + " " + model.Key };
                            disableinclone.Click += CloneDisplays;
                            ((MenuFlyoutSubItem)list[_counter]).Items.Add(disableinclone);
                        }
                    }
                    // The increment runs inside the UI callback, so _counter only stays in step
                    // with list if the dispatcher runs these callbacks in the order they were
                    // queued.
                    _counter++;
                });
            }
        }

        /// <summary>
        /// Provides the extend flyout option.
        /// Triggred by View DisplayViewModel->SingleDisplayProfileViewModel on Click of Extend Menu Option.
        /// </summary>
        protected void InitExtendFlyoutOption()
        {
            _possibleExtendableDisplays = Container.GetDisplaysToExtendTo(this);
            // Same rule as mirror: an active display with at least one extend target gets the
            // submenu, and Extend All appears only with two or more targets.
            if (_possibleExtendableDisplays.Count > 0 && (_settings as IDisplayGeneralSettings).Active)
            {
                ServiceLocator.GetService<IDispatcherHelper>().InvokeOnUi(() =>
                {
                    list.Add(new MenuFlyoutSubItem() { Text = TranslatedText.FromId(TranslationId.Display_Monitor_Extend_Button).Text });
                    if (_possibleExtendableDisplays.Count > 1)
                    {
                        MenuFlyoutItem extendall = new MenuFlyoutItem() { Text = TranslatedText.FromId(TranslationId.Display_Monitor_ExtendAll_Button).Text };
                        extendall.Click += ExtendAllDisplays;
                        ((MenuFlyoutSubItem)list[_counter]).Items.Add(extendall);
                    }
                    if (_possibleExtendableDisplays != null && _possibleExtendableDisplays.Count > 0)
                    {

                        foreach (KeyValuePair<string, DisplayProfileViewModel> model in _possibleExtendableDisplays)
                        {
                            MenuFlyoutItem disableinclone = new MenuFlyoutItem() { Text = TranslatedText.FromId(TranslationId.Display_Monitor_Label).Text + " " + model.Key };
                            disableinclone.Click += ExtendDisplays;
                            ((MenuFlyoutSubItem)list[_counter]).Items.Add(disableinclone);
                        }
                    }
                    // Advanced inside the UI callback, like the mirror option, so the next option
                    // indexes the entry after this submenu.
                    _counter++;

                });
            }
        }


        /// <summary>
        /// Provides the enable / disable flyout option.
        /// Triggred by View DisplayViewModel->SingleDisplayProfileViewModel on Click of DisableDisplay Menu Option.
        /// </summary>
        protected void InitDisableFlyoutOption()
        {
            _possibleDisableDisplays = Container.GetDisplaysToDisableTo(this);
            bool increment_counter = false;
            // An inactive display gets Enable outside collage, or a disabled label inside collage;
            // the disabled label has no click handler and is kept in _primaryItem.
            if (!(_settings as IDisplayGeneralSettings).Active)
            {
                if (!Container.IsCollageActive)
                {
                    ServiceLocator.GetService<IDispatcherHelper>().InvokeOnUi(() =>
                    {
                        MenuFlyoutItem enableItem = new MenuFlyoutItem() { Text = TranslatedText.FromId(TranslationId.Display_Monitor_Enable_Button).Text, };
                        // Enable reuses DisableDisplay, which calls DoNotShowMonitor; the service
                        // call acts as a toggle for this display.
                        enableItem.Click += DisableDisplay;
                        list.Add(enableItem);
                    });
                }
                else
                {
                    ServiceLocator.GetService<IDispatcherHelper>().InvokeOnUi(() =>
                    {
                        _primaryItem = new MenuFlyoutItem() { Text = TranslatedText.FromId(TranslationId.Display_Monitor_Disabled_Label).Text, };
                        list.Add(_primaryItem);
                    });
                }
                increment_counter = true;
            }
            else if (_possibleDisableDisplays.Count > 1 && !Model.CollageEnabled)
            {
                ServiceLocator.GetService<IDispatcherHelper>().InvokeOnUi(() =>
                    {
                        list.Add(new MenuFlyoutSubItem() { Text = TranslatedText.FromId(TranslationId.Display_Monitor_Disable_Button).Text });
                        {
                            if (_possibleDisableDisplays != null && _possibleDisableDisplays.Count > 0)
                            {
                                foreach (KeyValuePair<string, DisplayProfileViewModel> model in _possibleDisableDisplays)
                                {
                                    MenuFlyoutItem disableinclone = new MenuFlyoutItem() { Text = TranslatedText.FromId(TranslationId.Display_Monitor_Label).Text + " " + model.Key };
                                    disableinclone.Click += DisableDisplaysInClone;
                                    ((MenuFlyoutSubItem)list[_counter]).Items.Add(disableinclone);
                                }
                            }
                        }
                    });
                increment_counter = true;
            }
            else if (!(_settings as IDisplayGeneralSettings).Primary && !Model.CollageEnabled)
            {
                ServiceLocator.GetService<IDispatcherHelper>().InvokeOnUi(() =>
                {
                    MenuFlyoutItem disableItem = new MenuFlyoutItem() { Text = TranslatedText.FromId(TranslationId.Display_Monitor_Disable_Button).Text };
                    disableItem.Click += DisableDisplay;
                    list.Add(disableItem);
                });
                increment_counter = true;
            }
            // Exactly one list entry was queued in each branch that sets this flag, so the counter
            // advances once per item, matching the mirror and extend options.
            if (increment_counter)
            {
                _counter++;
            }
        }
        #endregion Initialize Flyout Option

        #region DisableDisplay
        /// <summary>
        /// Enables or disables this display.
        /// Triggered by More Option Menu Item Click Event -> InitDisableFlyoutOption.
        /// </summary>
        private async void DisableDisplay(object sender, RoutedEventArgs e)
        {
            try
            {
                IDisplayService displayService = GetService<IDisplayService>();
                await displayService.DoNotShowMonitor(OSName);
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<DisplayProfileViewModel>("DisableDisplay. Exception:" + ex.Message + ex.InnerException, LogLevel.Error, null);
            }
        }

        #endregion DisableDisplay

        #region Extend Display, ExtendAllDisplays

        /// <summary>
        /// Extend onto Single Display.
        /// Triggered by Flyout Item Click Event -> InitExtendFlyoutOption.
        /// </summary>
        private async void ExtendDisplays(object sender, RoutedEventArgs e)
        {
            try
            {
                MenuFlyoutItem item = (MenuFlyoutItem)sender;
                // Each option's text is the translated label, a space, then the dictionary key, so
                // the key is the last word, however many words the label has.
                string[] s = item.Text.Split(' '); //  Display 2 : IGO_PRIMARY
                // The result of TryGetValue is not checked, so a failed lookup surfaces as a null
                // reference on the next call and is only logged.
                bool isPresent = _possibleExtendableDisplays.TryGetValue(s[s.Length - 1], out var key);
                IDisplayService displayService = GetService<IDisplayService>();
                await displayService.ExtendDisplays(this.OSName, key.Model.UniqueDisplayID);
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<DisplayProfileViewModel>("ExtendDisplays. Exception:" + ex.Message + ex.InnerException, LogLevel.Error, null);
            }
        }

        /// <summary>
        /// Extends onto all possible displays.
        /// Triggered by Menu Item Click Event -> InitExtendFlyoutOption.
        /// </summary>
        private async void ExtendAllDisplays(object sender, RoutedEventArgs e)
        {
            try
            {
                IDisplayService displayService = GetService<IDisplayService>();
                // Each extend is awaited in turn, so a failure stops the loop and leaves the
                // earlier displays already extended.
                if (_possibleExtendableDisplays.Count > 0)
                {
                    foreach (KeyValuePair<string, DisplayProfileViewModel> model in _possibleExtendableDisplays)
                    {
                        await displayService.ExtendDisplays(this.OSName, model.Value.Model.UniqueDisplayID);
                    }
                }
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<DisplayProfileViewModel>("ExtendDisplays. Exception:" + ex.Message + ex.InnerException, LogLevel.Error, null);
            }
        }

        #endregion Extend Display, ExtendAllDisplays

        #region DisableDisplaysInClone

        /// <summary>
        /// Disable One of the display from Clone.
        /// Triggered by More Option Menu Item Click Event -> InitDisableFlyoutOption.
        /// </summary>
        private async void DisableDisplaysInClone(object sender, RoutedEventArgs e)
        {
            try
            {
                MenuFlyoutItem item = (MenuFlyoutItem)sender;
                // Same text-split lookup as in ExtendDisplays: the key is the last
                // space-separated word of the item text.
                string[] s = item.Text.Split(' '); //  Display 2 : IGO_PRIMARY
                bool isPresent = _possibleDisableDisplays.TryGetValue(s[s.Length - 1], out var key);
                IDisplayService displayService = GetService<IDisplayService>();
                await displayService.DoNotShowMonitor(key.Model.UniqueDisplayID);
                await GetService<ITelemetryService>().WriteEvent(TelemetryTypeID.UserInterface, "Display_Canvas_Gear_DisableInClone");
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<DisplayProfileViewModel>("DisableDisplaysInClone. Exception:" + ex.Message + ex.InnerException, LogLevel.Error, null);
            }
        }
        #endregion DisableDisplaysInClone

        #region CloneDisplays, CloneAllDisplays

        /// <summary>
        /// Clone onto Single Display.
        /// Triggered by Flyout Item Click Event -> InitMirrorFlyoutOption.
        /// </summary>
        private async void CloneDisplays(object sender, RoutedEventArgs e)
        {
            try
            {
                MenuFlyoutItem item = (MenuFlyoutItem)sender;
                // Same text-split lookup as the extend handler; the display key is recovered from
                // the visible item text rather than stored on the item.
                string[] s = item.Text.Split(' '); //  Display 2 : IGO_PRIMARY
                bool isPresent = _possibleMirrorableDisplays.TryGetValue(s[s.Length - 1], out var key);
                IDisplayService displayService = GetService<IDisplayService>();
                // The argument order is the chosen display's ID first and this display's OSName
                // second, the reverse of ExtendDisplays; keep that order when changing either
                // call.
                await displayService.MirrorPrimaryDisplay(key.Model.UniqueDisplayID, OSName);
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<DisplayProfileViewModel>("CloneDisplays. Exception:" + ex.Message + ex.InnerException, LogLevel.Error, null);
            }
        }

        /// <summary>
        /// Clone all possible displays.
        /// Triggered by Flyout Item Click Event -> InitMirrorFlyoutOption.
        /// </summary>
        private async void CloneAllDisplays(object sender, RoutedEventArgs e)
        {
            try
            {
                IDisplayService displayService = GetService<IDisplayService>();
                if (_possibleMirrorableDisplays != null && _possibleMirrorableDisplays.Count > 0)
                {
                    // Mirrors are applied one at a time; an exception stops the loop after the
                    // displays already processed.
                    foreach (KeyValuePair<string, DisplayProfileViewModel> model in _possibleMirrorableDisplays)
                    {
                        await displayService.MirrorPrimaryDisplay(model.Value.Model.UniqueDisplayID, OSName);
                    }
                }
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<DisplayProfileViewModel>("CloneDisplays. Exception:" + ex.Message + ex.InnerException, LogLevel.Error, null);
            }
        }
        #endregion  CloneDisplays, CloneAllDisplays
        #endregion
    }
    #endregion DisplayProfileViewModel Class
}

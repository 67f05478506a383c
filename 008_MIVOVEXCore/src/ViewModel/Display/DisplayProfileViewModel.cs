/*
 * Represents one display in the display page: its DisplayInformation model, its general settings,
 * its info and capability lists, and its context flyout menu. OnInitializeViewModelAsync parses
 * the unique display ID as a positive integer, loads the general settings, and loads capabilities,
 * info items and supported modes only when the adapter flag in those settings is set.
 * InitFlyoutItems reads the loaded settings to decide which menu entries appear, and asks the
 * parent DisplayViewModel for candidate displays. It keeps those candidate dictionaries in fields
 * so the click handlers can find the chosen display from the last word of the clicked item's text
 * and pass it to the display service. Exceptions are logged rather than rethrown.
 */
namespace MIVOVEX.Core.ViewModel.Display
{
    using global::System;
    using global::System.Collections.Generic;
    using global::System.Threading.Tasks;
    using global::System.Windows.Input;
    using Windows.UI.Xaml;
    using Windows.UI.Xaml.Controls;
    using Windows.UI.Xaml.Media;
    using Windows.UI.Xaml.Media.Imaging;
    using ML.CommonLibrary.Logging;
    using ML.CommonLibrary.Model.Telemetry;
    using ML.CommonLibrary.Model.System;
    using MIVOVEX.Core.Model;
    using MIVOVEX.Core.Service;
    using MIVOVEX.Core.Service.Display;
    using MIVOVEX.Core.Service.Localization;
    using MIVOVEX.Core.Service.Program;
    using MIVOVEX.Core.Service.Telemetry;
    using MIVOVEX.Core.ViewModel.IndividualSettings.Display;
    using MIVOVEX.Core.ViewModel.System;
    using MIVOVEX.Core.Util;
    using MIVOVEX.Core.Util.DataTypes;
    using Newtonsoft.Json.Linq;

    public class DisplayProfileViewModel : AsyncBaseViewModel
    {
        #region Private Fields

        /// <summary>
        /// General settings wrapped with category DisplayGeneral; built in
        /// OnInitializeViewModelAsync and exposed through Display.
        /// </summary>
        private DisplaySettingContainerViewModel _displaySettings;
        private List<CapabilityItemViewModel> _capabilityItems;
        private List<DisplayInfoItemViewModel> _displayInfoItems;
        private string _supportedModes;
        private string _displayNumber;
        /// <summary>
        /// These three dictionaries are filled by InitFlyoutItems from the container; their keys
        /// become the last word of menu item texts, and the click handlers look the target up by
        /// that key.
        /// </summary>
        private Dictionary<string, DisplayProfileViewModel> _possibleMirrorableDisplays;
        private Dictionary<string, DisplayProfileViewModel> _possibleExtendableDisplays;
        private Dictionary<string, DisplayProfileViewModel> _possibleDisableDisplays;
        private bool _isCloneSelected;
        private bool _isSelected;
        private BitmapImage _intelAdapterImage;
        /// <summary>
        /// Read through "as IDisplayGeneralSettings" casts everywhere; stays null until
        /// initialization gets past the display ID check.
        /// </summary>
        private ISettingContainer _settings;
        private bool _isVisible;
        #endregion
        #region Constructors

        public DisplayProfileViewModel(DisplayViewModel container, DisplayInformation model)
        {
            try
            {
                if (model == null)
                {
                    LoggingServices.Instance.WriteLine<DisplayProfileViewModel>("DisplayProfileViewModel. Null value", LogLevel.Error);
                    throw new ArgumentNullException(nameof(model));
                }

                this.Model = model;
                Container = container;

                _isSelected = false;
                // OSName is the unique display ID string, and the click handlers pass it to the
                // display service as this display's identity.
                OSName = model.UniqueDisplayID;

                Layout = new DisplayLayoutViewModel();
                // Start as empty lists so CapabilityItems and DisplayInfoItems return no items,
                // rather than null, before initialization loads them.
                _displayInfoItems = new List<DisplayInfoItemViewModel>();
                _capabilityItems = new List<CapabilityItemViewModel>();
                IsVisible = false;
            }
            catch (Exception e)
            {
                LoggingServices.Instance.WriteLine<DisplayProfileViewModel>("DisplayProfileViewModel. Exception:" + e.Message + e.InnerException?.ToString(), LogLevel.Error);
            }
        }
        #endregion

        #region Public Properties

        /// <summary>
        /// Reads both services on every access, so it is true only while the core family is Desktop
        /// and collage is enabled in the display service at that moment.
        /// </summary>
        public bool IsDisplayFlyoutHidden
        {
            get
            {
                return GetService<IProgramService>().GetCoreFamily() == CoreFamily.Desktop &&
                       GetService<IDisplayService>().CollageEnabled;
            }
        }


        public ICommand ShowCustomScaleDialog
        {
            get;
        }

        public CustomUISettings CustomSettings => CustomUISettings.Instance;

        public string CloneIdentifier
        {
            get
            {
               // The label text and Model.Identifier are joined with no separator between them.
               return  TranslatedText.FromId(TranslationId.Display_Display_Label).Text+Model.Identifier;
            }
        }

        public string SupportedModesTitle
        {
            get
            {
                return TranslatedText.FromId(TranslationId.Display_GeneralInfo_SupportedModes_Title).Text;
            }
        }


        public bool IsVisible
        {
            get { return _isVisible; }
            set
            {
                _isVisible = value;
                SafeRaisePropertyChanged();
            }
        }

        public string MoreOptions
        {
            get
            {
                return TranslatedText.FromId(TranslationId.Home_Extra_Options).Text; ;
            }
        }
        public string MoreMenuAutomationId
        {
            get
            {
                // With DisplayNumber "2", for example, this gives "Dot2"; it is empty-suffixed
                // "Dot" while DisplayNumber is null.
                return "Dot" + DisplayNumber;
            }
        }

        /// <summary>
        /// Property to check if the display is part of collage in Atom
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
                SafeRaisePropertyChanged();
            }
        }

        public List<MenuFlyoutItemBase> MenuOptionItems { get; set; }

        /// <summary>
        /// Property to get and set parent view model
        /// </summary>
        public DisplayViewModel Container { get; }

        public BitmapImage IntelAdapterImage
        {
            get { return _intelAdapterImage; }
            set
            {
                _intelAdapterImage = value;
                SafeRaisePropertyChanged();
            }
        }

        /// <summary>
        /// Property to get or set header number
        /// </summary>
        public string DisplayNumber
        {
            get
            {
                return _displayNumber;
            }
            set
            {
                _displayNumber = value;
                SafeRaisePropertyChanged();
            }
        }

        /// <summary>
        /// osName text
        /// </summary>
        public string OSName { get; }

        /// <summary>
        /// These three read straight from the general settings, so they require
        /// OnInitializeViewModelAsync to have loaded _settings first.
        /// </summary>
        public bool Active => (_settings as IDisplayGeneralSettings).Active;

        public bool Wireless => (_settings as IDisplayGeneralSettings).Wireless;

        public bool IntelAdapter => (_settings as IDisplayGeneralSettings).IntelAdapter;

        /// <summary>
        /// identifier for uniqueness
        /// </summary>
        public DisplayInformation Model;

        /// <summary>
        /// customized display name
        /// </summary>
        public string DisplayName => this.Model.DisplayName;

        public DisplayLayoutViewModel Layout { get; }

        /// <summary>
        /// The backing field is only assigned in OnInitializeViewModelAsync; the setter here raises
        /// the change notification for Display.
        /// </summary>
        public DisplaySettingContainerViewModel Display
        {
            get
            {
                return _displaySettings;
            }
            set
            {
                SafeRaisePropertyChanged();
            }
        }

        public IList<CapabilityItemViewModel> CapabilityItems
        {
            get
            {
                return _capabilityItems;
            }
        }

        /// <summary>
        /// Property to get the display info items that are shown
        /// </summary>
        public IList<DisplayInfoItemViewModel> DisplayInfoItems
        {
            // Builds a new list on every read that holds only the items whose ShowValue is true,
            // so changes to the returned list do not touch the backing list.
            get
            {
                List<DisplayInfoItemViewModel> displayInfoItem = new List<DisplayInfoItemViewModel>();
                foreach (DisplayInfoItemViewModel item in _displayInfoItems)
                {
                    if (item.ShowValue)
                    {
                        displayInfoItem.Add(item);
                    }
                }

                return displayInfoItem;
            }
        }

        /// <summary>
        /// Property to get SupportedModes
        /// </summary>
        public string SupportedModes
        {
            get
            {
                return _supportedModes;
            }
        }

        /// <summary>
        /// Property to get and set IsSelected
        /// </summary>
        public bool IsSelected
        {
            get
            {
                return _isSelected;
            }
            // Raises a delayed change notification; the backing flag itself is changed through
            // SetSelected.
            set
            {
                SafeDelayedRaisePropertyChanged();
            }
        }

        #endregion
        #region Public Methods

        public void InitFlyoutItems()
        {
            try
            {
                // A non-primary display always ends up with the make-primary text; a primary one
                // shows the collage text when collage is enabled and the primary text otherwise.
                string PrimaryText;
                // check if the display is selected as collage
                if (!this.Model.CollageEnabled)
                {
                    PrimaryText = TranslatedText.FromId(TranslationId.Display_Monitor_Primary_Button).Text;
                }
                else
                {
                    PrimaryText = TranslatedText.FromId(TranslationId.Display_Monitor_Collage_Button).Text;
                }

                if (!(_settings as IDisplayGeneralSettings).Primary)
                {
                    PrimaryText = TranslatedText.FromId(TranslationId.Display_Monitor_Make_Primary_Button).Text;
                }

                MenuFlyoutItem _primaryItem = null;
                var list = new List<MenuFlyoutItemBase>();
                // menu items
                ServiceLocator.GetService<IDispatcherHelper>().InvokeOnUi(() =>
                {
                    _primaryItem = new MenuFlyoutItem
                    {
                        Text = PrimaryText,
                    };
                    _primaryItem.Click += MakePrimary;
                    if ((_settings as IDisplayGeneralSettings).Active)
                    {
                        // add to the list only if it is active
                        list.Add(_primaryItem);
                    }
                });

                // Holds the index in list of the submenu being filled. For an active display, for
                // example, the primary item sits at 0, so the mirror submenu lands at 1 and the
                // extend submenu at 2 (or at 1 when there is no mirror submenu).
                int _counter = 0;
                // check if the display can be mirrored
                _possibleMirrorableDisplays = Container.GetDisplaysToMirrorFrom(this);
                // Mirroring is offered only for an active display with at least one candidate;
                // each candidate becomes a child item wired to CloneDisplays.
                if (_possibleMirrorableDisplays.Count > 0 && (_settings as IDisplayGeneralSettings).Active)
                {
                    ServiceLocator.GetService<IDispatcherHelper>().InvokeOnUi(() =>
                    {
                        // mirror menu item
                        list.Add(new MenuFlyoutSubItem { Text = TranslatedText.FromId(TranslationId.Display_Monitor_Mirror_Button).Text });
                        _counter++;
                        foreach (KeyValuePair<string, DisplayProfileViewModel> display in _possibleMirrorableDisplays)
                        {
                            MenuFlyoutItem cloneItem = new MenuFlyoutItem
                            {
                                Text = TranslatedText.FromId(TranslationId.Display_Monitor_Label).Text + " " + display.Key,
                            };
                            cloneItem.Click += CloneDisplays;
                            ((MenuFlyoutSubItem)list[_counter]).Items.Add(cloneItem);
                        }
                    });
                }

                // check if the display can be extended
                _possibleExtendableDisplays = Container.GetDisplaysToExtendTo(this);
                // Extending also requires that collage is not enabled on this display's model.
                if (_possibleExtendableDisplays.Count > 0 && (_settings as IDisplayGeneralSettings).Active && !this.Model.CollageEnabled)
                {
                    ServiceLocator.GetService<IDispatcherHelper>().InvokeOnUi(() =>
                    {
                        // extend menu item
                        list.Add(new MenuFlyoutSubItem { Text = TranslatedText.FromId(TranslationId.Display_Monitor_Extend_Button).Text });
                        _counter++;
                        foreach (KeyValuePair<string, DisplayProfileViewModel> display in _possibleExtendableDisplays)
                        {
                            MenuFlyoutItem cloneItem = new MenuFlyoutItem
                            {
                                Text = TranslatedText.FromId(TranslationId.Display_Monitor_Label).Text + " " + display.Key,
                            };
                            cloneItem.Click += ExtendDisplays;
                            ((MenuFlyoutSubItem)list[_counter]).Items.Add(cloneItem);
                        }
                    });
                }

                // check if the display can be disabled
                _possibleDisableDisplays = Container.GetDisplaysToDisableTo(this);
                // An inactive display gets an enable item when the container reports no active
                // collage; otherwise it gets a label item with no click handler.
                if (!(_settings as IDisplayGeneralSettings).Active)
                {
                    // check if collage is active
                    if (!Container.IsCollageActive)
                    {
                        ServiceLocator.GetService<IDispatcherHelper>().InvokeOnUi(() =>
                        {
                            _counter++;
                            MenuFlyoutItem disableItem = new MenuFlyoutItem
                            {
                                Text = TranslatedText.FromId(TranslationId.Display_Monitor_Enable_Button).Text,
                            };
                            // The enable entry uses the same DisableDisplay handler, which calls
                            // DoNotShowMonitor with this display's OSName.
                            disableItem.Click += DisableDisplay;
                            list.Add(disableItem);
                        });
                    }
                    else
                    {
                        // it's disabled because collage is enabled. Add a greyed out menuflyout item saying it's part of collage
                        ServiceLocator.GetService<IDispatcherHelper>().InvokeOnUi(() =>
                        {
                            _counter++;
                            // Reuses the _primaryItem variable only as a label; nothing is
                            // attached to its Click event.
                            _primaryItem = new MenuFlyoutItem
                            {
                                Text = TranslatedText.FromId(TranslationId.Display_Monitor_Disabled_Label).Text,
                            };
                            list.Add(_primaryItem);
                        });
                    }
                }
                else if (_possibleDisableDisplays.Count > 1 && !this.Model.CollageEnabled)
                {
                    ServiceLocator.GetService<IDispatcherHelper>().InvokeOnUi(() =>
                    {
                        // disable menu item
                        _counter++;
                        list.Add(new MenuFlyoutSubItem { Text = TranslatedText.FromId(TranslationId.Display_Monitor_Disable_Button).Text });
                        foreach (KeyValuePair<string, DisplayProfileViewModel> display in _possibleDisableDisplays)
                        {
                            MenuFlyoutItem disableItem = new MenuFlyoutItem
                            {
                                Text = TranslatedText.FromId(TranslationId.Display_Monitor_Label).Text + " " + display.Key,
                            };
                            disableItem.Click += DisableDisplaysInClone;
                            ((MenuFlyoutSubItem)list[_counter]).Items.Add(disableItem);
                        }
                    });
                }
                else if (!(_settings as IDisplayGeneralSettings).Primary && !this.Model.CollageEnabled)
                {
                    // primary display does not have the option to turn off
                    ServiceLocator.GetService<IDispatcherHelper>().InvokeOnUi(() =>
                    {
                        _counter++;
                        MenuFlyoutItem disableItem = new MenuFlyoutItem
                        {
                            Text = TranslatedText.FromId(TranslationId.Display_Monitor_Disable_Button).Text,
                        };
                        disableItem.Click += DisableDisplay;
                        list.Add(disableItem);
                    });
                }

                // assign it to model property
                MenuOptionItems = list;
                Container.UpdateCurrentProfile();
                if (MenuOptionItems != null && MenuOptionItems.Count > 0)
                {
                    SafeRaisePropertyChanged(nameof(MenuOptionItems));
                }
            }
            catch (Exception e)
            {
                LoggingServices.Instance.WriteLine<DisplayProfileViewModel>("InitFlyoutItems. Exception:" + e.Message + e.InnerException?.ToString(), LogLevel.Error);
            }
        }

        public void BeginLayoutChange()
        {
        }

        /// <summary>
        /// Asks the container to recalculate the layout around this display and enables the Apply
        /// action.
        /// </summary>
        public void EndLayoutChange()
        {
            Container.Recalculate(this);
            Container.IsApplyEnabled = true;
        }

        internal void SetSelected(bool value)
        {
            // Changes the backing flag and raises the IsSelected notification.
            _isSelected = value;
            SafeRaisePropertyChanged(nameof(IsSelected));
        }
        #endregion
        #region Protected Methods

        protected override async Task OnInitializeViewModelAsync()
        {
            try
            {
                IDisplayService displayService = GetService<IDisplayService>();

                // BitmapImage is a UI object, so the logo is set through the dispatcher.
                ServiceLocator.GetService<IDispatcherHelper>().InvokeOnUi(() =>
                {
                    // displays the logo in the place of reported error.
                    IntelAdapterImage = new BitmapImage(new Uri("ms-appx:///Assets/en-us/Icons/24px/Display_Splash_Logo.png"));
                });

                // Clear all the info items from the list. Updated when a new display is selected
                _displayInfoItems.Clear();
                // Reset before the early returns below, so a profile that fails the ID or adapter
                // check shows no stale info or modes.
                _supportedModes = string.Empty; // New profile view model might not have these lists defined
                int displayIdInt;
                // The ID must parse to a positive int: "3" continues with 3, while "0", "-1" or a
                // non-numeric ID returns here with _settings still null.
                if (!(int.TryParse(Model.UniqueDisplayID, out displayIdInt) && displayIdInt > 0))
                {
                    // Display came from display service, but was not connected to the driver
                    return;
                }

                _settings = await displayService.GetSettingsAsync(displayIdInt);

                // Built before the adapter check, so Display is available even when capability and
                // info lists are not loaded.
                _displaySettings = new DisplaySettingContainerViewModel(_settings, SettingCategory.DisplayGeneral);

                // Return if the adapter is not supported
                if (!IntelAdapter)
                {
                    return;
                }

                // These three awaits run one after another, and each replaces its field with the
                // service result for the same integer ID.
                _capabilityItems = await displayService.GetDisplayCapabilityAsync(displayIdInt);
                _displayInfoItems = await displayService.GetDisplayInfoItemViewModelsAsync(displayIdInt);
                _supportedModes = await displayService.GetDisplayInfoSupportedModessAsync(displayIdInt);
            }
            catch (Exception e)
            {
                LoggingServices.Instance.WriteLine<DisplayProfileViewModel>("OnInitializeViewModelAsync. Exception:" + e.Message + e.InnerException?.ToString(), LogLevel.Error);
            }
        }

        #endregion
        #region Private Methods

        /// <summary>
        /// Handler for identify monitors primary click.
        /// </summary>
        /// <param name="sender">sneder model.</param>
        /// <param name="e">click event.</param>
        private async void MakePrimary(object sender, RoutedEventArgs e)
        {
            try
            {
                // The service is called only when the loaded settings say this display is not
                // already primary.
                if (!(_settings as IDisplayGeneralSettings).Primary)
                {
                    IDisplayService displayService = GetService<IDisplayService>();
                    await displayService.MakePrimaryDisplay(OSName);
                }
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<DisplayProfileViewModel>("MakePrimary. Exception:" + ex.Message + ex.InnerException?.ToString(), LogLevel.Error);
            }
        }

        /// <summary>
        /// Handler for disable monitors primary click.
        /// </summary>
        /// <param name="sender">sneder model.</param>
        /// <param name="e">click event.</param>
        private async void DisableDisplay(object sender, RoutedEventArgs e)
        {
            try
            {
                IDisplayService displayService = GetService<IDisplayService>();
                await displayService.DoNotShowMonitor(this.OSName);
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<DisplayProfileViewModel>("DisableDisplay. Exception:" + ex.Message + ex.InnerException?.ToString(), LogLevel.Error);
            }
        }

        /// <summary>
        /// Handler for extend monitors.
        /// </summary>
        /// <param name="sender">sneder model.</param>
        /// <param name="e">click event.</param>
        private async void ExtendDisplays(object sender, RoutedEventArgs e)
        {
            try
            {
                MenuFlyoutItem item = (MenuFlyoutItem)sender;
                // The key is the last word of the item text built in InitFlyoutItems, for
                // example a key of "2" from label + " 2".
                string[] temp = item.Text.Split(' ');
                DisplayProfileViewModel display;
                bool val = _possibleExtendableDisplays.TryGetValue(temp[temp.Length - 1], out display);
                IDisplayService displayService = GetService<IDisplayService>();
                // This display's OSName is the first argument and the looked-up display's unique
                // ID is the second.
                await displayService.ExtendDisplays(OSName, display.Model.UniqueDisplayID);
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<DisplayProfileViewModel>("ExtendDisplays. Exception:" + ex.Message + ex.InnerException?.ToString(), LogLevel.Error);
            }
        }

        /// <summary>
        /// Handler for disable display in clone.
        /// </summary>
        /// <param name="sender">sneder model.</param>
        /// <param name="e">click event.</param>
        private async void DisableDisplaysInClone(object sender, RoutedEventArgs e)
        {
            try
            {
                MenuFlyoutItem item = (MenuFlyoutItem)sender;
                string[] temp = item.Text.Split(' ');
                // The key is parsed from the item text in the same way as in ExtendDisplays; the
                // display that gets hidden is the looked-up one, not this profile's display.
                bool val = _possibleDisableDisplays.TryGetValue(temp[temp.Length - 1], out DisplayProfileViewModel display);
                IDisplayService displayService = GetService<IDisplayService>();
                await displayService.DoNotShowMonitor(display.Model.UniqueDisplayID);

                // The telemetry event is written only after the DoNotShowMonitor call completes
                // without an exception.
                await GetService<ITelemetryService>().WriteEvent(
                    TelemetryTypeID.ButtonClicked,
                    "Display_Canvas_Gear_DisableInClone");
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<DisplayProfileViewModel>("DisableDisplaysInClone. Exception:" + ex.Message + ex.InnerException?.ToString(), LogLevel.Error);
            }
        }

        /// <summary>
        /// Handler for clone monitors.
        /// </summary>
        /// <param name="sender">sneder model.</param>
        /// <param name="e">click event.</param>
        private async void CloneDisplays(object sender, RoutedEventArgs e)
        {
            try
            {
                MenuFlyoutItem item = (MenuFlyoutItem)sender;
                string[] temp = item.Text.Split(' ');
                bool val = _possibleMirrorableDisplays.TryGetValue(temp[temp.Length - 1], out DisplayProfileViewModel display);
                IDisplayService displayService = GetService<IDisplayService>();
                // The looked-up display's unique ID is passed first and this display's OSName
                // second, the reverse of the argument order in ExtendDisplays.
                await displayService.MirrorPrimaryDisplay(display.Model.UniqueDisplayID, OSName);
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<DisplayProfileViewModel>("CloneDisplays. Exception:" + ex.Message + ex.InnerException?.ToString(), LogLevel.Error);
            }
        }

        #endregion
    }
}

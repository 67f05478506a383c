/*
 * Backs the display settings page. It pulls the attached displays from the display service and
 * groups them by OS monitor name into per-monitor lists of profile view models, plus a separate
 * cache of color profiles keyed by ID. It then publishes one visible profile per group in Displays
 * for the canvas. RefreshDisplaysAsync is the central rebuild: selection changes, clone picks,
 * messenger notifications and initialization all end in it or in UpdateCurrentProfile, which
 * re-resolves Current from the static CurrentNumber and _currentCloneIndex after each rebuild.
 * Layout scaling and per-item geometry go through DisplayMath, and ApplySettingsAsync turns canvas
 * positions back into pixel offsets from the primary display. Color data is kept apart so
 * RefreshColorSettings can rebuild it without touching the layout.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using GalaSoft.MvvmLight.Messaging;
using MIVOVEX.Core.Service;
using MIVOVEX.Core.Service.Display;
using MIVOVEX.Core.Service.Initializer;
using MIVOVEX.Core.Service.Localization;
using MIVOVEX.Core.Service.SystemInfomation;
using MIVOVEX.Core.Service.Telemetry;
using MIVOVEX.Core.Util;
using MIVOVEX.Core.ViewModel.Common;
using MIVOVEX.Core.ViewModel.Display.Profiles;
using MIVOVEX.Core.ViewModel.Main;
using ML.CommonLibrary.Logging;
using ML.CommonLibrary.Model.Bridge.Display;
using ML.CommonLibrary.Model.Display;
using ML.CommonLibrary.Model.Settings.Display;
using ML.CommonLibrary.Model.System;
using ML.CommonLibrary.Model.Telemetry;
using Newtonsoft.Json;
using Windows.UI.Xaml;

namespace MIVOVEX.Core.ViewModel.Display
{
    public class DisplayViewModel : BasePageViewModel
    {
        /// <summary>
        /// Backing collection for Displays. It holds only the profiles shown on the canvas: each
        /// single display, each non-clone entry of a shared name, and one chosen entry per clone
        /// group. It is rebuilt on every refresh.
        /// </summary>
        public readonly CustomObservableCollection<DisplayProfileViewModel> _profiles;
        public readonly SettingHelpViewModel SettingHelpViewModel;


        /// <summary>
        /// Every profile from the last refresh, keyed by OSMonitorName. A list with several entries
        /// is either a daisy chain or a clone group, told apart by each entry's OpMode. The
        /// GetDisplaysTo helpers treat a group's first entry as its representative.
        /// </summary>
        private readonly Dictionary<string, List<DisplayProfileViewModel>> _displays;
        /// <summary>
        /// Color profiles keyed by UniqueDisplayID. Each list holds one profile, because only the
        /// first seen for an ID is added. UpdateColorProfile and ChangeDisplay read it by a
        /// profile's OSName.
        /// </summary>
        private readonly Dictionary<string, List<DisplayProfileColorViewModel>> _displaysColor;
        private readonly double _initialWidth;
        private readonly double _initialHeight;

        public readonly List<DisplayProfileViewModel> AttachedMonitorList = new List<DisplayProfileViewModel>();
        /// <summary>
        /// Backing field for Current; change it through the property so the selection flags and
        /// clone list stay in step.
        /// </summary>
        private DisplayProfileViewModel _currentProfile;
        // Color.
        private readonly CustomObservableCollection<DisplayProfileColorViewModel> _currentColorProfile;
        /// <summary>
        /// Set during a refresh to the profile whose settings report Primary. It is the fallback
        /// for Current when nothing is selected or the selected monitor is no longer in _displays.
        /// </summary>
        private DisplayProfileViewModel _primaryDisplay;

        /// <summary>
        /// Active members of Current's group, recomputed whenever Current changes; more than one
        /// entry turns on the clone selector.
        /// </summary>
        private List<DisplayProfileViewModel> _clonesOfCurrent;
        public bool _isResolutionChange;

        /// <summary>
        /// Last canvas size handed to AutoLayoutDisplays, reused when a refresh or a layout message
        /// carries no usable size.
        /// </summary>
        public float _maxWidth;
        public float _maxHeight;
        public readonly List<DisplayProfileViewModel> AttachedLeftAlones = new List<DisplayProfileViewModel>();
        /// <summary>
        /// Geometry helper built with this view model; scaling to the canvas and per-item
        /// recalculation both go through it.
        /// </summary>
        private DisplayMath VMMath;
        public DisplayProfileViewModel _currentCloneSelected;
        /// <summary>
        /// OSMonitorName of the selected monitor. Being static, it is shared by every instance and
        /// outlives this one, so the primary seeds it only while it is still null.
        /// </summary>
        private static string CurrentNumber;
        private DispatcherTimer _detectTextTimer;
        /// <summary>
        /// Position, within the selected monitor's group, of the clone to show. The next refresh
        /// and UpdateCurrentProfile read it, and a refresh that reaches its end resets it to 0.
        /// </summary>
        private int _currentCloneIndex;
        private bool _areClonesAvailable;
        private bool _isCollageEnabled;
        private bool _detectFailureTextIsVisible;
        private string _detectFailureText;
        private bool _detectMaxSupportedTextIsVisible;
        private string _detectMaxSupportedText;
        private bool _colorSettingsAvailable;
        private bool _isApplyEnabled;
        private bool _isDetectEnabled;
        private bool _waitingVisible;

        /// <summary>
        /// Creates the collections, the geometry helper and the commands, and enables the detect
        /// button. Messenger registration comes last, so no handler can run before the collections
        /// it touches exist.
        /// </summary>
        public DisplayViewModel()
        {
            _profiles = new CustomObservableCollection<DisplayProfileViewModel>();
            _displays = new Dictionary<string, List<DisplayProfileViewModel>>();
            _displaysColor = new Dictionary<string, List<DisplayProfileColorViewModel>>();
            _currentColorProfile = new CustomObservableCollection<DisplayProfileColorViewModel>();
            _clonesOfCurrent = new List<DisplayProfileViewModel>();
            VMMath = new DisplayMath(this);
            SettingHelpViewModel = new SettingHelpViewModel(new DisplayPanelSetting());
            _isDetectEnabled = true;

            SelectDisplayCommand = new GalaSoft.MvvmLight.Command.RelayCommand<DisplayProfileViewModel>(OnSelectDisplay);
            SelectCloneCommand = new Nito.Mvvm.AsyncCommand(OnSelectCloneAsync);
            IdentifyDisplays = new Nito.Mvvm.AsyncCommand(IdentifyDisplaysAsync);
            DetectDisplays = new Nito.Mvvm.AsyncCommand(DetectDisplaysAsync);
            OpenMicrosoftSystemPanelCommand = new Nito.Mvvm.AsyncCommand(OpenMicrosoftSystemPanelAsync);
            RestoreToDefaultColorsCommand = new Nito.Mvvm.AsyncCommand(RestoreToDefaultsColorAsync);
            ApplySettings = new Nito.Mvvm.AsyncCommand(ApplySettingsAsync);

            // The messenger keeps this instance for as long as the page model lives.
            var messenger = GetService<IMessenger>();
            // Each message type maps to one handler below: display changes and refresh requests
            // rebuild, transform and layout messages redraw, and DisplaysInvisible hides the
            // items.
            messenger.Register<DisplayChangedMessage>(this, OnNotifyDisplaySettingChangedMessage);
            messenger.Register<DisplayColorChangedMessage>(this, OnNotifyDisplayColorChanged);
            messenger.Register<RefreshDisplays>(this, OnNotifyRefreshDisplay);
            messenger.Register<UpdateTransforms>(this, OnNotifyUpdateTransform);
            messenger.Register<AutoLayoutDisplays>(this, OnNotifyAutoLayoutDisplays);
            messenger.Register<DisplaysInvisible>(this, OnNotifyMakeDisplaysInvisible);
        }

        /// <summary>
        /// Each of these read-only labels looks up its translation on every get, so a binding that
        /// re-reads it shows the active language.
        /// </summary>
        public string Display_System_Connected_Displays
        {
            get { return TranslatedText.FromId(TranslationId.Display_System_Connected_Displays).Text; }
        }

        public string Display_System_Page_Identify
        {
            get { return TranslatedText.FromId(TranslationId.Display_System_Page_Identify).Text; }
        }

        public string Display_System_Page_Detect
        {
            get { return TranslatedText.FromId(TranslationId.Display_System_Page_Detect).Text; }
        }

        public string Display_System_Page_Apply
        {
            get { return TranslatedText.FromId(TranslationId.Display_System_Page_Apply).Text; }
        }

        public string Display_System_Page_Help
        {
            get { return TranslatedText.FromId(TranslationId.Display_System_Page_Help).Text; }
        }

        public string Display_System_Page_General
        {
            get { return TranslatedText.FromId(TranslationId.Display_System_Page_General).Text; }
        }

        public string Display_System_Settings_Button
        {
            get { return TranslatedText.FromId(TranslationId.Display_System_Settings_Button).Text; }
        }

        public string Display_System_Page_Color
        {
            get { return TranslatedText.FromId(TranslationId.Display_System_Page_Color).Text; }
        }

        public string Display_System_Page_Info
        {
            get { return TranslatedText.FromId(TranslationId.Display_System_Page_Info).Text; }
        }

        public string Display_System_Page_Swatch
        {
            get { return TranslatedText.FromId(TranslationId.Display_System_Page_Swatch).Text; }
        }

        /// <summary>
        /// Bound under this name, but it reads the Restore_To_Original_Colors text.
        /// </summary>
        public string Display_System_Restore_To_Default
        {
            get { return TranslatedText.FromId(TranslationId.Display_System_Restore_To_Original_Colors).Text; }
        }

        public string Display_System_Page_Info_NotAvailable
        {
            get { return TranslatedText.FromId(TranslationId.Display_System_Page_Info_NotAvailable).Text; }
        }

        // Clone Button
        //
        public global::System.Windows.Input.ICommand SelectCloneCommand { get; }
        /// <summary>
        /// Turned off for five seconds after a failed detect and turned back on by
        /// DetectTextTimer_Tick.
        /// </summary>
        public bool IsDetectEnabled
        {
            get { return _isDetectEnabled; }
            set
            {
                _isDetectEnabled = value;
                SafeRaisePropertyChanged(nameof(IsDetectEnabled));
            }
        }

        /// <summary>
        /// Set true only when the current monitor's group has more than one active entry.
        /// </summary>
        public bool AreClonesAvailable
        {
            get { return _areClonesAvailable; }
            set
            {
                _areClonesAvailable = value;
                SafeRaisePropertyChanged(nameof(AreClonesAvailable));
            }
        }

        /// <summary>
        /// True while the displays are hidden during a refresh or after a DisplaysInvisible
        /// message. The setter is private, so only MakeDisplaysVisible and that handler change it.
        /// </summary>
        public bool WaitingVisible
        {
            get { return _waitingVisible; }
            private set
            {
                _waitingVisible = value;
                SafeRaisePropertyChanged(nameof(WaitingVisible));
            }
        }

        /// <summary>
        /// Clone chosen in the selector. A refresh fills it with the first of ClonesOfCurrent when
        /// it is empty, or when the refresh is asked to reset clones.
        /// </summary>
        public DisplayProfileViewModel CurrentCloneSelected
        {
            get { return _currentCloneSelected; }
            set
            {
                _currentCloneSelected = value;
                SafeRaisePropertyChanged(nameof(CurrentCloneSelected));
            }
        }

        public List<DisplayProfileViewModel> ClonesOfCurrent
        {
            get { return _clonesOfCurrent; }
            set
            {
                _clonesOfCurrent = value;
                SafeRaisePropertyChanged(nameof(ClonesOfCurrent));
            }
        }

        /// <summary>
        /// Assigns without raising change notification; RefreshDisplaysAsync writes the field
        /// directly instead of using this setter.
        /// </summary>
        public DisplayProfileViewModel PrimaryDisplay
        {
            get { return _primaryDisplay; }
            set
            {
                if (value != _primaryDisplay)
                {
                    _primaryDisplay = value;
                }
            }
        }

        // identify displays button and command
        //
        public global::System.Windows.Input.ICommand IdentifyDisplays { get; }

        // detect displays button and command
        //
        public global::System.Windows.Input.ICommand DetectDisplays { get; }

        // open ms system icon
        //
        public global::System.Windows.Input.ICommand OpenMicrosoftSystemPanelCommand { get; }

        // restore to default color command
        //
        public global::System.Windows.Input.ICommand RestoreToDefaultColorsCommand { get; }

        // apply settings command
        //
        public global::System.Windows.Input.ICommand ApplySettings { get; }

        public bool ColorSettingsAvailable
        {
            get { return _colorSettingsAvailable; }
            set
            {
                _colorSettingsAvailable = value;
                SafeRaisePropertyChanged(nameof(ColorSettingsAvailable));
            }
        }

        /// <summary>
        /// Selected profile. A null value is logged and throws ArgumentNullException, so callers
        /// must supply a profile. Every assignment also records the monitor name in the static
        /// CurrentNumber.
        /// </summary>
        public DisplayProfileViewModel Current
        {
            get { return _currentProfile; }

            set
            {
                if (value == null)
                {
                    LoggingServices.Instance.WriteLine<DisplayProfileViewModel>("Current. Null value",
                        LogLevel.Error);
                    throw new ArgumentNullException(nameof(value));
                }

                // Recorded before the equality check, so reassigning the same profile still
                // updates CurrentNumber.
                CurrentNumber = value.Model.OSMonitorName;

                var original = _currentProfile;

                // When Set reports a change, the previous profile is deselected and its clone flag
                // cleared, the new one is selected, and the clone list is rebuilt for the new
                // monitor.
                if (Set(ref _currentProfile, value, false, nameof(Current)))
                {
                    // Update selected state
                    if (original != null)
                    {
                        original.SetSelected(false);
                        original.IsCloneSelected = false;
                    }

                    if (_currentProfile != null)
                    {
                        _currentProfile.SetSelected(true);
                    }

                    ClonesOfCurrent = GetAvailableCurrentClones();

                    // More than one active entry under the same monitor name means a clone group.
                    // Two active entries give Count 2, so the selector is shown and this profile
                    // is marked as the chosen clone.
                    if (ClonesOfCurrent.Count > 1)
                    {
                        AreClonesAvailable = true;
                        _currentProfile.IsCloneSelected = true;
                    }
                    else
                    {
                        AreClonesAvailable = false;
                    }

                    // Handle updates to related objects
                    SafeRaisePropertyChanged(nameof(Current));

                    // Raised by literal name, so renaming that bound property means changing this
                    // string too.
                    SafeRaisePropertyChanged("InformationHidden");
                }
                // If they're the same reference, the setter wasn't called.
                else
                {
                    // Set reports no change only when the value equals the stored profile. That
                    // profile is therefore non-null here, and it is only reselected and
                    // re-announced.
                    original.SetSelected(true);
                    SafeRaisePropertyChanged(nameof(Current));
                    SafeRaisePropertyChanged("InformationHidden");
                }
            }
        }

        public ObservableCollection<DisplayProfileColorViewModel> CurrentColor => _currentColorProfile;

        /// <summary>
        /// Same object as _profiles, exposed for binding.
        /// </summary>
        public ObservableCollection<DisplayProfileViewModel> Displays => _profiles;

        public global::System.Windows.Input.ICommand SelectDisplayCommand { get; private set; }

        public bool IsApplyEnabled
        {
            get { return _isApplyEnabled; }
            set
            {
                _isApplyEnabled = value;
                SafeRaisePropertyChanged(nameof(IsApplyEnabled));
            }
        }

        /// <summary>
        /// Shared by the detect-failure message and the unsupported-adapter message; whichever code
        /// sets the text last decides what is shown.
        /// </summary>
        public bool DetectFailureTextVisible
        {
            get { return _detectFailureTextIsVisible; }
            set
            {
                _detectFailureTextIsVisible = value;
                SafeRaisePropertyChanged(nameof(DetectFailureTextVisible));
            }
        }

        public string DetectFailureText
        {
            get { return _detectFailureText; }
            set
            {
                _detectFailureText = value;
                SafeRaisePropertyChanged(nameof(DetectFailureText));
            }
        }

        /// <summary>
        /// Shown when more Intel-attached displays are found than the adapter's maximum pipe count.
        /// </summary>
        public bool DetectMaxSupportedTextVisible
        {
            get { return _detectMaxSupportedTextIsVisible; }
            set
            {
                _detectMaxSupportedTextIsVisible = value;
                SafeRaisePropertyChanged(nameof(DetectMaxSupportedTextVisible));
            }
        }

        public string DetectMaxSupportedText
        {
            get { return _detectMaxSupportedText; }
            set
            {
                _detectMaxSupportedText = value;
                SafeRaisePropertyChanged(nameof(DetectMaxSupportedText));
            }
        }

        // is collage enabled
        //
        public bool IsCollageActive => _isCollageEnabled;


        /// <summary>
        /// Builds the mirror targets for clickedOn: the first profile of every other monitor group
        /// whose first entry is Active, keyed by its DisplayNumber text. With groups numbered 1, 2
        /// and 3, all active, clicking 1 gives the keys "2" and "3". A later entry with the same
        /// number text overwrites an earlier one. An exception is logged, and the dictionary built
        /// so far is returned.
        /// </summary>
        public Dictionary<string, DisplayProfileViewModel> GetDisplaysToMirrorFrom(DisplayProfileViewModel clickedOn)
        {
            if (clickedOn == null)
            {
                LoggingServices.Instance.WriteLine<DisplayProfileViewModel>(
                    "GetDisplaysToMirrorFrom. Null value",
                    LogLevel.Error);
                throw new ArgumentNullException(nameof(clickedOn));
            }

            var myDict = new Dictionary<string, DisplayProfileViewModel>();


            try
            {
                foreach (var keyValuePair in _displays)
                {
                    // Only the group's first entry is checked and used, so later entries of a
                    // clone group never appear as targets.
                    if (keyValuePair.Value[0].Active && clickedOn.Model.OSMonitorName != keyValuePair.Key)
                    {
                        if (keyValuePair.Value[0].Model.DisplayNumber.ToString(CultureInfo.InvariantCulture).Length > 0)
                        {
                            myDict[keyValuePair.Value[0].Model.DisplayNumber.ToString(CultureInfo.InvariantCulture)] =
                                keyValuePair.Value[0];
                        }
                        else
                        {
                            LoggingServices.Instance.WriteLine<DisplayViewModel>(
                                "Key is empty in  GetDisplaysToMirrorFrom",
                                LogLevel.Error);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<DisplayViewModel>(
                    "GetDisplaysToMirrorFrom. Exception:" + ex.Message + ex.InnerException,
                    LogLevel.Error);
            }

            return myDict;
        }

        /// <summary>
        /// Extend targets are the other Active profiles inside clickedOn's own group, keyed by
        /// DisplayNumber text; clickedOn is excluded by reference. A monitor with a single entry
        /// yields an empty dictionary. An exception is logged, and the partial dictionary is
        /// returned.
        /// </summary>
        public Dictionary<string, DisplayProfileViewModel> GetDisplaysToExtendTo(DisplayProfileViewModel clickedOn)
        {
            if (clickedOn == null)
            {
                LoggingServices.Instance.WriteLine<DisplayProfileViewModel>(
                    "GetDisplaysToExtendTo. Null value",
                    LogLevel.Error);
                throw new ArgumentNullException(nameof(clickedOn));
            }

            var myDict = new Dictionary<string, DisplayProfileViewModel>();


            try
            {
                foreach (var keyValuePair in _displays)
                {
                    if (clickedOn.Model.OSMonitorName == keyValuePair.Key)
                    {
                        foreach (var displayProfileViewModel in keyValuePair.Value)
                        {
                            if (displayProfileViewModel != clickedOn && displayProfileViewModel.Active)
                            {
                                if (displayProfileViewModel.Model.DisplayNumber
                                        .ToString(CultureInfo.InvariantCulture).Length > 0)
                                {
                                    myDict[
                                            displayProfileViewModel.Model.DisplayNumber.ToString(
                                                CultureInfo.InvariantCulture)] =
                                        displayProfileViewModel;
                                }
                                else
                                {
                                    LoggingServices.Instance.WriteLine<DisplayViewModel>(
                                        "Key is empty in  GetDisplaysToExtendTo",
                                        LogLevel.Error);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<DisplayViewModel>(
                    "GetDisplaysToExtendTo. Exception:" + ex.Message + ex.InnerException,
                    LogLevel.Error);
            }

            return myDict;
        }

        /// <summary>
        /// Walks the same way as GetDisplaysToExtendTo, but does not exclude clickedOn, so every
        /// active profile of its group is listed, clickedOn included when Active.
        /// </summary>
        public Dictionary<string, DisplayProfileViewModel> GetDisplaysToDisableTo(
            DisplayProfileViewModel clickedOn)
        {
            if (clickedOn == null)
            {
                LoggingServices.Instance.WriteLine<DisplayProfileViewModel>(
                    "GetDisplaysToDisableTo. Null value",
                    LogLevel.Error);
                throw new ArgumentNullException(nameof(clickedOn));
            }

            var myDict = new Dictionary<string, DisplayProfileViewModel>();


            try
            {
                foreach (var keyValuePair in _displays)
                {
                    if (clickedOn.Model.OSMonitorName == keyValuePair.Key)
                    {
                        foreach (var displayProfileViewModel in keyValuePair.Value)
                        {
                            if (displayProfileViewModel.Active)
                            {
                                if (displayProfileViewModel.Model.DisplayNumber
                                        .ToString(CultureInfo.InvariantCulture).Length > 0)
                                {
                                    myDict[
                                            displayProfileViewModel.Model.DisplayNumber.ToString(
                                                CultureInfo.InvariantCulture)] =
                                        displayProfileViewModel;
                                }
                                else
                                {
                                    LoggingServices.Instance.WriteLine<DisplayViewModel>(
                                        "Key is empty in  GetDisplaysToDisableTo",
                                        LogLevel.Error);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<DisplayViewModel>(
                    "GetDisplaysToDisableTo. Exception:" + ex.Message + ex.InnerException,
                    LogLevel.Error);
            }

            return myDict;
        }

        /// <summary>
        /// Like GetDisplaysToMirrorFrom, but it also drops internal displays from the candidates,
        /// and it returns an empty dictionary at once when clickedOn itself is internal.
        /// </summary>
        public Dictionary<string, DisplayProfileViewModel> GetDisplaysToCollageWith(
            DisplayProfileViewModel clickedOn)
        {
            if (clickedOn == null)
            {
                LoggingServices.Instance.WriteLine<DisplayProfileViewModel>(
                    "GetDisplaysToMirrorFrom. Null value",
                    LogLevel.Error);
                throw new ArgumentNullException(nameof(clickedOn));
            }

            var myDict = new Dictionary<string, DisplayProfileViewModel>();


            try
            {
                // check if the current display is internal. If so, the collage will not be
                // available
                //
                if (clickedOn.IsInternal)
                {
                    // return the empty dictionary
                    //
                    return myDict;
                }
                foreach (var keyValuePair in _displays)
                {
                    if (keyValuePair.Value[0].Active && clickedOn.Model.OSMonitorName != keyValuePair.Key)
                    {
                        if (keyValuePair.Value[0].Model.DisplayNumber.ToString(CultureInfo.InvariantCulture).Length > 0)
                        {
                            if (!keyValuePair.Value[0].IsInternal)
                            {
                                myDict[keyValuePair.Value[0].Model.DisplayNumber.ToString(CultureInfo.InvariantCulture)
                                    ] = keyValuePair.Value[0];
                            }
                        }
                        else
                        {
                            LoggingServices.Instance.WriteLine<DisplayViewModel>(
                                "Key is empty in  GetDisplaysToMirrorFrom",
                                LogLevel.Error);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<DisplayViewModel>(
                    "GetDisplaysToMirrorFrom. Exception:" + ex.Message + ex.InnerException,
                    LogLevel.Error);
            }

            return myDict;
        }

        // Show cant delete error dialog
        //
        public async Task ShowCantDeleteErrorDialog()
        {
            // Shows a translated title, description and OK button, and completes once the dialog
            // call completes.
            await Dialogs.ShowMessage(TranslationId.MessageBox_Remove_Resolution_Error_Title, TranslationId.MessageBox_Remove_Resolution_Error_Description, TranslationId.MessageBox_Button_OK);
            return;
        }

        /// <summary>
        /// Asks the service to refresh first, so the rebuild reads the list the service holds after
        /// its own refresh.
        /// </summary>
        public async Task ForceRefresh()
        {
            var displayService = this.GetService<IDisplayService>();
            await displayService.RefreshAsync();
            await RefreshDisplaysAsync();
        }

        /// <summary>
        /// Rebuilds all display state from the service. It creates a profile and a color profile
        /// per display, groups them by monitor name and picks the profiles for Displays. It then
        /// re-resolves Current and its color, lays out and recalculates the geometry, and sets the
        /// adapter and pipe-count messages. Passing true makes it re-pick CurrentCloneSelected from
        /// the first clone. Exceptions are logged and swallowed.
        /// </summary>
        public async Task RefreshDisplaysAsync(bool _refreshClones = false)
        {
            // Hides the items still in Displays and shows the waiting indicator until the rebuild
            // ends.
            MakeDisplaysVisible(false);

            try
            {
                // Cleared here and set again if any display reports CollageMode.
                _isCollageEnabled = false;

                _profiles.Clear();
                _displays.Clear();
                _displaysColor.Clear();
                _isResolutionChange = true;

                var displayService = this.GetService<IDisplayService>();

                var lst = new List<DisplayProfileViewModel>();
                var displayList = await displayService.GetDisplaysAsync();

                // A null list gets one more request. If that is also null, the method returns from
                // inside the try, before MakeDisplaysVisible(true), leaving the collections empty
                // and the waiting indicator on.
                if (displayList == null)
                {
                    displayList = await displayService.GetDisplaysAsync();

                    if (displayList == null)
                    {
                        return;
                    }
                }
                else
                {
                    // Numbers the displays 1, 2, 3 and so on in service order; these DisplayNumber
                    // values become the dictionary keys and labels used elsewhere.
                    var number = 0;
                    foreach (var info in displayList)
                    {
                        number++;
                        info.DisplayNumber = number;
                    }
                }

                foreach (var displayInfo in displayList)
                {
                    // Both profiles are initialized before grouping. The settings model is read as
                    // IDisplayGeneralSettings for the collage and primary flags.
                    var currentProfile = await CreateDisplayProfile(displayInfo);
                    var currentColorProfile = await CreateDisplayColorProfile(displayInfo);

                    var currentDisplay = currentProfile.Display.Model as IDisplayGeneralSettings;

                    if (currentDisplay.CollageMode)
                    {
                        _isCollageEnabled = true;
                    }

                    // The primary seeds CurrentNumber only when nothing was selected before,
                    // because the static CurrentNumber survives refreshes.
                    if (currentDisplay.Primary)
                    {
                        _primaryDisplay = currentProfile;
                        if (CurrentNumber == null)
                        {
                            CurrentNumber = currentProfile.Model.OSMonitorName;
                        }
                    }

                    if (!_displays.ContainsKey(displayInfo.OSMonitorName))
                    {
                        try
                        {
                            _displays.Add(displayInfo.OSMonitorName, new List<DisplayProfileViewModel>());
                        }
                        catch (Exception ex)
                        {
                            LoggingServices.Instance.WriteLine<DisplayViewModel>("RefreshDisplaysAsync Adding displays from backend no key. Exception:" + ex.Message + ex.InnerException,
                            LogLevel.Error);
                        }
                    }

                    if (!_displays.ContainsKey(displayInfo.OSMonitorName))
                    {
                        try
                        {
                            _displays.Add(displayInfo.OSMonitorName, new List<DisplayProfileViewModel>());
                        }
                        catch (Exception ex)
                        {
                            LoggingServices.Instance.WriteLine<DisplayViewModel>("RefreshDisplaysAsync Adding displays from backend key. Exception:" + ex.Message + ex.InnerException,
                               LogLevel.Error);
                        }
                    }

                    // Appends in service order, so index 0 of a group is the first display the
                    // service returned with that name.
                    _displays[displayInfo.OSMonitorName].Add(currentProfile);

                    try
                    {
                        // Only the first color profile per UniqueDisplayID is kept; later ones
                        // with the same ID are dropped.
                        if (!_displaysColor.ContainsKey(displayInfo.UniqueDisplayID))
                        {
                            _displaysColor.Add(displayInfo.UniqueDisplayID,
                                new List<DisplayProfileColorViewModel>
                                {
                                            currentColorProfile
                                });
                        }
                    }
                    catch (Exception ex)
                    {
                        LoggingServices.Instance.WriteLine<DisplayViewModel>("RefreshDisplaysAsync Adding display color settings from backend key. Exception:" + ex.Message + ex.InnerException,
                           LogLevel.Error);
                    }
                }

                if (_displays == null || _displays.Count == 0)
                {
                    return;
                }

                // Chooses what goes on the canvas: a single-entry group always, every non-clone
                // entry of a multi-entry group, and one entry per clone group.
                foreach (var array in _displays)
                {
                    // The label is the display's own number, formatted in the current culture.
                    if (array.Value.Count == 1)
                    {
                        // Support for Legacy
                        //
                        array.Value[0].DisplayNumber =
                            array.Value[0].Model.DisplayNumber.ToString(CultureInfo.CurrentCulture);

                        array.Value[0].InitFlyoutItems();

                        try
                        {
                            lst.Add(array.Value[0]);
                        }
                        catch (Exception ex)
                        {
                            LoggingServices.Instance.WriteLine<DisplayViewModel>("RefreshDisplaysAsync Extended Mode Addition. Exception:" + ex.Message + ex.InnerException,
                              LogLevel.Error);
                        }
                    }
                    else if (array.Value.Count > 1)
                    {
                        for (var i = 0; i < array.Value.Count; ++i)
                        {
                            // Support for Yangra
                            //
                            // daisy chain case
                            //
                            if (array.Value[i].Model.OpMode != "Clone")
                            {
                                var displayGeneral = array.Value[i].Display.Model as IDisplayGeneralSettings;

                                if (displayGeneral.Primary)
                                {
                                    _primaryDisplay = array.Value[i];
                                    if (CurrentNumber == null)
                                    {
                                        CurrentNumber = array.Key;
                                    }
                                }

                                try
                                {
                                    array.Value[i].InitFlyoutItems();
                                    array.Value[i].DisplayNumber = array.Value[i].Model.DisplayNumber.ToString(
                                        CultureInfo.CurrentCulture);
                                    lst.Add(array.Value[i]);
                                }
                                catch (Exception ex)
                                {
                                    LoggingServices.Instance.WriteLine<DisplayViewModel>("RefreshDisplaysAsync Daisy Chain Case. Exception:" + ex.Message + ex.InnerException,
                                   LogLevel.Error);
                                }
                            } // check clone case
                            //
                            else if (i == (array.Key == CurrentNumber ? _currentCloneIndex : 0))
                            {
                                var displayGeneral = array.Value[i].Display.Model as IDisplayGeneralSettings;

                                if (displayGeneral.Primary)
                                {
                                    _primaryDisplay = array.Value[i];
                                    if (CurrentNumber == null)
                                    {
                                        CurrentNumber = array.Key;
                                    }
                                }

                                try
                                {
                                    // The shown clone carries the joined numbers of its whole
                                    // group.
                                    array.Value[i].DisplayNumber = GetDisplayNumber(array.Value);

                                    // Only the current selected clone should
                                    // be added to the collection and the flyout icons are set to true.
                                    //
                                    array.Value[i].InitFlyoutItems();
                                    array.Value[i].IsCloneSelected = true;

                                    lst.Add(array.Value[i]);
                                }
                                catch (Exception ex)
                                {
                                    LoggingServices.Instance.WriteLine<DisplayViewModel>("RefreshDisplaysAsync Clone Addition Case. Exception:" + ex.Message + ex.InnerException,
                                   LogLevel.Error);
                                }
                            }
                        }
                    }
                }

                try
                {
                    if (lst != null && lst.Count > 0)
                    {
                        _profiles.AddRange(lst);
                    }
                }
                catch (Exception ex)
                {
                    LoggingServices.Instance.WriteLine<DisplayViewModel>("RefreshDisplaysAsync Adding displays to _profiles. Exception:" + ex.Message + ex.InnerException,
                       LogLevel.Error);
                }


                // Reads ClonesOfCurrent as it stands before UpdateCurrentProfile recomputes it
                // below.
                if (CurrentCloneSelected == null || (CurrentCloneSelected != null && _refreshClones))
                {
                    if (ClonesOfCurrent.Count > 0)
                    {
                        CurrentCloneSelected = ClonesOfCurrent[0];
                        CurrentCloneSelected.IsCloneSelected = true;
                    }
                }


                // Current and its color are re-resolved only when something is shown; both go
                // through the dispatcher helper.
                if (_profiles.Count > 0)
                {
                    await UpdateCurrentProfile();

                    await UpdateColorProfile();
                }

                // Reuses the last stored canvas size; while that size is zero, nothing is scaled.
                try
                {
                    // layout code
                    //
                    AutoLayoutDisplays(_maxWidth, _maxHeight);
                }
                catch (Exception ex)
                {
                    LoggingServices.Instance.WriteLine<DisplayViewModel>("RefreshDisplaysAsync. AutoLayoutDisplays Exception:" + ex.Message + ex.InnerException,
                     LogLevel.Error);
                }

                // Each shown profile is recalculated after scaling so its geometry matches the new
                // layout.
                if (Displays.Count > 0)
                {
                    foreach (var item in Displays)
                    {
                        VMMath.Recalculate(item);
                    }
                }

                // Color settings start as available. They are turned off, with a message, when the
                // current profile is not on an Intel adapter.
                ColorSettingsAvailable = true;
                DetectFailureTextVisible = false;

                if (!Current.IntelAdapter)
                {
                    ColorSettingsAvailable = false;
                    DetectFailureText = Translator.AsText(TranslationId.Monitor_Connected_To_Not_Supported_Device);
                    DetectFailureTextVisible = true;
                }

                DetectMaxSupportedTextVisible = false;
                // Counts the displays on an Intel adapter across the full service list, clones
                // included, against the adapter's pipe limit. For example, four such displays with
                // a limit of three shows the exceeded message.
                var systemInformation = ServiceLocator.GetService<ISystemInformationService>();
                if (systemInformation.IntelAdapterPresent())
                {
                    var maxSupportedPipes = await systemInformation.GetMaxSupportedPipes();
                    var foundPipes = 0;
                    if (displayList.Any())
                    {
                        foreach (var item in displayList)
                        {
                            if (item.IsIntelAdapter)
                                foundPipes++;
                        }
                    }

                    if (foundPipes > maxSupportedPipes)
                    {
                        DetectMaxSupportedText =
                            Translator.AsText(TranslationId.Monitor_MaxSupported_Exceeded);
                        DetectMaxSupportedTextVisible = true;
                    }
                }

                // Notifications are raised after all state is settled, so bindings read the final
                // values.
                if ((Displays != null) && (Displays.Count > 0))
                {
                    SafeRaisePropertyChanged(nameof(Displays));
                }

                if (Current != null)
                {
                    SafeRaisePropertyChanged(nameof(Current));
                }

                if (CurrentColor != null)
                {
                    SafeRaisePropertyChanged(nameof(CurrentColor));
                }

                // The clone choice lasts for one refresh only. The next refresh shows index 0
                // unless SelectCloneAsync sets the index again.
                _currentCloneIndex = 0;
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<DisplayViewModel>("RefreshDisplaysAsync. Exception:" + ex.Message + ex.InnerException,
                  LogLevel.Error);
            }

            // Runs after the catch, so a caught exception still shows the displays and hides the
            // waiting indicator.
            MakeDisplaysVisible(true);
        }

        /// <summary>
        /// Asks every cached color profile, not only the current one, to refresh its items; no
        /// service call is made.
        /// </summary>
        public void RefreshColorItems()
        {
            foreach (var displayprofilesColor in _displaysColor)
            {
                foreach (var colorprofile in displayprofilesColor.Value)
                {
                    colorprofile.RefreshItems();
                }
            }
        }

        /// <summary>
        /// Rebuilds only the color cache from a new service list, then re-points CurrentColor; the
        /// layout profiles and Displays are untouched. Exceptions are logged and swallowed, leaving
        /// the cache as far as it got.
        /// </summary>
        public async Task RefreshColorSettings()
        {
            try
            {
                _displaysColor.Clear();

                var displayService = this.GetService<IDisplayService>();

                var displayList = await displayService.GetDisplaysAsync();
                foreach (var displayInfo in displayList)
                {
                    var currentColorProfile = await CreateDisplayColorProfile(displayInfo);

                    try
                    {
                        if (!_displaysColor.ContainsKey(displayInfo.UniqueDisplayID))
                        {
                            _displaysColor.Add(displayInfo.UniqueDisplayID,
                                new List<DisplayProfileColorViewModel>
                                {
                                            currentColorProfile
                                });
                        }
                    }
                    catch (Exception ex)
                    {
                        LoggingServices.Instance.WriteLine<DisplayViewModel>("RefreshDisplaysAsync Adding displays from backend key. Exception:" + ex.Message + ex.InnerException,
                           LogLevel.Error);
                    }
                } // inner foreach

                await UpdateColorProfile();

                if (CurrentColor != null)
                {
                    SafeRaisePropertyChanged(nameof(CurrentColor));
                }
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<DisplayViewModel>("RefreshColorSettings. Exception:" + ex.Message + ex.InnerException,
                  LogLevel.Error);
            }
        }

        /// <summary>
        /// Joins the DisplayNumber of every Clone-mode entry with the separator character ǀ and
        /// skips the others. Clone entries numbered 2 and 3 give "2ǀ3", and a list with no clones
        /// gives an empty string. A null list is logged and throws ArgumentNullException.
        /// </summary>
        public string GetDisplayNumber(List<DisplayProfileViewModel> profiles)
        {
            if (profiles == null)
            {
                LoggingServices.Instance.WriteLine<DisplayProfileViewModel>(
                    "GetDisplayNumber. Null value",
                    LogLevel.Error);
                throw new ArgumentNullException(nameof(profiles));
            }

            var number = string.Empty;
            foreach (var displayVM in profiles)
            {
                if (displayVM.Model.OpMode == "Clone")
                {
                    if (number.Length == 0)
                    {
                        number = displayVM.Model.DisplayNumber.ToString(CultureInfo.InvariantCulture);
                    }
                    else
                    {
                        number = number + "ǀ" + displayVM.Model.DisplayNumber.ToString(); // this is the action which changes the string
                    }
                }
            }

            return number;
        }

        /// <summary>
        /// Re-resolves Current against the rebuilt _displays through the dispatcher helper. With
        /// nothing selected, it takes the primary. Otherwise it looks up the selected monitor's
        /// group and takes the entry at _currentCloneIndex, falling back to the primary when that
        /// monitor is no longer present. It then recomputes the clone list and the selector flag.
        /// </summary>
        public async Task UpdateCurrentProfile()
        {
            ServiceLocator.GetService<IDispatcherHelper>().InvokeOnUi(() =>
            {
                if (_displays == null || _displays.Count == 0)
                {
                    return;
                }

                if (Current == null)
                {
                    Current = _primaryDisplay;
                }
                else
                {
                    // The old Current instance belongs to the previous rebuild; its monitor name
                    // is used to fetch the new instance for the same monitor.
                    CurrentNumber = Current.Model.OSMonitorName;
                    if (_displays != null && _displays.Count > 0)
                    {
                        _displays.TryGetValue(CurrentNumber, out var result);
                        if (result != null)
                        {
                            // _currentCloneIndex must lie within the group; for example, index 1
                            // in a two-entry group selects the second entry.
                            Current = _displays[CurrentNumber][_currentCloneIndex];
                        }
                        else
                        {
                            Current = _primaryDisplay;
                        }
                    }
                }

                if (_displays.ContainsKey(Current.Model.OSMonitorName))
                {
                    ClonesOfCurrent = GetAvailableCurrentClones();

                    if (ClonesOfCurrent.Count > 1)
                    {
                        AreClonesAvailable = true;
                    }
                    else
                    {
                        AreClonesAvailable = false;
                    }
                }
                else
                {
                    AreClonesAvailable = false;
                }
            });

            // The completed task only makes the method awaitable; the real work is the lambda
            // passed to the dispatcher helper.
            await Task.CompletedTask;
        }

        /// <summary>
        /// Asks the user for confirmation. On Remove, it deletes the custom resolution through the
        /// service, re-resolves Current, refreshes the rotations and reselects the first entry of
        /// the current monitor. Cancel does nothing, and exceptions are logged.
        /// </summary>
        public async Task RemoveCustomSettingAsync(string osName, int width, int height)
        {
            try
            {
                var result =
                    await Dialogs.ShowMessageAsync(TranslationId.MessageBox_ADD_CUSTOM_SETTINGS_TITLE, TranslationId.MessageBox_ADD_CUSTOM_SETTINGS, TranslationId.MessageBox_Button_Remove, TranslationId.MessageBox_Button_Cancel);

                var displayService = this.GetService<IDisplayService>();
                if (result)
                {
                    await displayService.RemoveCustomSetting(osName, width, height);
                    await UpdateCurrentProfile();
                    UpdateRenderTransforms();
                    DisplayChangeByNumber();
                }
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<DisplayViewModel>("RemoveCustomSettingAsync. Exception:" + ex.Message + ex.InnerException,
                 LogLevel.Error);
            }
        }

        /// <summary>
        /// Selects the first entry of the group named by the static CurrentNumber. CurrentNumber
        /// must be non-null, because Dictionary.ContainsKey throws ArgumentNullException on a null
        /// key.
        /// </summary>
        public void DisplayChangeByNumber()
        {
            if (_displays.ContainsKey(CurrentNumber))
            {
                Current = _displays[CurrentNumber][0];
            }
        }

        /// <summary>
        /// Through the dispatcher helper, maps each shown profile's rotation setting to 0, 90, 180
        /// or 270 degrees on its layout, leaving the layout unchanged for any other value. Every
        /// item is then recalculated, including items with no Display.
        /// </summary>
        public void UpdateRenderTransforms()
        {
            try
            {
                ServiceLocator.GetService<IDispatcherHelper>().InvokeOnUi(() =>
                {
                    foreach (var item in Displays)
                    {
                        if (item.Display != null)
                        {
                            var rotation = item.Display.Model as IDisplayGeneralSettings;
                            switch (rotation.Rotation)
                            {
                                case DCRotation.Rotate0:
                                    item.Layout.Rotation = 0;
                                    break;
                                case DCRotation.Rotate90:
                                    item.Layout.Rotation = 90;
                                    break;
                                case DCRotation.Rotate180:
                                    item.Layout.Rotation = 180;
                                    break;
                                case DCRotation.Rotate270:
                                    item.Layout.Rotation = 270;
                                    break;
                                default:
                                    break;
                            }
                        }

                        VMMath.Recalculate(item);
                    }
                });
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<DisplayViewModel>("UpdateRenderTransforms. Exception:" + ex.Message + ex.InnerException,
                 LogLevel.Error);
            }
        }

        /// <summary>
        /// Stores the canvas size even when it is zero. It scales positions only when both sides
        /// are positive and there are profiles, and later refreshes reuse the stored size.
        /// </summary>
        public void AutoLayoutDisplays(float maxWidth, float maxHeight)
        {
            try
            {
                _maxHeight = maxHeight;
                _maxWidth = maxWidth;

                if (maxHeight > 0 && maxWidth > 0)
                {
                    if (_profiles.Count > 0)
                    {
                        VMMath.ScalePositionsToCanvas();
                    }
                }
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<DisplayViewModel>("AutoLayoutDisplays. Exception:" + ex.Message + ex.InnerException,
                 LogLevel.Error);
            }
        }

        /// <summary>
        /// Exposes the geometry helper's per-item recalculation to callers outside this class.
        /// </summary>
        public void Recalculate(DisplayProfileViewModel model)
        {
            VMMath.Recalculate(model);
        }

        // Telemtry
        //
        public async Task RecordTelemetryTabSwitch(DisplayTabIndex tabIndex)
        {
            // Writes one event per known tab; any other tab index writes nothing.
            switch (tabIndex)
            {
                case DisplayTabIndex.General:
                    await this.GetService<ITelemetryService>().WriteEvent(TelemetryTypeID.Display_General_Tab_Clicked, "Display_General_Tab_Clicked");
                    break;

                case DisplayTabIndex.Color:
                    await this.GetService<ITelemetryService>().WriteEvent(TelemetryTypeID.Display_Color_Tab_Clicked, "Display_Color_Tab_Clicked");
                    break;

                case DisplayTabIndex.Information:
                    await this.GetService<ITelemetryService>().WriteEvent(TelemetryTypeID.Display_Information_Tab_Clicked, "Display_Information_Tab_Clicked");
                    break;
            }

            await Task.CompletedTask;
        }

        /// <summary>
        /// When the service is already initialized, the view refreshes directly. Otherwise
        /// ForceRefresh is started and handed to the task tracker with the initializing status, so
        /// progress is shown while the service refreshes.
        /// </summary>
        protected override async Task OnInitializeViewModelAsync()
        {
            var displayService = this.GetService<IDisplayService>();
            if (displayService != null)
            {
                if (displayService.Initialized())
                {
                    await RefreshDisplaysAsync();
                    return;
                }
            }

            var tasks = this.GetService<ITasksViewModel>();

            await tasks.BeginTask(ForceRefresh(), TranslationId.TaskStatus_Initializing, TaskType.Activating);
        }

        /// <summary>
        /// Async void because the messenger takes a void handler. The catch keeps a failed refresh
        /// from being rethrown on the synchronization context.
        /// </summary>
        private async void OnNotifyDisplaySettingChangedMessage(DisplayChangedMessage msg)
        {
            try
            {
                await RefreshDisplaysAsync();
            }
            catch (Exception ex)
            {

                LoggingServices.Instance.WriteLine<DisplayViewModel>("OnNotifyDisplaySettingChangedMessage. Exception:" + ex.Message + ex.InnerException,
                  LogLevel.Error);
            }
        }


        // Detect Timer Method
        //
        private void DetectTextTimer_Tick(object sender, object e)
        {
            // Runs five seconds after a failed detect: it hides the message, stops the timer so it
            // does not tick again, and turns the button back on.
            try
            {
                DetectFailureTextVisible = false;
                _detectTextTimer.Stop();
                IsDetectEnabled = true;
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<DisplayViewModel>("DetectTextTimer_Tick. Exception:" + ex.Message + ex.InnerException,
                 LogLevel.Error);
            }
        }

        /// <summary>
        /// Marks only the clicked clone as selected and stores its index, then rebuilds so the
        /// canvas shows that clone. Exceptions are logged.
        /// </summary>
        private async Task SelectCloneAsync(DisplayProfileViewModel clickedOn)
        {
            try
            {
                // The stored index is the clicked clone's position in its full group, and the
                // refresh below then shows the clone at that index.
                foreach (var item in ClonesOfCurrent)
                {
                    if (item == clickedOn)
                    {
                        item.IsCloneSelected = true;
                        CurrentCloneSelected = item;
                        _currentCloneIndex = _displays[item.Model.OSMonitorName].IndexOf(item);
                    }
                    else
                    {
                        item.IsCloneSelected = false;
                    }
                }

                await RefreshDisplaysAsync();
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<DisplayViewModel>("SelectCloneAsync. Exception:" + ex.Message + ex.InnerException,
                LogLevel.Error);
            }

            await Task.CompletedTask;
        }

        // Legacy Support
        //
        private List<DisplayProfileViewModel> GetAvailableCurrentClones()
        {
            // Returns the Active entries of Current's group in group order, or an empty list if
            // that monitor is not in _displays; Current must be non-null. The callers treat a
            // count above one as clones being available.
            var clones = new List<DisplayProfileViewModel>();
            if (_displays.ContainsKey(Current.Model.OSMonitorName))
            {
                var inputs = _displays[Current.Model.OSMonitorName];
                foreach (var item in inputs)
                {
                    if (item.Active)
                    {
                        clones.Add(item);
                    }
                }
            }

            return clones;
        }

        private void OnNotifyUpdateTransform(UpdateTransforms msg)
        {
            UpdateRenderTransforms();
        }

        private void OnNotifyAutoLayoutDisplays(AutoLayoutDisplays msg)
        {
            // A null message or a zero side falls back to the stored canvas size.
            if (msg != null && msg.Width != 0 && msg.Height != 0)
            {
                AutoLayoutDisplays(msg.Width, msg.Height);
            }
            else
            {
                AutoLayoutDisplays(_maxWidth, _maxHeight);
            }
        }

        /// <summary>
        /// Hides the current items and shows the waiting indicator; the end of RefreshDisplaysAsync
        /// makes them visible again.
        /// </summary>
        private void OnNotifyMakeDisplaysInvisible(DisplaysInvisible msg)
        {
            if (Displays.Count > 0)
            {
                foreach (var item in Displays)
                {
                    item.IsVisible = false;
                }
            }

            WaitingVisible = true;
        }

        /// <summary>
        /// Applies the visibility to every item in Displays and keeps WaitingVisible as its
        /// opposite.
        /// </summary>
        private void MakeDisplaysVisible(bool visible)
        {
            if (Displays.Count > 0)
            {
                foreach (var item in Displays)
                {
                    item.IsVisible = visible;
                }
            }

            WaitingVisible = !visible;
        }

        private async void OnNotifyRefreshDisplay(RefreshDisplays msg)
        {
            // The message's CloneRefresh flag decides whether the refresh re-picks the selected
            // clone.
            await RefreshDisplaysAsync(msg.CloneRefresh);
        }

        private async void OnNotifyDisplayColorChanged(DisplayColorChangedMessage msg)
        {
            RefreshColorItems();
        }

        // Helpers.
        //
        private async Task<DisplayProfileViewModel> CreateDisplayProfile(DisplayInformation displayInfo)
        {
            // Picks the Yangra profile type for core families from Yangra upward and the legacy
            // type below it, then initializes the profile. On failure, the error is logged and the
            // result is null, or the constructed but partly initialized profile if initialization
            // threw.
            DisplayProfileViewModel profile = null;

            try
            {
                var initializationService = ServiceLocator.GetService<IAllInitializationService>();

                var coreFamily = initializationService.GetCoreFamily();
                if (coreFamily >= CoreFamily.Yangra)
                {
                    profile = new YangraDisplayProfileViewModel(this, displayInfo);
                }
                else
                {
                    profile = new LegacyDisplayProfileViewModel(this, displayInfo);
                }

                await profile.InitializeViewModelAsync();
            }
            catch (Exception ex)
            {

                LoggingServices.Instance.WriteLine<DisplayViewModel>("CreateDisplayProfile. Exception:" + ex.Message + ex.InnerException,
                  LogLevel.Error);
            }

            return profile;
        }

        private async Task<DisplayProfileColorViewModel> CreateDisplayColorProfile(DisplayInformation displayInfo)
        {
            // On failure, the error is logged and the result is null, or the constructed profile
            // if only its initialization threw.
            DisplayProfileColorViewModel profile = null;

            try
            {
                profile = new DisplayProfileColorViewModel(this, displayInfo);

                await profile.InitializeViewModelAsync();
            }
            catch (Exception ex)
            {

                LoggingServices.Instance.WriteLine<DisplayViewModel>("CreateDisplayColorProfile. Exception:" + ex.Message + ex.InnerException,
                  LogLevel.Error);
            }

            return profile;
        }

        private async Task UpdateColorProfile()
        {
            // Through the dispatcher helper, puts the first color profile found under Current's
            // OSName into CurrentColor, which holds at most one item. The first call adds it, and
            // later calls replace index 0. When nothing matches, the old entry stays.
            ServiceLocator.GetService<IDispatcherHelper>().InvokeOnUi(() =>
            {
                _displaysColor.TryGetValue(Current.OSName, out var result);
                if (result != null)
                {
                    if (_currentColorProfile == null || _currentColorProfile.Count == 0)
                    {
                        _currentColorProfile.Add(result.FirstOrDefault());
                    }
                    else
                    {
                        _currentColorProfile[0] = result.FirstOrDefault();
                    }
                }
            });
            await Task.CompletedTask;
        }

        /// <summary>
        /// Handles a click on a display. It deselects the old one, resets the adapter message and
        /// assigns Current, showing the unsupported-adapter message when the new profile is not on
        /// an Intel adapter. It then swaps CurrentColor's single item for the clicked display's
        /// color profile. A null argument makes the Current setter throw.
        /// </summary>
        private void ChangeDisplay(DisplayProfileViewModel displayViewModel)
        {
            if (Current != null)
            {
                Current.SetSelected(false);
            }

            ColorSettingsAvailable = true;
            DetectFailureTextVisible = false;

            Current = displayViewModel;

            if (!Current.IntelAdapter)
            {
                ColorSettingsAvailable = false;
                DetectFailureText = Translator.AsText(TranslationId.Monitor_Connected_To_Not_Supported_Device);
                DetectFailureTextVisible = true;
            }

            if (CurrentColor != null)
            {
                _displaysColor.TryGetValue(displayViewModel.OSName, out var result);
                if (result != null)
                {
                    CurrentColor[0] = result[0];
                }
            }
        }

        /// <summary>
        /// Sends one item per shown profile, with its OS name and label, so a clone group is
        /// identified once under its joined number, such as "2ǀ3".
        /// </summary>
        private async Task IdentifyDisplaysAsync()
        {
            var displayNumberList = new List<IdentifyDisplaysItem>();
            foreach (var item in Displays)
            {
                var newItem = new IdentifyDisplaysItem();
                newItem.TargetID = item.OSName;
                newItem.MonitorNum = item.DisplayNumber;
                displayNumberList.Add(newItem);
            }

            var displayService = this.GetService<IDisplayService>();
            await displayService.IdentifyDisplays(displayNumberList);
        }

        /// <summary>
        /// Handles only the failure case. It shows the message, turns the button off, and starts a
        /// five-second timer, created through the dispatcher helper, that undoes both. Each failure
        /// creates a new timer.
        /// </summary>
        private async Task DetectDisplaysAsync()
        {
            // send the detect action to backend
            //
            var displayService = this.GetService<IDisplayService>();

            var result = await displayService.DetectDisplays();

            if (!result)
            {
                DetectFailureText = Translator.AsText(TranslationId.Display_Detect_Failure);
                DetectFailureTextVisible = true;

                IsDetectEnabled = false;

                ServiceLocator.GetService<IDispatcherHelper>().InvokeOnUi(() =>
                {
                    _detectTextTimer = new DispatcherTimer();
                    _detectTextTimer.Tick += DetectTextTimer_Tick;
                    _detectTextTimer.Interval = new TimeSpan(0, 0, 5);
                    _detectTextTimer.Start();
                });
            }
        }

        /// <summary>
        /// Turns canvas positions into pixel offsets from the primary display and sends them in one
        /// call. Each display's distance from the primary's canvas position is scaled by its own
        /// resolution-to-layout ratio and rounded. Example: primary at canvas (100, 40), another
        /// display at (250, 40) with layout width 192 and resolution width 1920 gives ratio 10,
        /// distance 150 and offset X 1500. Apply is turned off only after the service call returns.
        /// </summary>
        private async Task ApplySettingsAsync()
        {
            try
            {
                // The origin stays at (0, 0) when no shown display reports Primary.
                double x = 0.0;
                double y = 0.0;
                DisplayLayoutViewModel primaryModel = null;

                // we need to find out the primary x and y to base our positions off
                //
                foreach (var item in Displays)
                {
                    var display = item.Display.Model as IDisplayGeneralSettings;

                    if (display.Primary)
                    {
                        x = item.Layout.PositionX;
                        y = item.Layout.PositionY;
                        primaryModel = item.Layout;
                        break;
                    }
                }

                var displayLocationList = new List<DisplaySetNewPosition>();
                // go through each one and send a solution
                //
                foreach (var item in Displays)
                {
                    var addObj = new DisplaySetNewPosition();
                    var display = item.Display.Model as IDisplayGeneralSettings;

                    // for some reason, this is getting set to 0 when monitors change
                    // causing the next step to be divide by zero
                    //
                    if (item.Layout.Width == 0 || item.Layout.Height == 0)
                    {
                        item.Layout.Width = 1920;
                        item.Layout.Height = 1080;
                    }

                    var resolutionRatioX = display.Resolution.Width / item.Layout.Width;
                    var resolutionRatioY = display.Resolution.Height / item.Layout.Height;

                    var distanceX = item.Layout.PositionX - x;
                    var distanceY = item.Layout.PositionY - y;

                    var x2 = distanceX * resolutionRatioX;
                    var y2 = distanceY * resolutionRatioY;

                    // Math.Round uses banker's rounding by default, so 2.5 becomes 2 and 3.5
                    // becomes 4.
                    addObj.XPos = (int)Math.Round(x2);
                    addObj.YPos = (int)Math.Round(y2);
                    addObj.DisplayName = item.OSName;
                    displayLocationList.Add(addObj);
                }

                var displayService = this.GetService<IDisplayService>();
                await displayService.ApplySettings(displayLocationList);
                IsApplyEnabled = false;
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<DisplayViewModel>("ApplySettingsAsync. Exception:" + ex.Message + ex.InnerException,
                 LogLevel.Error);
            }
        }

        private async Task OpenMicrosoftSystemPanelAsync()
        {
            // Logs telemetry under the general-tab event ID, then opens the system display
            // settings page through the launcher.
            await this.GetService<ITelemetryService>().WriteEvent(TelemetryTypeID.Display_General_Tab_Clicked, "Display_General_OpenMicrosoftSetting");
            await this.GetService<ILauncherHelper>().LaunchAsync("ms-settings:display");
        }

        private async Task RestoreToDefaultsColorAsync()
        {
            // Telemetry is fired without awaiting. After the user confirms, the restore runs under
            // the task tracker with the saving status and a zero TimeSpan; Cancel does nothing.
            var telemetryService = this.GetService<ITelemetryService>();
            telemetryService.WriteEvent(TelemetryTypeID.Display_Canvas_Gear_RestoreColorSettings, "Display_Canvas_Gear_RestoreColorSettings").Forget();

            var taskVM = this.GetService<ITasksViewModel>();

            var result =
                await Dialogs.ShowMessageAsync(TranslationId.MessageBox_Display_Color_Reset_Confirm_Details, TranslationId.MessageBox_Display_Color_Profile_Reset_Title, TranslationId.MessageBox_Button_Reset, TranslationId.MessageBox_Button_Cancel);

            if (result)
            {
                // Calling the method starts the restore at once, so BeginTask receives a task that
                // is already running.
                var actionTask = RestoreToDefaultsTaskAsync();

                await taskVM.BeginTask(actionTask, TranslatedText.FromId(TranslationId.TaskStatus_Saving), TaskType.Saving,
                    TimeSpan.FromSeconds(0));
            }

            await Task.CompletedTask;
        }

        private async Task RestoreToDefaultsTaskAsync()
        {
            // Restores the current display's colors by its OSName, then rebuilds the color cache.
            // Nothing happens when there is no Current, and exceptions are logged.
            try
            {
                var displayService = this.GetService<IDisplayService>();
                if (Current != null)
                {
                    await displayService.RestoreToDefaultColorSettingAsync(Current.OSName);
                    await RefreshColorSettings();
                }
            }
            catch (Exception ex)
            {

                LoggingServices.Instance.WriteLine<DisplayViewModel>("RestoreToDefaultsTaskAsync. Exception:" + ex.Message + ex.InnerException,
                  LogLevel.Error);
            }
        }

        // Command Wrappers
        //
        private void OnSelectDisplay(DisplayProfileViewModel x)
        {
            ChangeDisplay(x);
        }

        private async Task OnSelectCloneAsync(object x)
        {
            // The command parameter is cast directly, so any object other than a
            // DisplayProfileViewModel or null throws InvalidCastException.
            await SelectCloneAsync((DisplayProfileViewModel)x);
        }
    }
}

/*
 * View model for the capture tab of the home screen. It holds the list of capture profiles read
 * from ICaptureService and lets the user create, duplicate, delete, select and reset them, and
 * start or stop recording. Each profile operation calls the service, usually wrapped in an
 * ITasksViewModel task so a status shows while it runs. After a change the list is rebuilt by
 * CaptureRefreshAvailableProfiles, which then activates the service's active profile through
 * SelectProfileAsync. The recording flag is set from the service at startup, on start and stop,
 * and on messenger notifications; while it is true, a background loop pulses BorderOpacity.
 */
using GalaSoft.MvvmLight.Messaging;
using MIVOVEX.Core.Model;
using MIVOVEX.Core.Service.Home;
using MIVOVEX.Core.Service.Localization;
using MIVOVEX.Core.Util;
using MIVOVEX.Core.ViewModel.Common;
using MIVOVEX.Core.ViewModel.Main;
using ML.CommonLibrary.Logging;
using ML.CommonLibrary.Model.Game;
using Nito.Mvvm;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;

namespace MIVOVEX.Core.ViewModel.Home
{
    /// <summary>
    /// Profile and recording state lives in the fields below. The inherited GetService, Dialogs and
    /// SafeRaisePropertyChanged members supply services, message boxes and change notifications.
    /// </summary>
    public class CaptureViewModel : HomeItemViewModel
    {
        private readonly CustomObservableCollection<CaptureProfileViewModel> _profiles;
        /// <summary>
        /// Highest profile key seen in any refresh. It is passed to the service when a profile is
        /// created, and the shown code only ever raises it.
        /// </summary>
        private int _currentMaxProfileIdentifier;
        private CaptureProfileViewModel _selectedProfile;
        private bool _isRecording;
        private bool _isStreamingEnabled;

        /// <summary>
        /// Pulse value written by ModulateBorderOpacity. It reaches the view only through
        /// BorderOpacity, which hides it while not recording.
        /// </summary>
        private double _borderOpacity;

        /// <summary>
        /// True while a ModulateBorderOpacity loop is running. OnNotifyRecordingChanged checks it
        /// so that a recording message does not start a second loop.
        /// </summary>
        private bool _borderOn;
        public CaptureViewModel()
        {
            _isRecording = false;
            _profiles = new CustomObservableCollection<CaptureProfileViewModel>();
            // Each command casts its parameter to a profile view model. Create passes null so a
            // blank profile is made, and Duplicate passes the clicked profile as the template.
            CreateProfileCommand = new AsyncCommand(async (x) => { await CreateProfileAsync(null); });
            DuplicateProfileCommand = new AsyncCommand(async (x) => { await CreateProfileAsync((CaptureProfileViewModel)x); });
            DeleteProfileCommand = new AsyncCommand(async (x) => { await DeleteProfileAsync((CaptureProfileViewModel)x); });
            SelectProfileCommand = new AsyncCommand(async (x) => { await SelectProfileAsync((CaptureProfileViewModel)x, true); });
            RestoreToDefaults = new AsyncCommand(RestoreToDefaultSettingsAsync);
            ToggleRecording = new AsyncCommand(ToggleRecordingAsync);
            // The view model registers itself as the recipient of these three messages. Refresh,
            // display-change and recording-change notifications from elsewhere arrive through the
            // handlers in the Message Processing region.
            GetService<IMessenger>().Register<CaptureRefreshMessage>(this, OnNotifyRefreshCapture);
            GetService<IMessenger>().Register<DisplayChangedCaptureRefreshMessage>(this, OnNotifyDisplayChangedRefreshCapture);
            GetService<IMessenger>().Register<CaptureRecordingChangedMessage>(this, OnNotifyRecordingChanged);
        }

        public ObservableCollection<CaptureProfileViewModel> Profiles => _profiles;

        public CaptureProfileViewModel SelectedProfile
        {
            get => _selectedProfile;
            // The setter starts SelectProfileAsync with activation shown and does not await it.
            // The getter keeps returning the old profile until the service accepts the new one,
            // and SelectProfileAsync raises the change notification when it finishes.
            private set => SelectProfileAsync(value).Forget();
        }
       
  
        public ICommand RestoreToDefaults { get; }
        public ICommand ToggleRecording { get; }

        public ICommand CreateProfileCommand { get; }

        public ICommand DuplicateProfileCommand { get; }

        public ICommand DeleteProfileCommand { get; }

        public ICommand SelectProfileCommand { get; }

        public string Capture_Profile_Title => TranslatedText.FromId(TranslationId.Home_Tab_Title_Capture_Profile).Text;

        public string Capture_Profile_Restore_To_Original_Settings => TranslatedText.FromId(TranslationId.Video_Profile_Restore_To_Original_Settings).Text;

        public string Capture_Profile_Create_Button => TranslatedText.FromId(TranslationId.Video_Profile_Create_Button).Text;

        public override TranslatedText Title => TranslatedText.FromId(TranslationId.Home_Tab_Title_Capture);

        /// <summary>
        /// The label depends on both flags: for example, recording with streaming enabled gives the
        /// stop-streaming text, and not recording with streaming disabled gives the start-recording
        /// text. The final return repeats that last text.
        /// </summary>
        public string Capture_Profile_Record_Button
        {
            get
            {
                if (_isRecording == true && _isStreamingEnabled == true)
                {
                    return TranslatedText.FromId(TranslationId.Capture_StopStreaming_Button).Text;
                }
                else if (_isRecording == true && _isStreamingEnabled == false)
                {
                    return TranslatedText.FromId(TranslationId.SettingInfo_HotKey_Capture_StopRecording).Text;
                }
                else if (_isRecording == false && _isStreamingEnabled == true)
                {
                    return TranslatedText.FromId(TranslationId.Capture_StartStreaming_Button).Text;
                }
                else if (_isRecording == false && _isStreamingEnabled == false)
                {
                    return TranslatedText.FromId(TranslationId.SettingInfo_HotKey_Capture_StartRecording).Text;
                }
                return TranslatedText.FromId(TranslationId.SettingInfo_HotKey_Capture_StartRecording).Text;
            }
        }

        public bool IsRecording
        {
            get { return _isRecording; }
            set
            {

                if (_isRecording != value)
                {
                    _isRecording = value;

                    SafeRaisePropertyChanged("IsRecording");
                    // The record button label is derived from this flag, so its binding is
                    // refreshed as well. BorderOpacity is not raised here; the animation loop
                    // raises it itself.
                    SafeRaisePropertyChanged("Capture_Profile_Record_Button");
                }
            }
        }

        public bool IsStreamingEnabled
        {
            get { return _isStreamingEnabled; }
            set
            {

                if (_isStreamingEnabled != value)
                {
                    _isStreamingEnabled = value;

                    SafeRaisePropertyChanged("IsStreamingEnabled");
                    // Streaming changes the record button label, so its binding is refreshed as
                    // well.
                    SafeRaisePropertyChanged("Capture_Profile_Record_Button");
                }
            }
        }

        /// <summary>
        /// Reads as 0 whenever not recording, so the border is hidden even if a loop left a nonzero
        /// value behind.
        /// </summary>
        public double BorderOpacity
        {
            get
            {
                if (IsRecording == true)
                {
                    return _borderOpacity;
                }

                return 0.0;
            }
        }
        /// <summary>
        /// The bound ToggleRecording command runs this. The current flag decides the direction, and
        /// each branch checks the flag again before calling the service.
        /// </summary>
        public async Task ToggleRecordingAsync()
        {
            if (_isRecording == false)
            {
                await StartRecordingAsync();
            }
            else
            {
                await StopRecordingAsync();
            }
        }

        public async Task StartRecordingAsync()
        {
            try
            {
                if (IsRecording == false)
                {
                    ICaptureService captureService = GetService<ICaptureService>();
                    // The flag is set only when the service reports success. A false result leaves
                    // the view in the not-recording state and starts no animation.
                    bool captureStartResult = await captureService.StartRecording();
                    if (captureStartResult == true)
                    {
                        IsRecording = true;


                        // The pulse loop runs on a pool thread and is not awaited, so the command
                        // finishes at once. The loop ends by itself when IsRecording turns false.
                        Task t = Task.Run(() => { return ModulateBorderOpacity(); });


                    }
                }
            }
            catch (Exception e)
            {
                LoggingServices.Instance.WriteLine<CaptureViewModel>("StartRecordingAsync. Exception:" + e.Message + e.InnerException?.ToString(), LogLevel.Error, null);
            }

            await Task.CompletedTask;
        }

        public async Task StopRecordingAsync()
        {
            try
            {
                if (IsRecording == true)
                {
                    ITasksViewModel taskVM = GetService<ITasksViewModel>();
                    // The stop call is handed to BeginTask so a saving status shows while the
                    // recording is written out.
                    Task stopOperation = GetService<ICaptureService>().StopRecording();
                    await taskVM.BeginTask(stopOperation, TranslatedText.FromId(TranslationId.TaskStatus_Saving_Delay), TaskType.Saving, TimeSpan.FromSeconds(0));
                    // Cleared only after the stop task has been awaited through BeginTask. If the
                    // stop throws, the catch is reached first and IsRecording stays true.
                    IsRecording = false;
                }
            }
            catch (Exception e)
            {
                LoggingServices.Instance.WriteLine<CaptureViewModel>("StopRecordingAsync. Exception:" + e.Message + e.InnerException?.ToString(), LogLevel.Error, null);
            }

            await Task.CompletedTask;

        }

        #region Initialization first instantiation

        /// <summary>
        /// Runs on first use of the view model. It loads the profiles, then syncs the recording
        /// flag with the service so a recording already in progress shows its state and pulsing
        /// border.
        /// </summary>
        protected override async Task OnInitializeViewModelAsync()
        {
            try
            {
                ICaptureService svc = GetService<ICaptureService>();
                // An initialized service only needs its profiles read. Otherwise ForceRefresh
                // first initializes the capture items, with an initializing status shown.
                if ((svc != null) && (await svc.Initialized() == true))
                {
                    await CaptureRefreshAvailableProfiles();
                }
                else
                {
                    ITasksViewModel taskVM = GetService<ITasksViewModel>();
                    await taskVM.BeginTask(ForceRefresh(), TranslationId.TaskStatus_Initializing, TaskType.Activating);
                }

                // The service is asked to settle its recording state before IsRecording is read
                // from it.
                await svc.SetCurrentRecordingState();
                IsRecording = svc.IsRecording;

                if (IsRecording == true)
                {
                    Task t = Task.Run(() => { return ModulateBorderOpacity(); });
                }
            }
            catch (Exception e)
            {
                LoggingServices.Instance.WriteLine<CaptureViewModel>("OnInitializeViewModelAsync. Exception:" + e.Message + e.InnerException?.ToString(), LogLevel.Error, null);
            }
        }

        #endregion



        /// <summary>
        /// Re-initializes the service's capture items, then rebuilds the profile list. A
        /// showActivating value of false makes the profile activation run without a task status.
        /// </summary>
        private async Task ForceRefresh(bool showActivating = true)
        {
            try
            {
                await GetService<ICaptureService>().InitializeCaptureItems();
                await CaptureRefreshAvailableProfiles(showActivating);
            }
            catch (Exception e)
            {
                LoggingServices.Instance.WriteLine<CaptureViewModel>("ForceRefresh. Exception:" + e.Message + e.InnerException?.ToString(), LogLevel.Error, null);
            }
        }


        /// <summary>
        /// A null basedOn creates a fresh profile; otherwise the new one is built from that
        /// profile's model. The name comes from FindUniqueProfileName, and the highest known
        /// identifier is passed so the service can number the new profile.
        /// </summary>
        private async Task CreateProfileAsync(CaptureProfileViewModel basedOn)
        {
            try
            {
                ICaptureService service = GetService<ICaptureService>();
                ITasksViewModel taskVM = GetService<ITasksViewModel>();

                Task<ICaptureSettings> newProfile = service.CreateProfileAsync(FindUniqueProfileName(), basedOn?.Model, _currentMaxProfileIdentifier);
                await taskVM.BeginTask(newProfile, TranslatedText.FromId(TranslationId.TaskStatus_Adding), TaskType.Saving, TimeSpan.FromSeconds(0));

                // The task was awaited through BeginTask above, and its result is read here. A
                // null result means nothing was created, so the list is left alone.
                ICaptureSettings newProfileResult = newProfile.GetAwaiter().GetResult();
                if (newProfileResult != null)
                {
                    await CaptureRefreshAvailableProfiles();
                    // The list is rebuilt first so the new profile can be found by its identifier
                    // among the fresh view models. The selection and activation of it are not
                    // awaited.
                    Task t = SelectProfileAsync(FindSettingsProfileById(newProfileResult.Identifier));
                }
            }
            catch (Exception e)
            {
                LoggingServices.Instance.WriteLine<CaptureViewModel>("CreateProfileAsync. Exception:" + e.Message + e.InnerException?.ToString(), LogLevel.Error, null);
            }
        }

        /// <summary>
        /// Builds the create-button text plus a space plus a counter starting at 1, and raises the
        /// counter until the lower-cased name is not among existing names. For example, if names
        /// ending in 1 and 2 exist (in any letter case), the loop tries 1 and 2, then returns the
        /// name ending in 3.
        /// </summary>
        private string FindUniqueProfileName()
        {
            // If the lookup throws before the loop runs, this counter-less name is what is
            // returned.
            string baseName = TranslatedText.FromId(TranslationId.Video_Profile_Create_Button).Text + TranslatedText.FromId(TranslationId.Space).Text;

            try
            {
                List<string> profileNames = Profiles.Select(x => x.Name.ToLower(CultureInfo.CurrentCulture)).ToList();

                int counter = 1;
                do
                {
                    baseName = TranslatedText.FromId(TranslationId.Video_Profile_Create_Button).Text + TranslatedText.FromId(TranslationId.Space).Text + counter.ToString();
                    ++counter;
                } while (profileNames.Contains(baseName.ToLower(CultureInfo.CurrentCulture)));
            }
            catch (Exception e)
            {
                LoggingServices.Instance.WriteLine<CaptureViewModel>("FindUniqueProfileName. Exception:" + e.Message + e.InnerException?.ToString(), LogLevel.Error, null);
            }
            return baseName;
        }

        /// <summary>
        /// Returns null when no profile has that identifier.
        /// </summary>
        private CaptureProfileViewModel FindSettingsProfileById(int id)
        {
            return _profiles.Where(x => x.Identifier == id).FirstOrDefault();
        }

        /// <summary>
        /// Built-in and currently active profiles are refused with a message, and false is
        /// returned. Otherwise the user must confirm before the service deletes the profile. The
        /// method returns false on refusal, failed deletion or an exception, and true after a
        /// deletion or a cancelled confirmation.
        /// </summary>
        private async Task<bool> DeleteProfileAsync(CaptureProfileViewModel profile)
        {
            TranslationId title = TranslationId.MessageBox_VideoProfile_Remove_Title;
            bool result = false;
            try
            {
                if (profile.Type == SettingsProfileType.BuiltIn)
                {
                    await Dialogs.ShowMessage(TranslationId.MessageBox_Capture_Remove_Readonly_Details, title);
                    return result;
                }
                else if (profile.IsActive == true)
                {
                    await Dialogs.ShowMessage(TranslationId.MessageBox_Capture_Remove_Active_Details, title);
                    return result;
                }
                else
                {
                    if (await Dialogs.ShowMessageAsync(TranslationId.MessageBox_Capture_Remove_Confirm_Details, title,
                                                       TranslationId.MessageBox_Button_Remove, TranslationId.MessageBox_Button_Cancel, true) == true)
                    {
                        ICaptureService svc = GetService<ICaptureService>();
                        result = await svc.DeleteProfileAsync(profile.Identifier);
                        if (result == false)
                        {
                            await Dialogs.ShowMessage(TranslationId.MessageBox_VideoProfile_Remove_Failed_Details, title);
                            return result;
                        }

                        // The list is rebuilt only after a successful delete, so the removed
                        // profile's view model disappears.
                        await CaptureRefreshAvailableProfiles();
                    }
                }
                result = true;
            }
            catch (Exception e)
            {
                LoggingServices.Instance.WriteLine<CaptureViewModel>("DeleteProfileAsync. Exception:" + e.Message + e.InnerException?.ToString(), LogLevel.Error, null);
            }

            return result;
        }

        /// <summary>
        /// Clears the collection, then creates one view model per entry from the service and
        /// initializes each in turn. While doing so it raises the max identifier and notes the
        /// profile whose key matches the service's active identifier. The new list is added sorted
        /// by identifier.
        /// </summary>
        private async Task CaptureRefreshAvailableProfiles(bool showActivating = true)
        {
            try
            {
                _profiles.Clear();
                ICaptureService svc = GetService<ICaptureService>();
                // Read before the list is built, so activeSettings refers to the view model for
                // the profile that was active at refresh time.
                int currentActiveId = svc.GetActiveSettingsIdentifier();
                CaptureProfileViewModel activeSettings = null;
                List<CaptureProfileViewModel> profileViewModels = new List<CaptureProfileViewModel>();
                var svcProfiles = svc.GetAvailableSettingsAsync();
                foreach (KeyValuePair<int, ISettingContainer> capture in svcProfiles)
                {

                    CaptureProfileViewModel profileViewModel = new CaptureProfileViewModel(capture.Key);
                    if (capture.Key > _currentMaxProfileIdentifier)
                    {
                        _currentMaxProfileIdentifier = capture.Key;
                    }
                    await profileViewModel.InitializeViewModelAsync();

                    profileViewModels.Add(profileViewModel);

                    if (capture.Key == currentActiveId)
                    {
                        activeSettings = profileViewModel;
                    }
                }
                try
                {
                    var allProfiles = profileViewModels.OrderBy(o => o.Identifier)
                                            .ToList();
                    _profiles.AddRange(allProfiles);
                }
                catch(Exception e)
                {
                    LoggingServices.Instance.WriteLine<CaptureViewModel>("Error in CaptureViewModel in function RefreshAvailableProfiles. Something went wrong with allProfiles " + e?.ToString(), LogLevel.Info, null);
                }
                // When nothing was selected yet, the first profile by identifier is marked
                // selected. The selection call below may then replace it with the active profile.
                if (_selectedProfile == null && _profiles != null && _profiles.Count > 0)
                {
                    _selectedProfile = _profiles[0];
                    _selectedProfile.SetSelected(true);
                }

                // If no key matched the active identifier, activeSettings is null. In that case
                // this call only clears the selected flag of the current selection and raises the
                // change.
                await SelectProfileAsync(activeSettings, showActivating);

                // The streaming flag is re-read on every rebuild because it decides the record
                // button label.
                IsStreamingEnabled = await GetService<ICaptureService>().IsStreamingEnabled();
            }
            catch (Exception e)
            {
                LoggingServices.Instance.WriteLine<CaptureViewModel>("RefreshAvailableProfiles. Exception:" + e.Message + e.InnerException?.ToString(), LogLevel.Error, null);
            }
        }

        /// <summary>
        /// Asks for confirmation first, then has the service restore its defaults under a saving
        /// status. The list is rebuilt only when the service reports success.
        /// </summary>
        private async Task RestoreToDefaultSettingsAsync()
        {
            try
            {
                ICaptureService service = GetService<ICaptureService>();
                ITasksViewModel taskVM = GetService<ITasksViewModel>();

                if (await Dialogs.ShowMessageAsync(TranslationId.MessageBox_Capture_Profile_Reset_Confirm_Details, TranslationId.MessageBox_Capture_Reset_Title,
                                                   TranslationId.MessageBox_Button_Remove, TranslationId.MessageBox_Button_Cancel, true) == true)
                {
                    Task<bool> defaultRestore = service.RestoreToDefaults();
                    await taskVM.BeginTask(defaultRestore, TranslatedText.FromId(TranslationId.TaskStatus_Saving), TaskType.Saving, TimeSpan.FromSeconds(0));
                    if (defaultRestore.GetAwaiter().GetResult() == true)
                    {
                        await CaptureRefreshAvailableProfiles();
                    }
                }
            }
            catch (Exception e)
            {
                LoggingServices.Instance.WriteLine<CaptureViewModel>("RestoreToDefaultSettingsAsync. Exception:" + e.Message + e.InnerException?.ToString(), LogLevel.Error, null);
            }
        }

        /// <summary>
        /// Nothing happens when the profile is already the selection. Otherwise the old profile is
        /// unmarked first, and the new one becomes _selectedProfile only if the service accepts it
        /// as the active capture settings. If the service refuses, nothing is left marked selected.
        /// </summary>
        private async Task SelectProfileAsync(CaptureProfileViewModel profile, bool showActivating = true)
        {
            try
            {
                ITasksViewModel taskVM = GetService<ITasksViewModel>();
                CaptureProfileViewModel oldActiveSettings = _selectedProfile;
                if (_selectedProfile != profile)
                {
                    try
                    {

                        if (oldActiveSettings != null)
                        {
                            oldActiveSettings.SetSelected(false);
                        }

                        if (profile != null)
                        {
                            await profile.InitializeViewModelAsync();
                            ICaptureService settingsService = GetService<ICaptureService>();
                            // Both branches make the same service call. With showActivating true
                            // the call is wrapped in an activating status; the silent path is used
                            // for display-change refreshes.
                            if (showActivating == true)
                            {
                                Task<bool> useNewProfile = settingsService.SetActiveCaptureSettingsAsync(profile.Settings.Model as ICaptureSettings);
                                await taskVM.BeginTask(useNewProfile, TranslatedText.FromId(TranslationId.TaskStatus_Activating), TaskType.Activating);
                                if (useNewProfile.GetAwaiter().GetResult() == true)
                                {
                                    _selectedProfile = profile;
                                    _selectedProfile.SetSelected(true);
                                }
                            }
                            else
                            {
                                if (await settingsService.SetActiveCaptureSettingsAsync(profile.Settings.Model as ICaptureSettings) == true)
                                {
                                    _selectedProfile = profile;
                                    _selectedProfile.SetSelected(true);
                                }
                            }
                        }
                    }
                    finally
                    {
                        // Raised even when activation fails or throws, so a bound view reads back
                        // the actual selection instead of the value the user picked.
                        SafeRaisePropertyChanged("SelectedProfile");
                    }
                }
            }
            catch (Exception e)
            {
                LoggingServices.Instance.WriteLine<CaptureViewModel>("SelectProfileAsync. Exception:" + e.Message + e.InnerException?.ToString(), LogLevel.Error, null);
            }
        }

        #region Animation

        /// <summary>
        /// Steps the opacity by 0.1 every 50 ms between 0 and 1, reversing at each end, so one fade
        /// in or out takes about ten steps. The first step is always upward, starting from whatever
        /// value a previous loop left.
        /// </summary>
        private async Task ModulateBorderOpacity()
        {
            bool opaquing = true;

            _borderOn = true;

            try
            {
                while (true)
                {
                    // Checked each step, so the loop ends within about one step after recording
                    // stops. It resets the opacity to 0 and clears _borderOn so a later recording
                    // message can start a new loop.
                    if (IsRecording == false)
                    {
                        _borderOpacity = 0;
                        SafeRaisePropertyChanged("BorderOpacity");

                        _borderOn = false;
                        return;

                    }

                    if (opaquing == true)
                    {

                        _borderOpacity = _borderOpacity + 0.1;

                        // The value is clamped so a step past the end never overshoots before the
                        // direction flips.
                        if (_borderOpacity >= 1.0)
                        {
                            _borderOpacity = 1.0;
                            opaquing = false;
                        }
                    }
                    else
                    {

                        _borderOpacity = _borderOpacity - 0.1;
                        if (_borderOpacity <= 0)
                        {
                            _borderOpacity = 0;
                            opaquing = true;
                        }
                    }
                    // Raised every step; the getter returns 0 instead if recording has stopped in
                    // the meantime.
                    SafeRaisePropertyChanged("BorderOpacity");
                    // The loop blocks its pool thread while it sleeps, which is why every caller
                    // starts it through Task.Run.
                    Thread.Sleep(50);
                }
            }
            catch (Exception e)
            {
                LoggingServices.Instance.WriteLine<CaptureViewModel>("ModulateBorderOpacity. Exception:" + e.Message + e.InnerException?.ToString(), LogLevel.Error, null);
            }
        }
        #endregion

        #region Message Processing
        /// <summary>
        /// A message asking for a refresh triggers a full re-initialization and rebuild under an
        /// activating status. Any other message only re-reads the streaming flag, which changes the
        /// record button label.
        /// </summary>
        private async void OnNotifyRefreshCapture(CaptureRefreshMessage obj)
        {
            if (obj.refresh == true)
            {
                Task refresh = ForceRefresh();
                ITasksViewModel taskVM = GetService<ITasksViewModel>();
                await taskVM.BeginTask(refresh, TranslatedText.FromId(TranslationId.TaskStatus_Activating), TaskType.Activating);
            }
            else
            {
                IsStreamingEnabled = await GetService<ICaptureService>().IsStreamingEnabled();
            }
        }

        private async void OnNotifyDisplayChangedRefreshCapture(DisplayChangedCaptureRefreshMessage obj)
        {
            // The refresh is silent: showActivating is false, so no activating status is shown
            // when the display changes.
            await ForceRefresh(false);
        }

        /// <summary>
        /// The recording state is read from the service rather than from the message, so the flag
        /// follows changes made outside this view.
        /// </summary>
        private void OnNotifyRecordingChanged(CaptureRecordingChangedMessage obj)
        {
            IsRecording = GetService<ICaptureService>().IsRecording;
            if (IsRecording == true && _borderOn == false)
            {
                Task t = Task.Run(() => { return ModulateBorderOpacity(); });
            }
        }

        #endregion

    }
}

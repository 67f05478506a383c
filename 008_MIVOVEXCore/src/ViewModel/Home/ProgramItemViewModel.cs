/*
 * Presents one program from the home list and manages its settings profiles. The metadata passed
 * in supplies identity, title and image, while the program item fetched in
 * OnInitializeViewModelAsync does the profile work. Commands created in the constructor route UI
 * actions to async handlers that prompt through Dialogs, hand long work to the tasks view model,
 * write telemetry and broadcast ProgramsChangedMessage. RefreshAvailableProfiles rebuilds the
 * profile list under a semaphore shared by all instances, then settles which profile is active and
 * which is selected. Selecting starts an activation, and activation selects on success.
 * RefreshActiveProfileState uses _hasOptimizationClicked and _oldProfile to roll back a
 * recommended activation that did not take.
 */
namespace MIVOVEX.Core.ViewModel.Home
{
    using global::System;
    using global::System.Collections.Generic;
    using global::System.Collections.ObjectModel;
    using global::System.Diagnostics.CodeAnalysis;
    using global::System.Globalization;
    using global::System.Linq;
    using global::System.Threading.Tasks;
    using global::System.Windows.Input;
    using GalaSoft.MvvmLight.Command;
    using GalaSoft.MvvmLight.Messaging;
    using GalaSoft.MvvmLight.Views;
    using MIVOVEX.Core.Message;
    using MIVOVEX.Core.Model;
    using MIVOVEX.Core.Service;
    using MIVOVEX.Core.Service.Common;
    using MIVOVEX.Core.Service.Localization;
    using MIVOVEX.Core.Service.Program;
    using MIVOVEX.Core.Service.Telemetry;
    using MIVOVEX.Core.Util;
    using MIVOVEX.Core.ViewModel.Common;
    using MIVOVEX.Core.ViewModel.Main;
    using ML.CommonLibrary.Logging;
    using ML.CommonLibrary.Model.Bridge;
    using ML.CommonLibrary.Model.Game;
    using ML.CommonLibrary.Model.Telemetry;
    using Nito.Mvvm;
    using Windows.UI.Popups;

    /// <summary>
    /// _programItem stays null until OnInitializeViewModelAsync resolves it through the program
    /// service. Profile handlers and HasExternalGameSettings dereference it, so they need
    /// initialization to have run first.
    /// </summary>
    public class ProgramItemViewModel : AsyncBaseViewModel
    {
        /// <summary>
        /// Public field set once in the constructor to the shared CustomUISettings instance, so
        /// bindings can reach the UI settings through this view model.
        /// </summary>
        public CustomUISettings CustomSettings;
        /// <summary>
        /// Backing store for CustomProfiles. RefreshAvailableProfiles clears and refills it, and it
        /// holds every profile from the program item, including the one also exposed as
        /// RecommendedSettingsProfile.
        /// </summary>
        private readonly CustomObservableCollection<ProgramSettingsProfileViewModel> _profileViewModels;
        private readonly IProgramMetadata _programMetadata;
        /// <summary>
        /// Built once from the metadata's LargeTileImage; LargeTileImage returns this same instance
        /// on every read.
        /// </summary>
        private readonly FeatureImageViewModel _imageLargeTileVM;
        /// <summary>
        /// Static, so refreshes of different program view models also wait on each other, not only
        /// overlapping refreshes of one instance.
        /// </summary>
        private static readonly SemaphoreLocker _locker = new SemaphoreLocker();
        /// <summary>
        /// Selection captured just before a recommended-profile activation starts, so
        /// RefreshActiveProfileState can reselect it if the activation is not confirmed as active.
        /// </summary>
        private ProgramSettingsProfileViewModel _oldProfile;
        private IProgramItem _programItem;
        /// <summary>
        /// _selectedProfile is written only inside SelectProfileAsync. _recommendedProfile is
        /// written only through the RecommendedSettingsProfile setter.
        /// </summary>
        private ProgramSettingsProfileViewModel _selectedProfile, _recommendedProfile;
        /// <summary>
        /// Set when activation of the recommended (optimized) profile has been requested and not
        /// yet confirmed. RefreshActiveProfileState treats true plus an inactive recommended
        /// profile as a failed activation.
        /// </summary>
        private bool _hasOptimizationClicked;

        /// <summary>
        /// Only stores the metadata, creates the image view model and binds the commands. No
        /// service is called here, so the program item and profile list load later in
        /// OnInitializeViewModelAsync.
        /// </summary>
        public ProgramItemViewModel(IProgramMetadata meta)
        {
            try
            {
                // A null metadata record is logged and thrown, and the surrounding catch then logs
                // the exception again.
                if (meta == null)
                {
                    LoggingServices.Instance.WriteLine<ProgramItemViewModel>(
                        $"{nameof(ProgramItemViewModel)}. Null value",
                        LogLevel.ERROR);
                    throw new ArgumentNullException(nameof(meta));
                }

                CustomSettings = CustomUISettings.Instance;
                _programMetadata = meta;
                _profileViewModels = new CustomObservableCollection<ProgramSettingsProfileViewModel>();
                _imageLargeTileVM = new FeatureImageViewModel((_programMetadata.LargeTileImage));

                // OpenDetailsCommand and RevertChangesCommand are synchronous RelayCommands; the
                // rest are Nito AsyncCommands that await the handler.
                OpenDetailsCommand = new RelayCommand(InvokeOpenDetail);
                OpenGameDetailsCommand = new AsyncCommand(EditGameDetails);
                CreateProfileCommand = new AsyncCommand(CreateProfileAsync);
                // These lambdas cast the command parameter straight to
                // ProgramSettingsProfileViewModel, so the view must pass a profile view model as
                // CommandParameter. A null parameter reaches the handler as null.
                DeleteProfileCommand = new AsyncCommand(async x => { await DeleteProfileAsync((ProgramSettingsProfileViewModel)x); });
                SelectProfileCommand = new AsyncCommand(async x => { await SelectProfileAsync((ProgramSettingsProfileViewModel)x); });
                SaveChangesCommand = new AsyncCommand(async x => { await SaveChangesAsync((ProgramSettingsProfileViewModel)x); });
                SaveAsChangesCommand = new AsyncCommand(async x => { await SaveAsChangesAsync((ProgramSettingsProfileViewModel)x); });
                RevertChangesCommand = new RelayCommand<ProgramSettingsProfileViewModel>(x => RevertChanges(x));
                ActivateProfileCommand = new AsyncCommand(async x => { await ActivateProfileAsync((ProgramSettingsProfileViewModel)x); });
                DuplicateProfileCommand = new AsyncCommand(async x => { await DuplicateProfileAsync((ProgramSettingsProfileViewModel)x); });
                ChangeLocationCommand = new AsyncCommand(ChangeLocationAsync);
                RemoveProgramCommand = new AsyncCommand(RemoveProgramAsync);
                ResetToOriginalSettingsCommand = new AsyncCommand(ResetToOriginalSettingsAsync);
                // Bound to DisableRecommendedSettings, which sets IsRecommendedProfileActive to
                // false and so falls back to the default profile.
                ActivateRecommendedProfileCommand = new RelayCommand(DisableRecommendedSettings);
                LaunchProgramCommand = new AsyncCommand(LaunchProgramAsync);
                EditGameOverlaySettingsCommand = new AsyncCommand(EditGameOverlaySettingsAsync);
                OpenOverwolfCommand = new AsyncCommand(OpenOverwolfAsync);
                OpenExternalGameSettingsCommand = new AsyncCommand(OpenExternalGameSettingsAsync);
                TitanSDKCommand = new AsyncCommand(ProcessTitanSDKCommand);                

            }
            catch (Exception)
            {
                LoggingServices.Instance.WriteLine<ProgramItemViewModel>(
                    $"{nameof(ProgramItemViewModel)}",
                    LogLevel.ERROR);
            }
        }

        #region Localization Properties

        /// <summary>
        /// Each localized property looks its text up again on every read instead of caching it.
        /// </summary>
        public string Home_Extra_Options => TranslatedText.FromId(TranslationId.Home_Extra_Options).Text;

        public string ProgramSettings_Button_Back => TranslatedText.FromId(TranslationId.ProgramSettings_Button_Back).Text;

        public string ProgramSettings_Menu_ChangeLocation => TranslatedText.FromId(TranslationId.ProgramSettings_Menu_ChangeLocation).Text;

        /// <summary>
        /// True exactly when the metadata carries a non-null TELVIRIXGameId.
        /// </summary>
        public bool IsScannedGame
        {
            get
            {
                if (_programMetadata.TELVIRIXGameId == null)
                {
                    return false;
                }

                return true;
            }
        }

        public string ProgramSettings_Menu_Remove => TranslatedText.FromId(TranslationId.ProgramSettings_Menu_Remove).Text;

        public string ProgramSettings_Menu_ResetSettings => TranslatedText.FromId(TranslationId.ProgramSettings_Menu_ResetSettings).Text;

        public string ProgramSettings_Menu_Overwolf => TranslatedText.FromId(TranslationId.ProgramSettings_Menu_Overwolf).Text;

        public string ProgramSettings_Menu_TitanSDK => TranslatedText.FromId(TranslationId.ProgramSettings_Menu_TitanSDK).Text;

        public string ProgramSettings_Menu_GameOverlay => TranslatedText.FromId(TranslationId.ProgramSettings_Menu_GameOverlay).Text;

        public string ProgramSettings_Launch_Button => TranslatedText.FromId(TranslationId.ProgramSettings_Launch_Button).Text;

        public string ProgramSettings_ActiveOptimization_Title => TranslatedText.FromId(TranslationId.ProgramSettings_ActiveOptimization_Title).Text;

        public string ProgramSettings_LastOpened_Title => TranslatedText.FromId(TranslationId.ProgramSettings_LastOpened_Title).Text;

        public string ProgramSettings_Button_ViewGamePlaySettings => TranslatedText.FromId(TranslationId.ProgramSettings_Button_ViewGamePlaySettings).Text;

        public string ProgramSettings_Recommended_Title => TranslatedText.FromId(TranslationId.ProgramSettings_Recommended_Title).Text;

        public string ProgramSettings_Recommended_Details => TranslatedText.FromId(TranslationId.ProgramSettings_Recommended_Details).Text;

        public string ProgramSettings_CreateCustomProfile_Title => TranslatedText.FromId(TranslationId.ProgramSettings_CreateCustomProfile_Title).Text;

        public string ProgramSettings_Profiles_Title => TranslatedText.FromId(TranslationId.ProgramSettings_Profiles_Title).Text;

        public string ProgramSettings_Button_CreateCustomProfile => TranslatedText.FromId(TranslationId.ProgramSettings_Button_CreateCustomProfile).Text;

        public string ProgramSettings_Profile_Active_Title => TranslatedText.FromId(TranslationId.ProgramSettings_Profile_Active_Title).Text;

        public string General_Column_Heading_Settings => TranslatedText.FromId(TranslationId.General_Column_Heading_Settings).Text;

        public string General_Column_Heading_Value => TranslatedText.FromId(TranslationId.General_Column_Heading_Value).Text;

        public string General_Column_Heading_GPU_Usage => TranslatedText.FromId(TranslationId.General_Column_Heading_GPU_Usage).Text;

        public string ProgramSettings_Intel_Optimization_Active_Tooltip => TranslatedText.FromId(TranslationId.ProgramSettings_Intel_Optimization_Active_Tooltip).Text;

        public string ProgramSettings_Save_Confirm_Message => TranslatedText.FromId(TranslationId.ProgramSettings_Save_Confirm_Message).Text;

        public string ProgramSettings_Save_Confirm_Button => TranslatedText.FromId(TranslationId.ProgramSettings_Save_Confirm_Button).Text;

        public string ProgramSettings_Save_As_Confirm_Button => TranslatedText.FromId(TranslationId.ProgramSettings_Save_As_Confirm_Button).Text;

        public string ProgramSettings_Save_Cancel_Button => TranslatedText.FromId(TranslationId.ProgramSettings_Save_Cancel_Button).Text;

        #endregion Localization Properties

        /// <summary>
        /// Program identifier passed to every program service call in this class, such as
        /// GetProgramAsync and SetActiveProgramSettingsProfileAsync.
        /// </summary>
        public int Identifier { get { return _programMetadata.Identifier; } }

        public string Title { get { return _programMetadata.Name; } }

        public ProgramType ProgramType { get { return _programMetadata.ProgramType; } }

        
        public string ActiveOptimizationName { get { return _programMetadata.ActiveOptimizationName; } }

        /// <summary>
        /// Recomputed on each read from RecentTimeStamp through DateUtil.TimeAgo, so the text
        /// changes only when a change notification makes the view read it again.
        /// </summary>
        public string ProgramSettingLastOpened { get { return DateUtil.TimeAgo(_programMetadata.RecentTimeStamp); } }

        public bool IsIntelOptimzationActive { get { return _programMetadata.IsIntelOptimizationActive; } }

        /// <summary>
        /// Mirrors _programItem.IsOptimizable(); reading it before initialization dereferences a
        /// null program item.
        /// </summary>
        public bool HasExternalGameSettings
        {
            get
            {
                if (_programItem.IsOptimizable())
                {
                    return true;
                }

                return false;
            }
        }

        public FeatureImageViewModel LargeTileImage => _imageLargeTileVM;

        /// <summary>
        /// Exposes the same collection instance as _profileViewModels, so the Clear and AddRange
        /// calls in RefreshAvailableProfiles reach bindings directly.
        /// </summary>
        public ObservableCollection<ProgramSettingsProfileViewModel> CustomProfiles => _profileViewModels;

        /// <summary>
        /// The private setter starts SelectProfileAsync without awaiting it. The save prompt, the
        /// field update and the change notification happen as that task runs, not before the setter
        /// returns.
        /// </summary>
        public ProgramSettingsProfileViewModel SelectedProfile
        {
            get { return _selectedProfile; }

            private set
            {
                SelectProfileAsync(value).Forget();
            }
        }

        /// <summary>
        /// On a real change it starts the new profile's initialization without awaiting it. It
        /// raises IsRecommendedProfileActive too, because that getter reads this profile's
        /// IsActive.
        /// </summary>
        public ProgramSettingsProfileViewModel RecommendedSettingsProfile
        {
            get { return _recommendedProfile; }

            private set
            {
                if (_recommendedProfile != value)
                {
                    _recommendedProfile = value;
                    (_recommendedProfile)?.InitializeViewModelAsync().Forget();
                    SafeRaisePropertyChanged(() => RecommendedSettingsProfile);
                    SafeRaisePropertyChanged(() => IsRecommendedProfileActive);
                }
            }
        }

        /// <summary>
        /// Setting true, when a recommended profile exists, remembers the current selection, flags
        /// the click and starts its activation. Setting false clears the flag and starts activating
        /// the default profile. Neither activation is awaited, so the notification raised at the
        /// end can still report the old state; RefreshActiveProfileState raises it again once the
        /// outcome is known.
        /// </summary>
        public bool IsRecommendedProfileActive
        {
            get { return _recommendedProfile != null ? _recommendedProfile.IsActive : false; }

            set
            {
                if (value)
                {
                    // With no recommended profile loaded, a true assignment changes nothing and
                    // only raises the notification.
                    if (_recommendedProfile != null)
                    {
                        {
                            _oldProfile = SelectedProfile;
                            _hasOptimizationClicked = true;
                            ActivateProfileAsync(_recommendedProfile).Forget();
                        }
                    }
                }
                else
                {
                    _hasOptimizationClicked = false;
                    ActivateDefaultProfile().Forget();
                }

                SafeRaisePropertyChanged(() => IsRecommendedProfileActive);                
            }
        }           

        public ICommand OpenGameDetailsCommand { get; }

        public ICommand OpenDetailsCommand { get; }

        public ICommand CreateProfileCommand { get; }

        public ICommand DeleteProfileCommand { get; }

        public ICommand SelectProfileCommand { get; }

        public ICommand SaveChangesCommand { get; }

        public ICommand SaveAsChangesCommand { get; }

        public ICommand RevertChangesCommand { get; }

        public ICommand ActivateProfileCommand { get; }

        public ICommand ActivateRecommendedProfileCommand { get; }

        public ICommand DuplicateProfileCommand { get; }

        public ICommand ChangeLocationCommand { get; }

        public ICommand RemoveProgramCommand { get; }

        public ICommand ResetToOriginalSettingsCommand { get; }

        public ICommand LaunchProgramCommand { get; }

        public ICommand EditGameOverlaySettingsCommand { get; }

        public ICommand OpenOverwolfCommand { get; }

        public ICommand OpenExternalGameSettingsCommand { get; }

        public ICommand TitanSDKCommand { get; }

        /// <summary>
        /// Renames through the program item by the profile's Identifier and returns its result. Any
        /// exception, including the one thrown for a null profile, is logged and turned into false.
        /// </summary>
        public async Task<bool> RenameProfileAsync(ProgramSettingsProfileViewModel profile, string newName)
        {
            try
            {
                if (profile == null)
                {
                    LoggingServices.Instance.WriteLine<ProgramItemViewModel>(
                        $"{nameof(RenameProfileAsync)}. Null value",
                        LogLevel.ERROR);
                    throw new ArgumentNullException(nameof(profile));
                }

                var work = await _programItem.RenameProfileAsync(profile.Identifier, newName);
                return await Task.FromResult(work);
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<ProgramItemViewModel>(
                    $"{nameof(RenameProfileAsync)}. Exception:" + ex.Message + ex.InnerException,
                    LogLevel.ERROR);
            }

            return await Task.FromResult(false);
        }

        /// <summary>
        /// Discards unsaved edits on both setting groups of the profile; a null profile or a
        /// failing revert is only logged.
        /// </summary>
        public void RevertChanges(ProgramSettingsProfileViewModel profile)
        {
            try
            {
                if (profile == null)
                {
                    LoggingServices.Instance.WriteLine<ProgramItemViewModel>(
                        $"{nameof(RevertChanges)}. Null value",
                        LogLevel.ERROR);
                    throw new ArgumentNullException(nameof(profile));
                }

                // Telemetry is started with Forget so the revert does not wait for the event to be
                // written.
                GetService<ITelemetryService>().WriteEvent(TelemetryTypeID.INTERACTION, "Games_Revert_Changes_Profile").Forget();

                profile.CustomSettings.RevertChanges();
                profile.AdvancedSettings.RevertChanges();
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<ProgramItemViewModel>(
                    $"{nameof(RevertChanges)}. Exception:" + ex.Message + ex.InnerException,
                    LogLevel.ERROR);
            }
        }

        /// <summary>
        /// If the selected profile has unsaved edits, the user is asked whether to save them.
        /// Discarding reverts the edits to their last saved state.
        /// </summary>
        public async Task CheckSelectedProfileModifications()
        {
            try
            {
                // SelectProfileAsync calls this before it changes _selectedProfile, so the prompt
                // concerns the profile being left, not the one being chosen.
                var profile = SelectedProfile;
                if (profile != null)
                {
                    if (profile.IsModified)
                    {
                        // The confirm button saves through SaveChangesAsync; the discard button
                        // returns false and reverts both setting groups.
                        bool confirmed = await Dialogs.ShowMessageAsync(TranslationId.ProgramSettings_Save_Confirm_Message, TranslationId.ProgramSettings_Save_Title, TranslationId.ProgramSettings_Save_Confirm_Button, TranslationId.MessageBox_Button_Discard);
                        if (confirmed)
                        {
                            await SaveChangesAsync(profile);
                        }
                        else
                        {
                            profile.CustomSettings.RevertChanges();
                            profile.AdvancedSettings.RevertChanges();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<ProgramItemViewModel>(
                    $"{nameof(CheckSelectedProfileModifications)}. Exception:" + ex.Message + ex.InnerException,
                    LogLevel.ERROR);
            }
        }

        /// <summary>
        /// Direct pass-through to the program item with no exception handling, so failures reach
        /// the caller.
        /// </summary>
        internal async Task<IProgramSettings> GetProfileSettingsAsync(int profileId)
        {
            var settings = await _programItem.GetProfileSettingsAsync(profileId);
            return settings;
        }

        /// <summary>
        /// Resolves the program item first, because RefreshAvailableProfiles and every profile
        /// handler use it. The refresh task starts when it is created and is then handed to
        /// BeginTask, which shows it as an activating task.
        /// </summary>
        protected override async Task OnInitializeViewModelAsync()
        {
            try
            {
                _programItem = await GetService<IProgramService>().GetProgramAsync(Identifier);             

                var vm = GetService<ITasksViewModel>();
                var work = RefreshAvailableProfiles();
                await vm.BeginTask(work, TranslationId.TaskStatus_Activating, TaskType.Activating);

            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<ProgramItemViewModel>(
                    $"{nameof(OnInitializeViewModelAsync)}. Exception:" + ex.Message + ex.InnerException,
                    LogLevel.ERROR);
            }
        }

        /// <summary>
        /// async void, so callers cannot await it. _hasOptimizationClicked is cleared only after
        /// the user closes the error dialog.
        /// </summary>
        private async void ShowErrorMessage()
        {
            await Dialogs.ShowMessage(TranslationId.ProgramSettings_Optimization_Apply_Error_Details, TranslationId.ProgramSettings_Optimization_Apply_Error_Title);

            _hasOptimizationClicked = false;
        }

        /// <summary>
        /// Sends OpenApplicationDetailMessage carrying this instance, so whatever handles the
        /// message receives this view model.
        /// </summary>
        private void InvokeOpenDetail()
        {
            try
            {
                ServiceLocator.GetService<IMessenger>().Send(new OpenApplicationDetailMessage(this));
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<ProgramItemViewModel>(
                    $"{nameof(InvokeOpenDetail)}. Exception:" + ex.Message + ex.InnerException,
                    LogLevel.ERROR);
            }
        }

        /// <summary>
        /// Applies only the advanced settings through the task view model, using a zero TimeSpan.
        /// When the apply returns true, both groups' modified flags are cleared and other views are
        /// told programs changed. On false the flags stay set, so the next selection change prompts
        /// again.
        /// </summary>
        private async Task SaveChangesAsync(ProgramSettingsProfileViewModel profile)
        {
            try
            {
                GetService<ITelemetryService>().WriteEvent(TelemetryTypeID.INTERACTION, "Games_Save_Profile").Forget();

                var vm = GetService<ITasksViewModel>();
                var work = profile.AdvancedSettings.ApplySettingsAsync();
                TranslatedText text = TranslatedText.FromId(TranslationId.TaskStatus_Saving);
                await vm.BeginTask(work, text, TaskType.Saving, TimeSpan.FromSeconds(0));

                // GetResult reads the bool produced by ApplySettingsAsync; if BeginTask returned
                // before the task finished, this call waits for it.
                if (work.GetAwaiter().GetResult())
                {
                    profile.CustomSettings.ClearModificationState();
                    profile.AdvancedSettings.ClearModificationState();
                    ServiceLocator.GetService<IMessenger>().Send(new ProgramsChangedMessage());                   
                }
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<ProgramItemViewModel>(
                    $"{nameof(SaveChangesAsync)}. Exception:" + ex.Message + ex.InnerException,
                    LogLevel.ERROR);
            }
        }

        /// <summary>
        /// Copies the profile's current, possibly edited, settings into a new profile under a
        /// unique name, refreshes the list and activates the copy. When the limit in
        /// CanCreateProfile is reached it shows the limit dialog instead. RevertChanges on the
        /// source profile runs in both branches.
        /// </summary>
        private async Task SaveAsChangesAsync(ProgramSettingsProfileViewModel profile)
        {
            try
            {
                GetService<ITelemetryService>().WriteEvent(TelemetryTypeID.INTERACTION, "Games_Save_As_Profile").Forget();

                bool canSave = await CanCreateProfile();

                if (canSave)
                {
                    // Despite its name this holds the settings model as IProgramSettings; because
                    // the cast goes through object with as, a model of another type becomes null.
                    var profileId = ((object)profile.AdvancedSettings.Model) as IProgramSettings;
                    var work = await _programItem.CreateSaveAsProfileAsync(FindUniqueProfileName(), profileId);
                    profile.CustomSettings.ClearModificationState();
                    profile.AdvancedSettings.ClearModificationState();
                    await RefreshAvailableProfiles();
                    // The new profile is looked up by the identifier returned from
                    // CreateSaveAsProfileAsync, which works only because RefreshAvailableProfiles
                    // has just rebuilt the list.
                    var newProfile = FindSettingsProfileById(work.Identifier);
                    await ActivateProfileAsync(newProfile);
                    ServiceLocator.GetService<IMessenger>().Send(new ProgramsChangedMessage());                   
                }
                else
                {
                    await Dialogs.ShowMessage(TranslationId.MessageBox_Program_Profile_Create_Limit_Details, TranslationId.MessageBox_Program_Profile_Create_Title);
                }

                profile.CustomSettings.RevertChanges();
                profile.AdvancedSettings.RevertChanges();
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<ProgramItemViewModel>(
                    $"{nameof(SaveAsChangesAsync)}. Exception:" + ex.Message + ex.InnerException,
                    LogLevel.ERROR);
            }
        }

        /// <summary>
        /// Does nothing when the profile is already selected. Otherwise it prompts about unsaved
        /// edits on the old profile, deselects it, stores the new one, marks it selected, starts
        /// its activation and initializes it. Passing null just clears the selection, which
        /// RefreshAvailableProfiles relies on. The change notification is raised in finally, even
        /// after an exception.
        /// </summary>
        private async Task SelectProfileAsync(ProgramSettingsProfileViewModel profile)
        {
            if (_selectedProfile != profile)
            {
                var old = _selectedProfile;

                try
                {
                    if (old != null)
                    {
                        await CheckSelectedProfileModifications();
                        old.SetSelected(false);                       
                    }

                    // The field is set before activation starts. When activation calls
                    // SelectProfileAsync again with this same profile, the equality check at the
                    // top returns at once instead of prompting or activating again.
                    _selectedProfile = profile;

                    if (_selectedProfile != null)
                    {
                        _selectedProfile.SetSelected(true);
                        // Started without awaiting, so initialization of the newly selected
                        // profile runs alongside the activation.
                        ActivateProfileAsync(_selectedProfile);
                        await _selectedProfile.InitializeViewModelAsync();
                    }

                }
                catch (Exception ex)
                {
                    LoggingServices.Instance.WriteLine<ProgramItemViewModel>(
                        $"{nameof(SelectProfileAsync)}. Exception:" + ex.Message + ex.InnerException,
                        LogLevel.ERROR);
                }
                finally
                {
                    SafeRaisePropertyChanged(() => SelectedProfile);
                }
            }
        }

        /// <summary>
        /// Like SaveAsChangesAsync, but the copy is selected rather than activated directly;
        /// selecting starts its activation anyway. If the new identifier is not found after the
        /// refresh, FindSettingsProfileById returns null and the selection is cleared.
        /// </summary>
        private async Task DuplicateProfileAsync(ProgramSettingsProfileViewModel profile)
        {
            try
            {
                bool canSave = await CanCreateProfile();

                if (canSave)
                {
                    GetService<ITelemetryService>().WriteEvent(TelemetryTypeID.INTERACTION, "Games_Duplicate_Profile").Forget();

                    var profileId = ((object)profile.AdvancedSettings.Model) as IProgramSettings;
                    var work = await _programItem.CreateSaveAsProfileAsync(FindUniqueProfileName(), profileId);
                    profile.CustomSettings.ClearModificationState();
                    profile.AdvancedSettings.ClearModificationState();
                    await RefreshAvailableProfiles();
                    await SelectProfileAsync(FindSettingsProfileById(work.Identifier));
                    ServiceLocator.GetService<IMessenger>().Send(new ProgramsChangedMessage());

                }
                else
                {
                    await Dialogs.ShowMessage(TranslationId.MessageBox_Program_Profile_Create_Limit_Details, TranslationId.MessageBox_Program_Profile_Create_Title);
                }

                profile.CustomSettings.RevertChanges();
                profile.AdvancedSettings.RevertChanges();
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<ProgramItemViewModel>(
                    $"{nameof(SelectProfileAsync)}. Exception:" + ex.Message + ex.InnerException,
                    LogLevel.ERROR);
            }
        }

        /// <summary>
        /// Command target that routes through the IsRecommendedProfileActive setter's false branch.
        /// </summary>
        private void DisableRecommendedSettings()
        {
            IsRecommendedProfileActive = false;
        }

        /// <summary>
        /// Writes telemetry per profile type; other types write no event. Activating the optimized
        /// type flags the click and remembers the selection. The service's active identifier
        /// decides the path: for example, active 3 and requested 7 runs
        /// InternalActivateProfileAsync, while active 7 only selects. RefreshActiveProfileState
        /// always follows, and that is where a failed recommended activation is caught. A null
        /// profile throws at the switch and is only logged.
        /// </summary>
        private async Task ActivateProfileAsync(ProgramSettingsProfileViewModel profile)
        {
            try
            {
                switch (profile.ProfileType)
                {
                    case SettingsProfileType.INTEL_OPTIMIZED:
                        GetService<ITelemetryService>().WriteEvent(TelemetryTypeID.INTERACTION, "Games_Profile_IntelOptimized_Selected").Forget();
                        break;
                    case SettingsProfileType.CUSTOM_DEFAULT:
                        GetService<ITelemetryService>().WriteEvent(TelemetryTypeID.INTERACTION, "Games_Profile_Default_Selected").Forget();
                        break;
                    case SettingsProfileType.USER_CREATED:
                        GetService<ITelemetryService>().WriteEvent(TelemetryTypeID.INTERACTION, "Games_Profile_Custom_Selected").Forget();
                        break;
                }

                if (profile.ProfileType == SettingsProfileType.INTEL_OPTIMIZED)
                {
                    _hasOptimizationClicked = true;
                    // Captured here before activation changes the selection, so it still names the
                    // profile shown before the user picked the optimized one.
                    _oldProfile = SelectedProfile;
                }
                else
                {
                    _hasOptimizationClicked = false;
                }

                var service = GetService<IProgramService>();
                int profileId = await service.GetActiveProgramSettingsProfileIdentifierAsync(Identifier);

                if (profileId != profile.Identifier)
                {
                    var vm = GetService<ITasksViewModel>();
                    var work = InternalActivateProfileAsync(profile);
                    await vm.BeginTask(work, TranslatedText.FromId(TranslationId.TaskStatus_Activating), TaskType.Activating, TimeSpan.FromSeconds(0));
                }
                else
                {
                    // Already active in the service, so only the selection needs to follow. This
                    // is also the path taken when SelectProfileAsync re-enters activation for a
                    // profile that InternalActivateProfileAsync has just set.
                    await SelectProfileAsync(profile);
                }

                await RefreshActiveProfileState();
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<ProgramItemViewModel>(
                    $"{nameof(SelectProfileAsync)}. Exception:" + ex.Message + ex.InnerException,
                    LogLevel.ERROR);
            }
        }

        /// <summary>
        /// Asks the program service to make the profile active and selects it only when the result
        /// reports DriverSuccess. On failure the selection is left alone, and the following
        /// RefreshActiveProfileState sees the profile as inactive.
        /// </summary>
        private async Task InternalActivateProfileAsync(ProgramSettingsProfileViewModel profile)
        {
            try
            {
                var service = GetService<IProgramService>();
                int profId = await service.GetActiveProgramSettingsProfileIdentifierAsync(Identifier);
                var work = await service.SetActiveProgramSettingsProfileAsync(Identifier, profile.Identifier);
                if (work.DriverSuccess)
                {
                    await SelectProfileAsync(profile);
                }
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<ProgramItemViewModel>(
                    $"{nameof(InternalActivateProfileAsync)}. Exception:" + ex.Message + ex.InnerException,
                    LogLevel.ERROR);
            }
        }

        private async Task ChangeLocationAsync()
        {
            await Dialogs.ShowMessage("Place holder: ", "Place holder");
        }

        /// <summary>
        /// Telemetry is written before the confirmation, so a cancelled removal is still recorded.
        /// The service receives a one-element array holding this program's metadata; on success the
        /// app navigates to the "Home" page key and broadcasts the change.
        /// </summary>
        private async Task RemoveProgramAsync()
        {
            try
            {
                GetService<ITelemetryService>().WriteEvent(TelemetryTypeID.INTERACTION, "Games_RemoveFromLibrary").Forget();

                IProgramService service = GetService<IProgramService>();
                ITasksViewModel taskVM = GetService<ITasksViewModel>();
                bool confirmed = await Dialogs.ShowMessageAsync(TranslationId.MessageBox_Program_Remove_Confirm_Details, TranslationId.MessageBox_Program_Remove_Title, TranslationId.MessageBox_Button_Remove, TranslationId.MessageBox_Button_Cancel, true);

                if (confirmed)
                {
                    var work = service.RemoveProgramsAsync(new[] { _programMetadata });
                    await taskVM.BeginTask(work, TranslationId.TaskStatus_Removing, TaskType.Saving);

                    if (work.GetAwaiter().GetResult())
                    {
                        GetService<INavigationService>().NavigateTo("Home");
                        ServiceLocator.GetService<IMessenger>().Send(new ProgramsChangedMessage());                        
                    }
                }
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<ProgramItemViewModel>(
                    $"{nameof(RemoveProgramAsync)}. Exception:" + ex.Message + ex.InnerException,
                    LogLevel.ERROR);
            }
        }

        /// <summary>
        /// No try/catch here, so dialog failures propagate to the AsyncCommand.
        /// </summary>
        private async Task EditGameDetails()
        {
            await ServiceLocator.GetService<IUIDialogService>().ShowEditGameDetailsDialog(_programMetadata);
        }

        /// <summary>
        /// Clears the optimization flag first, so the refresh after the reset does not treat the
        /// recommended profile's inactive state as a failed activation. After confirmation the
        /// program item resets its settings through the task view model and shows a failure dialog
        /// on false.
        /// </summary>
        private async Task ResetToOriginalSettingsAsync()
        {
            try
            {
                //Fail safe in case optimization was applied but something happend to make it fail
                if (_hasOptimizationClicked)
                {
                    _hasOptimizationClicked = false;
                }
                GetService<ITelemetryService>().WriteEvent(TelemetryTypeID.INTERACTION, "Games_Restore_ToOriginal_Settings").Forget();

                ITasksViewModel taskVM = GetService<ITasksViewModel>();
                bool confirmed = await Dialogs.ShowMessageAsync(TranslationId.MessageBox_Program_Profile_Reset_Confirm_Details, TranslationId.MessageBox_Program_Profile_Reset_Title, TranslationId.MessageBox_Button_Reset, TranslationId.MessageBox_Button_Cancel, true);

                if (confirmed)
                {
                    var work = _programItem.ResetToOriginalSettingsAsync();
                    await taskVM.BeginTask(work, TranslationId.TaskStatus_Removing, TaskType.Saving);

                    if (!work.GetAwaiter().GetResult())
                    {
                        await Dialogs.ShowMessage(TranslationId.MessageBox_Program_Profile_Remove_Failed_Details, TranslationId.MessageBox_Program_Profile_Remove_Title);
                    }
                    else
                    {
                        // Selecting the default before refreshing means RefreshAvailableProfiles
                        // records its identifier and reselects it by id. First throws when no
                        // default-typed profile exists, and the outer catch logs it.
                        await SelectProfileAsync(_profileViewModels.First(x => x.ProfileType == SettingsProfileType.CUSTOM_DEFAULT));

                        await RefreshAvailableProfiles();
                    }
                }
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<ProgramItemViewModel>(
                    $"{nameof(ResetToOriginalSettingsAsync)}. Exception:" + ex.Message + ex.InnerException,
                    LogLevel.ERROR);
            }
        }

        /// <summary>
        /// GetLaunchGamePathAsync returns a bool here; false shows the launch failure dialog and
        /// skips the ProgramsChangedMessage.
        /// </summary>
        private async Task LaunchProgramAsync()
        {
            try
            {
                GetService<ITelemetryService>().WriteEvent(TelemetryTypeID.INTERACTION, "Games_Launch_Program").Forget();

                bool result = await _programItem.GetLaunchGamePathAsync();
                if (result == false)
                {
                    await Dialogs.ShowMessage(TranslationId.MessageBox_Program_Launch_Failed_Details, TranslationId.MessageBox_Program_Launch_Title);
                    return;
                }

                ServiceLocator.GetService<IMessenger>().Send(new ProgramsChangedMessage());                

            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<ProgramItemViewModel>(
                    $"{nameof(LaunchProgramAsync)}. Exception:" + ex.Message + ex.InnerException,
                    LogLevel.ERROR);
            }
        }

        /// <summary>
        /// Opens the game overlay dialog; failures are only logged.
        /// </summary>
        private async Task EditGameOverlaySettingsAsync()
        {
            try
            {
                await Dialogs.GameOverlayDialogAsync();
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<ProgramItemViewModel>(
                    $"{nameof(EditGameOverlaySettingsAsync)}. Exception:" + ex.Message + ex.InnerException,
                    LogLevel.ERROR);
            }
        }

        /// <summary>
        /// Writes telemetry and then calls the program item's launch method; any exception is only
        /// logged.
        /// </summary>
        private async Task OpenOverwolfAsync()
        {
            try
            {
                GetService<ITelemetryService>().WriteEvent(TelemetryTypeID.INTERACTION, "Games_OpenOverwolf").Forget();

                bool result = await _programItem.LaunchOverwolfAsync();
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<ProgramItemViewModel>(
                    $"{nameof(OpenOverwolfAsync)}. Exception:" + ex.Message + ex.InnerException,
                    LogLevel.ERROR);
            }
        }

        /// <summary>
        /// Asks the program item for its current state and shows its sdkCommand value as both the
        /// title and the body of a MessageDialog with one Ok button. ShowAsync is started but not
        /// awaited, so the method returns while the dialog is still open.
        /// </summary>
        private async Task ProcessTitanSDKCommand()
        {
            try
            {               
                var currentState = await _programItem.TitanSDKCommandAsync();
                var sdkState = currentState.sdkCommand.ToString();

                var dialog = new MessageDialog(sdkState);
                dialog.Title = sdkState;
                dialog.Commands.Add(new UICommand { Label = "Ok", Id = 0 });
                var showOperation = dialog.ShowAsync();

            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<ProgramItemViewModel>(
                    $"{nameof(ProcessTitanSDKCommand)}. Exception:" + ex.Message + ex.InnerException,
                    LogLevel.ERROR);
            }
        }

        /// <summary>
        /// Writes telemetry, then asks the program item to open the game's external settings;
        /// exceptions are logged.
        /// </summary>
        private async Task OpenExternalGameSettingsAsync()
        {
            try
            {
                GetService<ITelemetryService>().WriteEvent(TelemetryTypeID.INTERACTION, "Games_ViewGamePlay_Settings").Forget();

                bool result = await _programItem.OpenExternalGameSettingsAsync();
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<ProgramItemViewModel>(
                    $"{nameof(OpenExternalGameSettingsAsync)}. Exception:" + ex.Message + ex.InnerException,
                    LogLevel.ERROR);
            }
        }

        /// <summary>
        /// Allows a new profile while the count from GetProgramCount is below 5: a count of 4 gives
        /// true, a count of 5 gives false. An exception leaves the result false, which blocks
        /// creation.
        /// </summary>
        private async Task<bool> CanCreateProfile()
        {
            bool canCreate = false;

            try
            {
                var count = _programItem.GetProgramCount();
                int maxCreation = 5;
                canCreate = count < maxCreation;
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<ProgramItemViewModel>(
                    $"{nameof(CanCreateProfile)}. Exception:" + ex.Message + ex.InnerException,
                    LogLevel.ERROR);
            }

            return await Task.FromResult(canCreate);
        }

        /// <summary>
        /// When under the limit, it creates a profile with a unique name, refreshes the list,
        /// selects the new profile (which also starts its activation) and returns early. Otherwise
        /// it falls through to the limit dialog.
        /// </summary>
        private async Task CreateProfileAsync()
        {
            try
            {
                GetService<ITelemetryService>().WriteEvent(TelemetryTypeID.INTERACTION, "Games_CreateProfile").Forget();

                bool canSave = await CanCreateProfile();

                if (canSave)
                {
                    var newProfile = await _programItem.CreateProfileAsync(FindUniqueProfileName(), false);
                    await RefreshAvailableProfiles();
                    await SelectProfileAsync(FindSettingsProfileById(newProfile.Identifier));
                    ServiceLocator.GetService<IMessenger>().Send(new ProgramsChangedMessage());                   
                    return;
                }

                await Dialogs.ShowMessage(TranslationId.MessageBox_Program_Profile_Create_Limit_Details, TranslationId.MessageBox_Program_Profile_Create_Title);
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<ProgramItemViewModel>(
                    $"{nameof(CreateProfileAsync)}. Exception:" + ex.Message + ex.InnerException,
                    LogLevel.ERROR);
            }
        }

        /// <summary>
        /// Appends 1, 2, and so on to the translated base name with no separator until the name
        /// matches no existing profile name, comparing lowercase forms in the current culture. For
        /// example, with base "Custom" and existing "custom" and "Custom1", it tries "Custom" and
        /// "Custom1" and returns "Custom2". On an exception it returns whatever was built so far.
        /// </summary>
        private string FindUniqueProfileName()
        {
            string result = null;

            try
            {
                string baseName = TranslatedText.FromId(TranslationId.ProgramSettings_Profile_DefaultName).Text;
                result = baseName;

                // Names come from CustomProfiles, which also contains the recommended profile, so
                // that name is never reused either.
                var existingNames = CustomProfiles.Select(x => x.Name.ToLower(CultureInfo.CurrentCulture)).ToList();

                int index = 1;
                while (existingNames.Contains(result.ToLower(CultureInfo.CurrentCulture)))
                {
                    result = baseName + index;
                    index++;
                }
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<ProgramItemViewModel>(
                    $"{nameof(FindUniqueProfileName)}. Exception:" + ex.Message + ex.InnerException,
                    LogLevel.ERROR);
            }

            return result;
        }

        /// <summary>
        /// Confirmation comes first, so telemetry records only confirmed deletions. A false result
        /// shows the failure dialog. On success the refresh reselects by the remembered identifier
        /// and falls back to the default profile when the deleted one was selected.
        /// </summary>
        private async Task DeleteProfileAsync(ProgramSettingsProfileViewModel profile)
        {
            try
            {
                bool confirmed = await Dialogs.ShowMessageAsync(TranslationId.MessageBox_Program_Profile_Remove_Confirm_Details, TranslationId.MessageBox_Program_Profile_Remove_Title, TranslationId.MessageBox_Button_Remove, TranslationId.MessageBox_Button_Cancel, true);

                if (confirmed)
                {
                    GetService<ITelemetryService>().WriteEvent(TelemetryTypeID.INTERACTION, "Games_Remove_Profile").Forget();

                    var vm = GetService<ITasksViewModel>();                    
                    var work = _programItem.DeleteProfileAsync(profile.Identifier);
                    await vm.BeginTask(work, TranslationId.TaskStatus_Removing, TaskType.Saving);

                    if (!work.GetAwaiter().GetResult())
                    {
                        await Dialogs.ShowMessage(TranslationId.MessageBox_Program_Profile_Remove_Failed_Details, TranslationId.MessageBox_Program_Profile_Remove_Title);
                    }
                    else
                    {                        
                        await RefreshAvailableProfiles();
                    }
                }
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<ProgramItemViewModel>(
                    $"{nameof(DeleteProfileAsync)}. Exception:" + ex.Message + ex.InnerException,
                    LogLevel.ERROR);
            }
        }

        /// <summary>
        /// Pass-through to the program item; RefreshAvailableProfiles, EnsureActiveProfile and
        /// RefreshActiveProfileState compare this value with profile identifiers.
        /// </summary>
        private async Task<int> GetActiveProfileIdAsync()
        {
            var profileId = await _programItem.GetActiveProfileIdentifierAsync();
            return profileId;
        }

        /// <summary>
        /// Checks the recommended profile before the list, although the list contains it too.
        /// Returns null when the identifier is in neither place.
        /// </summary>
        private ProgramSettingsProfileViewModel FindSettingsProfileById(int id)
        {

            if (RecommendedSettingsProfile != null && RecommendedSettingsProfile.Identifier == id)
            {
                return RecommendedSettingsProfile;
            }

            return _profileViewModels.Where(x => x.Identifier == id).FirstOrDefault();
        }

        /// <summary>
        /// Rebuilds the profile list under the shared lock. It remembers and clears the selection,
        /// creates and initializes a view model per profile, marks the active one and sorts
        /// optimized profiles first. Then it converts an old default profile, makes sure a profile
        /// is active and picks a selection. Callers that look up new profiles by identifier depend
        /// on this rebuild having finished.
        /// </summary>
        private async Task RefreshAvailableProfiles()
        {
            try
            {
                await _locker.LockAsync(async () =>
                {
                    // Bindings see an empty list until AddRange runs after all the view models
                    // have been built.
                    _profileViewModels.Clear();

                    var lastSelectedProfileId = -1;
                    if (SelectedProfile != null)
                    {
                        lastSelectedProfileId = SelectedProfile.Identifier;
                        // Clearing the selection through SelectProfileAsync runs the
                        // unsaved-changes prompt for the old profile before its view model is
                        // discarded.
                        await SelectProfileAsync(null);
                    }

                    int activeId = await GetActiveProfileIdAsync();

                    var allProfiles = new List<ProgramSettingsProfileViewModel>();

                    var metadata = await _programItem.GetAvailableProfilesAsync();
                    foreach (var meta in metadata)
                    {
                        var vm = new ProgramSettingsProfileViewModel(this, meta);
                        await vm.InitializeViewModelAsync();
                        // Exactly one profile is marked active when activeId matches an
                        // identifier; a negative activeId marks none, and EnsureActiveProfile
                        // handles that case.
                        vm.IsActive = meta.Identifier == activeId;

                        // Both branches add the view model, so the recommended profile is listed
                        // too. If several profiles have the optimized type, the last one becomes
                        // RecommendedSettingsProfile.
                        if (vm.ProfileType == SettingsProfileType.INTEL_OPTIMIZED)
                        {
                            RecommendedSettingsProfile = vm;
                            allProfiles.Add(vm);
                        }
                        else
                        {
                            allProfiles.Add(vm);
                        }
                    }

                    // OrderBy on the negated optimized flag sorts false before true, so optimized
                    // profiles come first and the rest keep the service's order.
                    // IsOldDefaultProfile depends on this ordering.
                    allProfiles = allProfiles.OrderBy(x => !x.IsIntelOptimizedProfile).ToList();
                    allProfiles = await CheckForOldDefaultProfiles(allProfiles);

                    _profileViewModels.AddRange(allProfiles);

                    // EnsureActiveProfile can activate, and therefore select, the default profile.
                    // That is why SelectedProfile is checked for null afterwards.
                    await EnsureActiveProfile();

                    if (SelectedProfile == null)
                    {
                        ProgramSettingsProfileViewModel toSelect;

                        // Priority order: the recommended profile when it is active, then the
                        // profile selected before the refresh (or the default when it is gone),
                        // then the first active profile. First throws if no profile is active, and
                        // the outer catch logs it.
                        if (IsRecommendedProfileActive)
                        {
                            toSelect = RecommendedSettingsProfile;
                        }
                        else if (lastSelectedProfileId != -1)
                        {
                            toSelect = FindSettingsProfileById(lastSelectedProfileId) ?? _profileViewModels.FirstOrDefault(x => x.ProfileType == SettingsProfileType.CUSTOM_DEFAULT);
                        }
                        else
                        {
                            toSelect = _profileViewModels.First(x => x.IsActive);
                        }

                        await SelectProfileAsync(toSelect);
                    }

                    // Broadcast after the rebuild so other views reload program data, followed by
                    // a notification for CustomProfiles.
                    ServiceLocator.GetService<IMessenger>().Send(new ProgramsChangedMessage());
                    SafeRaisePropertyChanged(() => CustomProfiles);                                         
                });
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<ProgramItemViewModel>(
                    $"{nameof(RefreshAvailableProfiles)}. Exception:" + ex.Message + ex.InnerException,
                    LogLevel.ERROR);
            }
        }

        /// <summary>
        /// Treats a user-created profile in the default slot (see IsOldDefaultProfile) as an old
        /// default. It replaces that profile with a view model of CUSTOM_DEFAULT type that keeps
        /// its identifier, name and active state, then saves it. At most one profile matches,
        /// because the slot is a single position. The list is then sorted with optimized profiles
        /// first and the default second.
        /// </summary>
        private async Task<List<ProgramSettingsProfileViewModel>> CheckForOldDefaultProfiles(List<ProgramSettingsProfileViewModel> allProfiles)
        {
            // newProfileList starts as the same list object, so the Remove and Add below also
            // change the caller's list before the sorted copy is returned.
            var newProfileList = allProfiles;
            ProgramSettingsProfileViewModel oldProfile = null, newProfile = null;
            oldProfile = null;

            foreach (var profile in allProfiles)
            {
                if (IsOldDefaultProfile(allProfiles, profile.Identifier) && profile.ProfileType == SettingsProfileType.USER_CREATED)
                {
                    // The replacement's settings model is retyped as CUSTOM_DEFAULT on the next
                    // line, so that saving it stores the new type along with the settings.
                    newProfile = new ProgramSettingsProfileViewModel(profile.ProgramItemViewModel, new SettingsProfileMetadata(profile.Identifier, SettingsProfileType.CUSTOM_DEFAULT, profile.Name));
                    await newProfile.InitializeViewModelAsync();
                    ((SettingContainer)(object)newProfile.AdvancedSettings.Model).Type = SettingsProfileType.CUSTOM_DEFAULT;
                    newProfile.IsActive = profile.IsActive;
                    oldProfile = profile;
                }
            }

            if (oldProfile != null)
            {
                // Remove and Add put the replacement at the end; the ThenBy sort below moves it
                // back. For example, with recommended R, [R, A(user), B] becomes [R, A', B].
                allProfiles.Remove(oldProfile);
                allProfiles.Add(newProfile);
                // Saving goes through SaveChangesAsync, which runs the apply as a task and
                // broadcasts ProgramsChangedMessage when it succeeds.
                await SaveChangesAsync(newProfile).ConfigureAwait(false);
                await _programItem.GetAvailableProfilesAsync().ConfigureAwait(false);
                newProfileList = allProfiles.OrderBy(x => !x.IsIntelOptimizedProfile).ThenBy(x => !(x.ProfileType == SettingsProfileType.CUSTOM_DEFAULT)).ToList();
            }

            return await Task.FromResult(newProfileList);

        }

        /// <summary>
        /// A negative active identifier means the program has no active profile, so the default
        /// profile is activated. Otherwise only the IsActive flags are brought in line with the
        /// service.
        /// </summary>
        private async Task EnsureActiveProfile()
        {
            try
            {
                int profileId = await GetActiveProfileIdAsync();

                if (profileId < 0)
                {
                    await ActivateDefaultProfile();
                }
                else
                {
                    await RefreshActiveProfileState();
                }
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<ProgramItemViewModel>(
                    $"{nameof(EnsureActiveProfile)}. Exception:" + ex.Message + ex.InnerException,
                    LogLevel.ERROR);
            }
        }

        /// <summary>
        /// Does nothing on an empty list. If no profile has the default type, FirstOrDefault passes
        /// null and ActivateProfileAsync logs the resulting exception.
        /// </summary>
        private async Task ActivateDefaultProfile()
        {
            try
            {
                if (_profileViewModels.Count > 0)
                {
                    await ActivateProfileAsync(_profileViewModels.FirstOrDefault(x => x.ProfileType == SettingsProfileType.CUSTOM_DEFAULT));
                }
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<ProgramItemViewModel>(
                    "ActivateCustomProfile. Exception:" + ex.Message + ex.InnerException,
                    LogLevel.ERROR);
            }
        }

        /// <summary>
        /// Re-reads the active identifier and sets IsActive on the recommended profile and on every
        /// listed profile, then broadcasts the change. If a recommended activation was requested
        /// but that profile is not active, it shows the error dialog and restores the earlier
        /// selection. For example, when the driver reports failure while Default stays active,
        /// Default is reselected and the flag is cleared after the dialog closes.
        /// </summary>
        private async Task RefreshActiveProfileState()
        {
            try
            {
                int activeId = await GetActiveProfileIdAsync();

                if (_recommendedProfile != null)
                {
                    _recommendedProfile.IsActive = _recommendedProfile.Identifier == activeId;
                }

                foreach (var profile in _profileViewModels)
                {
                    profile.IsActive = profile.Identifier == activeId;
                }

                ServiceLocator.GetService<IMessenger>().Send(new ProgramsChangedMessage());                

                if (_hasOptimizationClicked && IsRecommendedProfileActive != true)
                {
                    ShowErrorMessage();
                    // Goes through the private setter, so the reselection runs as an unawaited
                    // SelectProfileAsync; a null _oldProfile clears the selection.
                    SelectedProfile = _oldProfile;
                }

                SafeRaisePropertyChanged(() => IsRecommendedProfileActive);
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<ProgramItemViewModel>(
                    $"{nameof(RefreshActiveProfileState)}. Exception:" + ex.Message + ex.InnerException,
                    LogLevel.ERROR);
            }
        }

        /// <summary>
        /// The default slot is index 0 when no recommended profile exists and index 1 when one
        /// does, which assumes the list is already sorted with the optimized profile first. For
        /// example, with [R, X(id 9)] and R recommended, an id of 9 returns true. A null or shorter
        /// list returns false.
        /// </summary>
        private bool IsOldDefaultProfile(List<ProgramSettingsProfileViewModel> list, int id)
        {
            if (list != null)
            {
                if ((list.Count > 0 && id == list[0].Identifier && _recommendedProfile == null) ||
                    (list.Count > 1 && id == list[1].Identifier && _recommendedProfile != null))
                {
                    return true;
                }
            }

            return false;
        }
    }
}

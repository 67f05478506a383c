using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;

using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using GalaSoft.MvvmLight.Views;

using Nito.Mvvm;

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

using ML.CommonLibrary.Model.Bridge;
using ML.CommonLibrary.Model.Game;
using ML.CommonLibrary.Model.Telemetry;

using ML.CommonLibrary.Logging;

namespace MIVOVEX.Core.ViewModel.Home
{
    /// <summary>
    /// Represents a program in the grid in the home controller.
    /// </summary>
    public class ProgamItemViewModel : AsyncBaseViewModel
    {
        public CustomUISettings CustomSettings;
        private readonly CustomObservableCollection<ProgamSettingsProfileViewModel> _profileViewModels;
        private readonly IProgramMetadata _programMetadata;
        private readonly FeatureImageViewModel _imageLargeTileVM;
        private ProgamSettingsProfileViewModel _oldProfile;
        private IProgramItem _programItem;
        private ProgamSettingsProfileViewModel _selectedProfile;
        private ProgamSettingsProfileViewModel _recommendedProfile;
        private bool _hasOptimizationClicked;

        /// <summary>
        /// Initializes a new instance of the <see cref="ProgamItemViewModel"/> class.
        /// </summary>
        public ProgamItemViewModel(IProgramMetadata meta)
        {
            try
            {
                // The throw is caught by the catch below, so a null argument only produces a log
                // entry and an object with no commands.
                if (meta == null)
                {
                    LoggingServices.Instance.WriteLine<ProgamItemViewModel>(nameof(ProgamItemViewModel) + ". " + "Null value", LogLevel.Error, null);
                    throw new ArgumentNullException(nameof(meta));
                }

                CustomSettings = CustomUISettings.Instance;
                _programMetadata = meta;
                _profileViewModels = new CustomObservableCollection<ProgamSettingsProfileViewModel>();
                _imageLargeTileVM = new FeatureImageViewModel(_programMetadata.LargeTileImage);

                OpenDetailsCommand = new RelayCommand(InvokeOpenDetail);
                CreateProfileCommand = new AsyncCommand(CreateProfileAsync);
                DeleteProfileCommand = new AsyncCommand(async (x) => await DeleteProfileAsync((ProgamSettingsProfileViewModel)x));
                SelectProfileCommand = new AsyncCommand(async (x) => await SelectProfileAsync((ProgamSettingsProfileViewModel)x));
                SaveChangesCommand = new AsyncCommand(async (x) => await SaveChangesAsync((ProgamSettingsProfileViewModel)x));
                SaveAsChangesCommand = new AsyncCommand(async (x) => await SaveAsChangesAsync((ProgamSettingsProfileViewModel)x));
                RevertChangesCommand = new RelayCommand<ProgamSettingsProfileViewModel>((x) => RevertChanges(x));
                ActivateProfileCommand = new AsyncCommand(async (x) => await ActivateProfileAsync((ProgamSettingsProfileViewModel)x));
                DuplicateProfileCommand = new AsyncCommand(async (x) => await DuplicateProfileAsync((ProgamSettingsProfileViewModel)x));
                ChangeLocationCommand = new AsyncCommand(ChangeLocationAsync);
                RemoveProgramCommand = new AsyncCommand(RemoveProgramAsync);
                ResetToOriginalSettingsCommand = new AsyncCommand(ResetToOriginalSettingsAsync);
                ActivateRecommendedProfileCommand = new RelayCommand(DisableRecommendedSettings);
                LaunchProgramCommand = new AsyncCommand(LaunchProgramAsync);
                EditGameOverlaySettingsCommand = new AsyncCommand(EditGameOverlaySettingsAsync);
                OpenOverwolfCommand = new AsyncCommand(OpenOverwolfAsync);
                OpenExternalGameSettingsCommand = new AsyncCommand(OpenExternalGameSettingsAsync);
                TitanSDKCommand = new AsyncCommand(ProcessTitanSDKCommand);
            }
            catch (Exception)
            {
                // Any failure during construction is only logged, so the object can exist with
                // null fields and commands.
                LoggingServices.Instance.WriteLine<ProgamItemViewModel>(nameof(ProgamItemViewModel), LogLevel.Error, null);
            }
        }
        public string ProgramSettings_Button_Back { get => TranslatedText.FromId(TranslationId.ProgramSettings_Button_Back).Text; }
        public string ProgramSettings_Menu_ChangeLocation { get => TranslatedText.FromId(TranslationId.ProgramSettings_Menu_ChangeLocation).Text; }
        public string ProgramSettings_Menu_Remove { get => TranslatedText.FromId(TranslationId.ProgramSettings_Menu_Remove).Text; }
        public string ProgramSettings_Menu_ResetSettings { get => TranslatedText.FromId(TranslationId.ProgramSettings_Menu_ResetSettings).Text; }
        public string ProgramSettings_Menu_Overwolf { get => TranslatedText.FromId(TranslationId.ProgramSettings_Menu_Overwolf).Text; }
        public string ProgramSettings_Menu_TitanSDK { get => TranslatedText.FromId(TranslationId.ProgramSettings_Menu_TitanSDK).Text; }
        public string ProgramSettings_Menu_GameOverlay { get => TranslatedText.FromId(TranslationId.ProgramSettings_Menu_GameOverlay).Text; }
        public string ProgramSettings_Launch_Button { get => TranslatedText.FromId(TranslationId.ProgramSettings_Launch_Button).Text; }
        public string ProgramSettings_ActiveOptimization_Title { get => TranslatedText.FromId(TranslationId.ProgramSettings_ActiveOptimization_Title).Text; }
        public string ProgramSettings_LastOpened_Title { get => TranslatedText.FromId(TranslationId.ProgramSettings_LastOpened_Title).Text; }
        public string ProgramSettings_Button_ViewGamePlaySettings { get => TranslatedText.FromId(TranslationId.ProgramSettings_Button_ViewGamePlaySettings).Text; }
        public string ProgramSettings_Recommended_Title { get => TranslatedText.FromId(TranslationId.ProgramSettings_Recommended_Title).Text; }
        public string ProgramSettings_Recommended_Details { get => TranslatedText.FromId(TranslationId.ProgramSettings_Recommended_Details).Text; }
        public string ProgramSettings_CreateCustomProfile_Title { get => TranslatedText.FromId(TranslationId.ProgramSettings_CreateCustomProfile_Title).Text; }
        public string ProgramSettings_Profiles_Title { get => TranslatedText.FromId(TranslationId.ProgramSettings_Profiles_Title).Text; }
        public string ProgramSettings_Button_CreateCustomProfile { get => TranslatedText.FromId(TranslationId.ProgramSettings_Button_CreateCustomProfile).Text; }
        public string ProgramSettings_Profile_Active_Title { get => TranslatedText.FromId(TranslationId.ProgramSettings_Profile_Active_Title).Text; }
        public string ProgramSettings_AdvancedSettings_Title { get => TranslatedText.FromId(TranslationId.ProgramSettings_AdvancedSettings_Title).Text; }
        public string ProgramSettings_Intel_Optimization_Active_Tooltip { get => TranslatedText.FromId(TranslationId.ProgramSettings_Intel_Optimization_Active_Tooltip).Text; }
        public string ProgramSettings_Save_Confirm_Message { get => TranslatedText.FromId(TranslationId.ProgramSettings_Save_Confirm_Message).Text; }
        public string ProgramSettings_Save_Confirm_Button { get => TranslatedText.FromId(TranslationId.ProgramSettings_Save_Confirm_Button).Text; }
        public string ProgramSettings_Save_As_Confirm_Button { get => TranslatedText.FromId(TranslationId.ProgramSettings_Save_As_Confirm_Button).Text; }
        public string ProgramSettings_Save_Cancel_Button { get => TranslatedText.FromId(TranslationId.ProgramSettings_Save_Cancel_Button).Text; }

        /// <summary>
        /// Gets the game's unique identifier across all installations.
        /// </summary>
        public int Identifier
        {
            get { return _programMetadata.Identifier; }
        }

        /// <summary>
        /// Gets the name of the program being optimized.
        /// </summary>
        public string Title
        {
            get { return _programMetadata.Name; }
        }

        /// <summary>
        /// Gets the type of the program being optimized.
        /// </summary>
        public ProgramType ProgramType
        {
            get { return _programMetadata.ProgramType; }
        }

        /// <summary>
        /// Gets the name of the active optimization profile.
        /// </summary>
        public string ActiveOptimizationName
        {
            get { return _programMetadata.ActiveOptimizationName; }
        }

        /// <summary>
        /// Gets the last time the program has been opened.
        /// </summary>
        public string ProgramSettingLastOpened
        {
            get { return DateUtil.TimeAgo(_programMetadata.RecentTimeStamp); }
        }

        /// <summary>
        /// Gets a value indicating whether the active optimization profile is tuned by Intel.
        /// </summary>
        public bool IsIntelOptimzationActive
        {
            get { return _programMetadata.IsIntelOptimizationActive; }
        }

        /// <summary>
        /// Gets a value indicating whether the showCollapse settings is available.
        /// </summary>
        public bool HasExternalGameSettings
        {
            get
            {
                // Needs the view model to be initialized first: _programItem is set only in
                // OnInitializeViewModelAsync.
                if (_programItem.IsOptimizable())
                     return true;
                else
                    return false;
            }
        }

        /// <summary>
        /// Gets the ViewModel for the LargeTile feature image.
        /// </summary>
        public FeatureImageViewModel LargeTileImage
        {
            get { return _imageLargeTileVM; }
        }

        /// <summary>
        /// Gets a collection of all profiles available for this program.
        /// </summary>
        public ObservableCollection<ProgamSettingsProfileViewModel> CustomProfiles
        {
            get { return _profileViewModels; }
        }

        /// <summary>
        /// Gets the currently selected profile to edit.
        /// </summary>
        public ProgamSettingsProfileViewModel SelectedProfile
        {
            get { return _selectedProfile; }
            // Starting the selection is fire-and-forget, so SelectedProfile still returns the old
            // value right after assignment; SelectProfileAsync raises the change when done.
            private set { SelectProfileAsync(value).Forget(); }
        }

        /// <summary>
        /// Gets the Intel recommended profile if available.
        /// </summary>
        public ProgamSettingsProfileViewModel RecommendedSettingsProfile
        {
            get { return _recommendedProfile; }
            private set
            {
                if (_recommendedProfile != value)
                {
                    _recommendedProfile = value;
                    // Initialization is not awaited, so the recommended profile can be exposed
                    // before its settings have loaded.
                    if (_recommendedProfile != null)
                        _recommendedProfile.InitializeViewModelAsync().Forget();
                    SafeRaisePropertyChanged(nameof(RecommendedSettingsProfile));
                    SafeRaisePropertyChanged(nameof(IsRecommendedProfileActive));
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the Recommended Settings Profile is active.
        /// </summary>
        public bool IsRecommendedProfileActive
        {
            get { return _recommendedProfile != null && _recommendedProfile.IsActive; }
            set
            {
                if (value == true)
                {
                    if (_recommendedProfile != null)
                    {
                        // Save the previous profile
                        _oldProfile = SelectedProfile;
                        // Set the flag to activating
                        _hasOptimizationClicked = true;
                        // Not awaited, so the property change raised below reports the state
                        // before activation has finished; RefreshActiveProfileState raises it
                        // again once the active id is known.
                        ActivateProfileAsync(_recommendedProfile).Forget();
                    }
                }
                else
                {
                    // Profile has not been clicked
                    _hasOptimizationClicked = false;

                    // Turning the toggle off activates the first custom profile in the list, not
                    // the profile that was active before the recommended one.
                    ActivateCustomProfile().Forget();
                }

                SafeRaisePropertyChanged(nameof(IsRecommendedProfileActive));
            }
        }

        /// <summary>
        /// Gets a command called when the program is selected.
        /// </summary>
        public ICommand OpenDetailsCommand { get; }

        /// <summary>
        /// Add a new settings profile youser can use when customizing this program.
        /// </summary>
        public ICommand CreateProfileCommand { get; }

        /// <summary>
        /// Removes a settings profile from the list of possible profiles when
        /// customizing this program.
        /// </summary>
        public ICommand DeleteProfileCommand { get; }

        /// <summary>
        /// Selects the profile to be copied.
        /// </summary>
        public ICommand SelectProfileCommand { get; }

        /// <summary>
        /// Saves changes made to the selected profile.
        /// </summary>
        public ICommand SaveChangesCommand { get; }

        /// <summary>
        /// Saves As changes made to the selected profile.
        /// </summary>
        public ICommand SaveAsChangesCommand { get; }

        /// <summary>
        /// Reverts any unsaved changes made since the last save.
        /// </summary>
        public ICommand RevertChangesCommand { get; }

        /// <summary>
        /// Activates the provided settings profile as the active profile for this program.
        /// </summary>
        public ICommand ActivateProfileCommand { get; }

        /// <summary>
        /// Activates the provided settings profile as the active profile for this program.
        /// </summary>
        public ICommand ActivateRecommendedProfileCommand { get; }

        /// <summary>
        /// Duplicates the provided settings profile and creates a new custom profile on the system.
        /// </summary>
        public ICommand DuplicateProfileCommand { get; }

        /// <summary>
        /// Gets the command called when the user asks to change the program's path.
        /// </summary>
        public ICommand ChangeLocationCommand { get; }

        /// <summary>
        /// Gets the command called when the user asks to remove the program from the library.
        /// </summary>
        public ICommand RemoveProgramCommand { get; }

        /// <summary>
        /// Gets the command called when the user asks to reset all settings to the recommended settings.
        /// </summary>
        public ICommand ResetToOriginalSettingsCommand { get; }

        /// <summary>
        /// Gets the command called when the user asks to launch the game.
        /// </summary>
        public ICommand LaunchProgramCommand { get; }

        /// <summary>
        /// Gets the command called when the user asks to edit the overlay settings for this game.
        /// </summary>
        public ICommand EditGameOverlaySettingsCommand { get; }

        /// <summary>
        /// Gets the command called when the user asks to open overwolf.
        /// </summary>
        public ICommand OpenOverwolfCommand { get; }

        /// <summary>
        /// Gets the command called when the user asks to open the main game settings page of external app.
        /// </summary>
        public ICommand OpenExternalGameSettingsCommand { get; }

        /// <summary>
        /// Gets the command called when the user asks to open the TitanSDK.
        /// </summary>
        public ICommand TitanSDKCommand { get; }

        /// <summary>
        /// Renames the settings profile with given identifier.
        /// </summary>
        public async Task<bool> RenameProfileAsync(ProgamSettingsProfileViewModel profile, string newName)
        {
            bool result;
            try
            {
                if (profile == null)
                {
                    LoggingServices.Instance.WriteLine<ProgamItemViewModel>("RenameProfileAsync. Null value", LogLevel.Error, null);
                    throw new ArgumentNullException(nameof(profile));
                }

                // Returns false for a null profile or any service error; the caller gets no
                // reason.
                result = await _programItem.RenameProfileAsync(profile.Identifier, newName);
            }
            catch (Exception x)
            {
                LoggingServices.Instance.WriteLine<ProgamItemViewModel>("RenameProfileAsync. Exception:" + x.Message + x.InnerException, LogLevel.Error, null);
                return await Task.FromResult(false);
            }
            return result;
        }

        /// <summary>
        /// Reverts all changes made any unsaved to the targeted profile.
        /// </summary>
        public void RevertChanges(ProgamSettingsProfileViewModel profile)
        {
            try
            {
                if (profile == null)
                {
                    LoggingServices.Instance.WriteLine<ProgamItemViewModel>("RevertChanges. Null value", LogLevel.Error, null);
                    throw new ArgumentNullException(nameof(profile));
                }

                GetService<ITelemetryService>().WriteEvent(TelemetryTypeID.Click, "Games_Revert_Changes_Profile").Forget();

                // Both setting groups are reverted together so the profile has no half-kept edits.
                profile.CustomSettings.RevertChanges();
                profile.AdvancedSettings.RevertChanges();
            }
            catch (Exception e)
            {
                LoggingServices.Instance.WriteLine<ProgamItemViewModel>("RevertChanges. Exception:" + e.Message + e.InnerException, LogLevel.Error, null);
            }
        }

        /// <summary>
        /// Check the validity of the target profile
        /// </summary>
        public async Task CheckSelectedProfileModifications()
        {
            try
            {
                ProgamSettingsProfileViewModel profile = SelectedProfile;
                // Only prompts when the profile reports modifications; declining leaves the edits
                // in place.
                if (profile != null && profile.IsModified)
                {
                    bool result = await Dialogs.ShowMessage(TranslationId.ProgramSettings_Save_Confirm_Message, TranslationId.ProgramSettings_Save_Title, TranslationId.ProgramSettings_Save_Confirm_Button, TranslationId.MessageBox_Button_No);
                    if (result)
                    {
                        // We should save all pending changes
                        await SaveChangesAsync(profile);
                    }
                }
            }
            catch (Exception e)
            {
                LoggingServices.Instance.WriteLine<ProgamItemViewModel>("CheckSelectedProfileModifications. Exception:" + e.Message + e.InnerException, LogLevel.Error, null);
            }
        }

        /// <summary>
        /// Gets the current profile settings for the profile with given identifier.
        /// </summary>
        internal async Task<IProgramSettings> GetProfileSettingsAsync(int profileId)
        {
            IProgramSettings result = await _programItem.GetProfileSettingsAsync(profileId);
            return result;
        }

        /// <summary>
        /// Initializes the ViewModel and potentially obtains required data.
        /// </summary>
        protected override async Task OnInitializeViewModelAsync()
        {
            try
            {
                // _programItem comes only from here; commands and properties that use it throw if
                // used before this completes, and their catches turn that into a log entry.
                _programItem = await GetService<IProgramService>().GetProgramAsync(Identifier);
                // The profile refresh runs under the shared task indicator with the Activating
                // status.
                await GetService<TasksViewModel>().BeginTask(RefreshAvailableProfiles(), TranslationId.TaskStatus_Activating, TaskType.Activating);
            }
            catch (Exception e)
            {
                LoggingServices.Instance.WriteLine<ProgamItemViewModel>("OnInitializeViewModelAsync. Exception:" + e.Message + e.InnerException, LogLevel.Error, null);
            }
        }

        /// <summary>
        /// Shows the Error Message
        /// </summary>
        private async void ShowErrorMessage()
        {
            await Dialogs.ShowMessage(TranslationId.ProgramSettings_Optimization_Apply_Error_Details, TranslationId.ProgramSettings_Optimization_Apply_Error_Title);

            // Cleared only after the dialog closes, so the failure check in
            // RefreshActiveProfileState stays armed while the message is showing.
            _hasOptimizationClicked = false;
        }

        /// <summary>
        /// Called when the program is selected and indicates the selection should change to this program.
        /// </summary>
        private void InvokeOpenDetail()
        {
            try
            {
                ServiceLocator.GetService<IMessenger>().Send(new OpenApplicationDetailMessage(this));
            }
            catch (Exception e)
            {
                LoggingServices.Instance.WriteLine<ProgamItemViewModel>("InvokeOpenDetail. Exception:" + e.Message + e.InnerException, LogLevel.Error, null);
            }
        }

        /// <summary>
        /// Saves any pending changes to the profile.
        /// </summary>
        private async Task SaveChangesAsync(ProgamSettingsProfileViewModel profile)
        {
            try
            {
                GetService<ITelemetryService>().WriteEvent(TelemetryTypeID.Click, "Games_Save_Profile").Forget();

                // Save the settings
                Task<bool> task = profile.AdvancedSettings.ApplySettingsAsync();
                // The task is awaited through BeginTask, so reading Result below does not block;
                // if BeginTask does not await it, Result blocks and wraps exceptions.
                await GetService<TasksViewModel>().BeginTask(task, TranslatedText.FromId(TranslationId.TaskStatus_Saving), TaskType.Saving, TimeSpan.FromSeconds(0.0));

                // Reset Change Flag
                if (task.Result)
                {
                    // Modification flags are cleared only when the apply reports success, so a
                    // failed save still counts as unsaved.
                    profile.CustomSettings.ClearModificationState();
                    profile.AdvancedSettings.ClearModificationState();
                    ServiceLocator.GetService<IMessenger>().Send(new ProgramsChangedMessage());
                }
            }
            catch (Exception e)
            {
                LoggingServices.Instance.WriteLine<ProgamItemViewModel>("SaveChangesAsync. Exception:" + e.Message + e.InnerException, LogLevel.Error, null);
            }
        }

        /// <summary>
        /// Saves the current profile as a new profile.
        /// </summary>
        private async Task SaveAsChangesAsync(ProgamSettingsProfileViewModel profile)
        {
            try
            {
                GetService<ITelemetryService>().WriteEvent(TelemetryTypeID.Click, "Games_Save_As_Profile").Forget();

                // Also limits Save As, because it creates a new profile.
                bool flag = await CanCreateProfile();
                if (flag)
                {
                    IProgramSettings profileSettings = profile.AdvancedSettings.Model as IProgramSettings;
                    // Passes the edited settings model, so the new profile gets the unsaved edits
                    // while the source profile is reverted below.
                    ISettingContainer container = await _programItem.CreateSaveAsProfileAsync(FindUniqueProfileName(), profileSettings);

                    // Clear modification states
                    profile.CustomSettings.ClearModificationState();
                    profile.AdvancedSettings.ClearModificationState();

                    // Refresh the profile list if needed
                    await RefreshAvailableProfiles();

                    // Select the new profile
                    await SelectProfileAsync(FindSettingsProfileById(container.Identifier));


                    // Inform that we changed a program, so that
                    // the performance widget can update itself if needed
                    ServiceLocator.GetService<IMessenger>().Send(new ProgramsChangedMessage());
                }
                else
                {
                    await Dialogs.ShowMessage(TranslationId.MessageBox_Program_Profile_Create_Limit_Details, TranslationId.MessageBox_Program_Profile_Create_Title);
                }

                // Revert any pending changes
                profile.CustomSettings.RevertChanges();
                profile.AdvancedSettings.RevertChanges();
            }
            catch (Exception e)
            {
                LoggingServices.Instance.WriteLine<ProgamItemViewModel>("SaveAsChangesAsync. Exception:" + e.Message + e.InnerException, LogLevel.Error, null);
            }
        }

        /// <summary>
        /// Selects the provided settings profile as the active profile for
        /// this program.
        /// </summary>
        private async Task SelectProfileAsync(ProgamSettingsProfileViewModel profile)
        {
            ProgamSettingsProfileViewModel old = _selectedProfile;

            // Reselecting the same profile does nothing, including no property change.
            if (_selectedProfile != profile)
            {
                try
                {
                    if (old != null)
                    {
                        // The save prompt uses SelectedProfile, which is still the old profile
                        // here, so unsaved edits are offered for saving before the switch.
                        await CheckSelectedProfileModifications();
                        old.SetSelected(false);
                    }

                    _selectedProfile = profile;

                    if (_selectedProfile != null)
                    {
                        _selectedProfile.SetSelected(true);
                        // Selection is set and flagged before loading, so observers can see a
                        // profile whose settings are not yet loaded.
                        await _selectedProfile.InitializeViewModelAsync();
                    }
                }
                catch (Exception e)
                {
                    LoggingServices.Instance.WriteLine<ProgamItemViewModel>("SelectProfileAsync. Exception:" + e.Message + e.InnerException, LogLevel.Error, null);
                }
                finally
                {
                    // Raised in finally so bindings update even if the save prompt or
                    // initialization throws.
                    SafeRaisePropertyChanged(nameof(SelectedProfile));
                }
            }
        }

        /// <summary>
        /// Duplicates the provided settings profile and creates a new custom profile on the system.
        /// </summary>
        private async Task DuplicateProfileAsync(ProgamSettingsProfileViewModel profile)
        {
            try
            {
                bool flag = await CanCreateProfile();
                if (flag)
                {
                    GetService<ITelemetryService>().WriteEvent(TelemetryTypeID.Click, "Games_Duplicate_Profile").Forget();

                    // Duplicating copies the current model with any unsaved edits, not just the
                    // saved settings.
                    IProgramSettings profileSettings = profile.AdvancedSettings.Model as IProgramSettings;
                    ISettingContainer container = await _programItem.CreateSaveAsProfileAsync(FindUniqueProfileName(), profileSettings);

                    // Clear modification states
                    profile.CustomSettings.ClearModificationState();
                    profile.AdvancedSettings.ClearModificationState();

                    // Refresh the profile list if needed
                    await RefreshAvailableProfiles();

                    // Select the new profile
                    await SelectProfileAsync(FindSettingsProfileById(container.Identifier));

                    // Inform that we changed a program, so that
                    // the performance widget can update itself if needed
                    ServiceLocator.GetService<IMessenger>().Send(new ProgramsChangedMessage());
                }
                else
                {
                    await Dialogs.ShowMessage(TranslationId.MessageBox_Program_Profile_Create_Limit_Details, TranslationId.MessageBox_Program_Profile_Create_Title);
                }

                // Revert any pending changes
                profile.CustomSettings.RevertChanges();
                profile.AdvancedSettings.RevertChanges();
            }
            catch (Exception e)
            {
                LoggingServices.Instance.WriteLine<ProgamItemViewModel>("DuplicateProfileAsync. Exception:" + e.Message + e.InnerException, LogLevel.Error, null);
            }
        }

        /// <summary>
        /// Disssable the intel optimazation settings and point back to the default settings.
        /// </summary>
        private void DisableRecommendedSettings()
        {
            IsRecommendedProfileActive = false;
        }

        /// <summary>
        /// Activates the provided settings profile as the active profile for
        /// this program.
        /// </summary>
        private async Task ActivateProfileAsync(ProgamSettingsProfileViewModel profile)
        {
            try
            {
                // The telemetry event records whether the optimization toggle was turned on; every
                // non-optimization profile counts as off.
                if (profile.ProfileType == ProfileType.Optimazation)
                {
                    GetService<ITelemetryService>().WriteEvent(TelemetryTypeID.Selector, "Games_OptimizationToggle_On").Forget();
                }
                else
                {
                    GetService<ITelemetryService>().WriteEvent(TelemetryTypeID.Selector, "Games_OptimizationToggle_Off").Forget();
                }

                IProgramService programService = GetService<IProgramService>();
                int activeId = await programService.GetActiveProgramSettingsProfileIdentifierAsync(Identifier);
                // When the profile is already active, the driver call is skipped and the profile
                // is only selected.
                if (activeId != profile.Identifier)
                {
                    // Runs under the shared task indicator with a zero duration argument;
                    // selection happens inside only if the driver reports success.
                    await GetService<TasksViewModel>().BeginTask(InternalActivateProfileAsync(profile), TranslatedText.FromId(TranslationId.TaskStatus_Activating), TaskType.Activating, TimeSpan.FromSeconds(0.0));
                }
                else
                {
                    await SelectProfileAsync(profile);
                }

                // Always re-reads the active id, so on a failed activation the view shows the real
                // state and the optimization failure check runs.
                await RefreshActiveProfileState();
            }
            catch (Exception e)
            {
                LoggingServices.Instance.WriteLine<ProgamItemViewModel>("ActivateProfileAsync. Exception:" + e.Message + e.InnerException, LogLevel.Error, null);
            }
        }

        /// <summary>
        /// Sets the identified profile as the active profile for this game and then activates the active
        /// program settings profile.
        /// </summary>
        /// <param name="profile">
        /// The program settings profile.
        /// </param>
        private async Task InternalActivateProfileAsync(ProgamSettingsProfileViewModel profile)
        {
            try
            {
                IProgramService programService = GetService<IProgramService>();
                int activeId = await programService.GetActiveProgramSettingsProfileIdentifierAsync(Identifier);
                // The active id read just above is not used; the call passes false as the third
                // argument.
                GameReturnValues result = await programService.SetActiveProgramSettingsProfileIdentifierAsync(Identifier, profile.Identifier, false);
                // On driver failure the selection stays unchanged and no message is shown here;
                // RefreshActiveProfileState reports only a failed recommended activation.
                if (result.DriverSuccess)
                {
                    await SelectProfileAsync(profile);
                }
            }
            catch (Exception e)
            {
                LoggingServices.Instance.WriteLine<ProgamItemViewModel>("InternalActivateProfileAsync. Exception:" + e.Message + e.InnerException, LogLevel.Error, null);
            }
        }

        /// <summary>
        /// Displays the dialog to change the current program location for the program.
        /// </summary>
        private async Task ChangeLocationAsync()
        {
            await Dialogs.ShowMessage("Place holder: ", "Place holder");
        }

        /// <summary>
        /// Removes the program from the library.
        /// </summary>
        private async Task RemoveProgramAsync()
        {
            try
            {
                GetService<ITelemetryService>().WriteEvent(TelemetryTypeID.Click, "Games_RemoveFromLibrary").Forget();

                IProgramService programService = GetService<IProgramService>();
                TasksViewModel taskVM = GetService<TasksViewModel>();
                bool result = await Dialogs.ShowMessage(TranslationId.MessageBox_Program_Delete_Confirm_Details, TranslationId.MessageBox_Program_Delete_Title, TranslationId.MessageBox_Button_Yes, TranslationId.MessageBox_Button_No);
                if (result)
                {
                    Task<bool> work = programService.RemoveProgramsAsync(new[] { _programMetadata });
                    await taskVM.BeginTask(work, TranslationId.TaskStatus_Removing, TaskType.Saving);
                    // The page is left only after a successful removal, because this view model
                    // then refers to a program no longer in the library.
                    if (work.Result)
                    {
                        GetService<INavigationService>().NavigateTo("Home");

                        // Inform that we changed a program, so that
                        // the performance widget can update itself if needed
                        ServiceLocator.GetService<IMessenger>().Send(new ProgramsChangedMessage());
                    }
                }
            }
            catch (Exception e)
            {
                LoggingServices.Instance.WriteLine<ProgamItemViewModel>("RemoveProgramAsync. Exception:" + e.Message + e.InnerException, LogLevel.Error, null);
            }
        }

        /// <summary>
        /// Resets all profiles except for the default profile.
        /// </summary>
        private async Task ResetToOriginalSettingsAsync()
        {
            try
            {
                // Disarms the optimization failure check so resetting does not report a
                // recommended activation failure.
                if (_hasOptimizationClicked)
                {
                    _hasOptimizationClicked = false;
                }

                GetService<ITelemetryService>().WriteEvent(TelemetryTypeID.Click, "Games_Restore_ToOriginal_Settings").Forget();

                TasksViewModel taskVM = GetService<TasksViewModel>();
                bool result = await Dialogs.ShowMessage(TranslationId.MessageBox_Program_Profile_Reset_Confirm_Details, TranslationId.MessageBox_Program_Profile_Reset_Title, TranslationId.MessageBox_Button_Yes, TranslationId.MessageBox_Button_No);
                if (result)
                {
                    Task<bool> work = _programItem.ResetToOriginalSettingsAsync();
                    await taskVM.BeginTask(work, TranslationId.TaskStatus_Removing, TaskType.Saving);
                    // Reuses the delete-failed message for a failed reset.
                    if (!work.Result)
                    {
                        await Dialogs.ShowMessage(TranslationId.MessageBox_Program_Profile_Delete_Failed_Details, TranslationId.MessageBox_Program_Profile_Delete_Title);
                        return;
                    }

                    await RefreshAvailableProfiles();
                }
            }
            catch (Exception e)
            {
                LoggingServices.Instance.WriteLine<ProgamItemViewModel>("ResetToOriginalSettingsAsync. Exception:" + e.Message + e.InnerException, LogLevel.Error, null);
            }
        }

        /// <summary>
        /// Launch the installed program
        /// </summary>
        private async Task LaunchProgramAsync()
        {
            try
            {
                GetService<ITelemetryService>().WriteEvent(TelemetryTypeID.Click, "Games_Launch_Program").Forget();

                bool result1 = await _programItem.GetLaunchGamePathAsync();
                // The returned flag counts as whether the game could be launched; on failure
                // nobody else is notified.
                if (!result1)
                {
                    await Dialogs.ShowMessage(TranslationId.MessageBox_Program_Launch_Failed_Details, TranslationId.MessageBox_Program_Launch_Title);
                    return;
                }

                // Inform that we changed a program, so that
                // the performance widget can update itself if needed
                ServiceLocator.GetService<IMessenger>().Send(new ProgramsChangedMessage());
            }
            catch (Exception e)
            {
                LoggingServices.Instance.WriteLine<ProgamItemViewModel>("LaunchProgramAsync. Exception:" + e.Message + e.InnerException, LogLevel.Error, null);
            }
        }

        /// <summary>
        /// Displays the dialog to edit the overlay settings for this game.
        /// </summary>
        private async Task EditGameOverlaySettingsAsync()
        {
            try
            {
                await Dialogs.GameOverlayDialogAsync();
            }
            catch (Exception e)
            {
                LoggingServices.Instance.WriteLine<ProgamItemViewModel>("EditGameOverlaySettingsAsync. Exception:" + e.Message + e.InnerException, LogLevel.Error, null);
            }
        }

        /// <summary>
        /// Launch the Overwolf application.
        /// </summary>
        private async Task OpenOverwolfAsync()
        {
            try
            {
                GetService<ITelemetryService>().WriteEvent(TelemetryTypeID.Click, "Games_OpenOverwolf").Forget();

                bool result = await _programItem.LaunchOverwolfAsync();
            }
            catch (Exception e)
            {
                LoggingServices.Instance.WriteLine<ProgamItemViewModel>("OpenOverwolfAsync. Exception:" + e.Message + e.InnerException, LogLevel.Error, null);
            }
        }

        /// <summary>
        /// Process TitanSDK command message.
        /// </summary>
        private async Task ProcessTitanSDKCommand()
        {
            try
            {
                TitanSDKPayload result = await _programItem.TitanSDKCommandAsync();
                // Throws if the payload or its command is null; the catch below only logs it.
                string command = result.sdkCommand.ToString();

                var dialog = new Windows.UI.Popups.MessageDialog(command);
                dialog.Title = command;
                dialog.Commands.Add(new Windows.UI.Popups.UICommand()
                {
                    Label = "Ok",
                    Id = 0
                });

                // ShowAsync is not awaited, so the command completes while the dialog is still
                // open, and errors after the dialog opens are not caught here.
                dialog.ShowAsync();
            }
            catch (Exception e)
            {
                LoggingServices.Instance.WriteLine<ProgamItemViewModel>("ProcessTitanSDKCommand. Exception:" + e.Message + e.InnerException, LogLevel.Error, null);
            }
        }

        /// <summary>
        /// Opens the game settings page of the external application.
        /// </summary>
        private async Task OpenExternalGameSettingsAsync()
        {
            try
            {
                GetService<ITelemetryService>().WriteEvent(TelemetryTypeID.Click, "Games_ViewGamePlay_Settings").Forget();

                bool result = await _programItem.OpenExternalGameSettingsAsync();
            }
            catch (Exception e)
            {
                LoggingServices.Instance.WriteLine<ProgamItemViewModel>("OpenExternalGameSettingsAsync. Exception:" + e.Message + e.InnerException, LogLevel.Error, null);
            }
        }

        /// <summary>
        /// Checks whether another profile can be created for this program.
        /// </summary>
        private async Task<bool> CanCreateProfile()
        {
            bool result = false;
            try
            {
                int count = _programItem.GetProgramCount();
                // The limit counts the recommended profile, so a program with one has one extra
                // slot: 6 versus 5. With count 5 and a recommended profile, one more can be
                // created; without one, creation is refused.
                int limit = _programItem.HasIntelOptimizedSetting() ? 6 : 5;
                result = count < limit;
            }
            catch (Exception e)
            {
                LoggingServices.Instance.WriteLine<ProgamItemViewModel>("CanCreateProfile. Exception:" + e.Message + e.InnerException, LogLevel.Error, null);
            }
            // The method has nothing to await; on an exception it returns false, which blocks
            // creation.
            bool falseResult = await Task.FromResult(result);
            return falseResult;
        }

        /// <summary>
        /// Add a new profile with the same settings as the activated one.
        /// </summary>
        private async Task CreateProfileAsync()
        {
            try
            {
                GetService<ITelemetryService>().WriteEvent(TelemetryTypeID.Click, "Games_CreateProfile").Forget();

                bool flag = await CanCreateProfile();
                if (flag)
                {
                    // False as the second argument is passed as given; the new profile is found by
                    // its returned id after the list is rebuilt.
                    IProgramSettings newProfile = await _programItem.CreateProfileAsync(FindUniqueProfileName(), false);
                    await RefreshAvailableProfiles();
                    await SelectProfileAsync(FindSettingsProfileById(newProfile.Identifier));

                    // Inform that we changed a program, so that
                    // the performance widget can update itself if needed
                    ServiceLocator.GetService<IMessenger>().Send(new ProgramsChangedMessage());
                }
                else
                {
                    await Dialogs.ShowMessage(TranslationId.MessageBox_Program_Profile_Create_Limit_Details, TranslationId.MessageBox_Program_Profile_Create_Title);
                }
            }
            catch (Exception e)
            {
                LoggingServices.Instance.WriteLine<ProgamItemViewModel>("CreateProfileAsync. Exception:" + e.Message + e.InnerException, LogLevel.Error, null);
            }
        }

        /// <summary>
        /// Finds a profile name that is unique.
        /// </summary>
        private string FindUniqueProfileName()
        {
            string name = null;
            try
            {
                string prefix = TranslatedText.FromId(TranslationId.ProgramSettings_Profile_DefaultName).Text;
                name = prefix;
                // Names are compared case-insensitively in the current culture, matching how users
                // see them. Only custom profiles are checked, not the recommended profile.
                List<string> existingNames = CustomProfiles.Select((x) => x.Name.ToLower(CultureInfo.CurrentCulture)).ToList();
                int index = 1;
                // With "Profile" and "Profile1" taken, the loop tries "Profile1", then returns
                // "Profile2". The suffix starts at 1, so the base name is never followed by "0".
                while (existingNames.Contains(name.ToLower(CultureInfo.CurrentCulture)))
                {
                    name = prefix + index;
                    index++;
                }
            }
            catch (Exception e)
            {
                LoggingServices.Instance.WriteLine<ProgamItemViewModel>("FindUniqueProfileName. Exception:" + e.Message + e.InnerException, LogLevel.Error, null);
            }
            // Null if the translation lookup throws, which is passed on to the create call.
            return name;
        }

        /// <summary>
        /// Deletes the specified profile from the accepted list of profiles.
        /// </summary>
        private async Task DeleteProfileAsync(ProgamSettingsProfileViewModel profile)
        {
            try
            {
                bool result = await Dialogs.ShowMessage(TranslationId.MessageBox_Program_Profile_Delete_Confirm_Details, TranslationId.MessageBox_Program_Profile_Delete_Title, TranslationId.MessageBox_Button_Yes, TranslationId.MessageBox_Button_No);
                if (result)
                {
                    GetService<ITelemetryService>().WriteEvent(TelemetryTypeID.Click, "Games_Delete_Profile").Forget();

                    TasksViewModel taskVM = GetService<TasksViewModel>();
                    // Deletion is confirmed before telemetry, so the event records only confirmed
                    // deletes.
                    Task<bool> work = _programItem.DeleteProfileAsync(profile.Identifier);
                    await taskVM.BeginTask(work, TranslationId.TaskStatus_Removing, TaskType.Saving);
                    // On failure the list is left as it was and the user is told; on success it is
                    // rebuilt, which also picks a new selection if the deleted profile was
                    // selected.
                    if (!work.Result)
                    {
                        await Dialogs.ShowMessage(TranslationId.MessageBox_Program_Profile_Delete_Failed_Details, TranslationId.MessageBox_Program_Profile_Delete_Title);
                        return;
                    }
                    await RefreshAvailableProfiles();
                }
            }
            catch (Exception e)
            {
                LoggingServices.Instance.WriteLine<ProgamItemViewModel>("DeleteProfileAsync. Exception:" + e.Message + e.InnerException, LogLevel.Error, null);
            }
        }

        /// <summary>
        /// Gets the active settings profile definition.
        /// </summary>
        private async Task<int> GetActiveProfileIdAsync()
        {
            int activeProfileId = await _programItem.GetActiveProfileIdentifierAsync();
            return activeProfileId;
        }

        /// <summary>
        /// Find the view model that corresponds to the specified profile identifier.
        /// </summary>
        private ProgamSettingsProfileViewModel FindSettingsProfileById(int id)
        {
            // The recommended profile is kept outside the list, so it is checked first.
            if (RecommendedSettingsProfile != null && RecommendedSettingsProfile.Identifier == id)
            {
                return RecommendedSettingsProfile;
            }
            return _profileViewModels.Where((x) => x.Identifier == id).FirstOrDefault();
        }

        /// <summary>
        /// Refreshes the list of available profiles.
        /// </summary>
        private async Task RefreshAvailableProfiles()
        {
            try
            {
                // The list is cleared before the previous selection is released, so
                // CheckSelectedProfileModifications may still prompt to save a profile that is no
                // longer in the list.
                _profileViewModels.Clear();
                int lastSelectedProfileId = -1;
                if (SelectedProfile != null)
                {
                    lastSelectedProfileId = SelectedProfile.Identifier;
                    // Deselecting first makes the old profile go through the unsaved-changes
                    // prompt and lets the rebuilt list pick a fresh selection below.
                    await SelectProfileAsync(null);
                }

                // Get active settings profile to know which view model to activate
                int activeId = await GetActiveProfileIdAsync();

                List<ProgamSettingsProfileViewModel> allProfiles = new List<ProgamSettingsProfileViewModel>();
                IEnumerable<SettingsProfileMetadata> allSettings = await _programItem.GetAvailableProfilesAsync();
                foreach (SettingsProfileMetadata meta in allSettings)
                {
                    // Inflate a view model for the given config
                    ProgamSettingsProfileViewModel vm = new ProgamSettingsProfileViewModel(this, meta);
                    await vm.InitializeViewModelAsync();
                    // An id that matches no profile leaves every IsActive false;
                    // EnsureActiveProfile only repairs negative ids.
                    vm.IsActive = meta.Identifier == activeId;

                    // Inflate a view model for the intel profiles if they exist
                    if (vm.ProfileType == ProfileType.Optimazation)
                    {
                        // At most one optimization profile is kept; if several are returned, the
                        // last one replaces the earlier ones and they are not listed. A
                        // recommended profile from an earlier refresh is not cleared when none is
                        // returned now.
                        RecommendedSettingsProfile = vm;
                    }
                    else
                    {
                        allProfiles.Add(vm);
                    }
                }
                _profileViewModels.AddRange(allProfiles);

                // Must run after the list is filled, because activating a fallback needs either
                // the recommended profile or the first custom profile.
                await EnsureActiveProfile();

                // If we still don't have a selected profile, try restoring to the previous profile or default back to the
                // active profile
                if (SelectedProfile == null)
                {
                    ProgamSettingsProfileViewModel selection;
                    // The order is recommended profile, then the previously selected id, then the
                    // active custom profile.
                    if (IsRecommendedProfileActive)
                    {
                        // First pick the intel recommended profile
                        selection = RecommendedSettingsProfile;
                    }
                    else if (lastSelectedProfileId != -1)
                    {
                        // Next pick the previously selected profile
                        selection = FindSettingsProfileById(lastSelectedProfileId) ?? _profileViewModels.FirstOrDefault();
                    }
                    else
                    {
                        // Just pick the active profile since we don't have anything else to show
                        selection = _profileViewModels.First((x) => x.IsActive);
                    }
                    await SelectProfileAsync(selection);
                }

                // Inform that we changed a program, so that
                // the performance widget can update itself if needed
                ServiceLocator.GetService<IMessenger>().Send(new ProgramsChangedMessage());
            }
            catch (Exception e)
            {
                LoggingServices.Instance.WriteLine<ProgamItemViewModel>("RefreshAvailableProfiles. Exception:" + e.Message + e.InnerException, LogLevel.Error, null);
            }
        }

        /// <summary>
        /// Compares the program's active profile id with the profiles that
        /// exist. If the active profile doesn't match any profile, the system's default
        /// profile is activated.
        /// </summary>
        private async Task EnsureActiveProfile()
        {
            try
            {
                // Get active settings profile to know which view model to activate
                int activeId = await GetActiveProfileIdAsync();
                // A negative active id is treated as having no active profile, the same sentinel
                // this class uses for "none selected" (-1).
                if (activeId < 0)
                {
                    if (_recommendedProfile != null)
                    {
                        // If we have an intel profile, activate it because
                        // it's the most informed choice
                        await ActivateProfileAsync(_recommendedProfile);
                    }
                    else
                    {
                        // Otherwise activate the first profile in the list because
                        // it's the operating system's default profile.
                        await ActivateCustomProfile();
                    }
                }

                await RefreshActiveProfileState();
            }
            catch (Exception e)
            {
                LoggingServices.Instance.WriteLine<ProgamItemViewModel>("EnsureActiveProfile. Exception:" + e.Message + e.InnerException, LogLevel.Error, null);
            }
        }

        /// <summary>
        /// Activate Custom Profile.
        /// </summary>
        private async Task ActivateCustomProfile()
        {
            try
            {
                // Get active settings profile to know which view model to activate
                int activeId = await GetActiveProfileIdAsync();

                if (_profileViewModels.Count >= 1)
                {
                    // The first profile in the list is taken as the default; with an empty list
                    // nothing is activated.
                    await ActivateProfileAsync(_profileViewModels.FirstOrDefault());
                }

                await RefreshActiveProfileState();
            }
            catch (Exception e)
            {
                LoggingServices.Instance.WriteLine<ProgamItemViewModel>("ActivateCustomProfile. Exception:" + e.Message + e.InnerException, LogLevel.Error, null);
            }
        }

        /// <summary>
        /// Updates which program settings profile is the active profile for this program.
        /// </summary>
        private async Task RefreshActiveProfileState()
        {
            try
            {
                // Get active settings profile to know which view model to activate
                int activeId = await GetActiveProfileIdAsync();

                // Update active profile for recommended profile
                if (_recommendedProfile != null)
                {
                    _recommendedProfile.IsActive = (_recommendedProfile.Identifier == activeId);
                }

                // Update active state for the other profiles
                foreach (ProgamSettingsProfileViewModel rsp in _profileViewModels)
                {
                    rsp.IsActive = (rsp.Identifier == activeId);
                }

                // Inform that we changed a program, so that
                // the performance widget can update itself if needed
                ServiceLocator.GetService<IMessenger>().Send(new ProgramsChangedMessage());

                // Runs after every activation; if the recommended toggle was set on but the
                // recommended profile did not end up active, the error is shown and the selection
                // goes back to the profile that was selected before the toggle. The flag stays set
                // until ShowErrorMessage finishes its dialog, so a second refresh in that window
                // can show the error again.
                if (_hasOptimizationClicked && !IsRecommendedProfileActive)
                {
                    // Not awaited: the method is async void, so the refresh continues while the
                    // dialog is open and exceptions from it are not caught here.
                    ShowErrorMessage();
                    // Goes through the property setter, which starts SelectProfileAsync without
                    // awaiting it, so the selection changes after this method returns.
                    SelectedProfile = _oldProfile;
                }
                else if (_hasOptimizationClicked)
                {
                    // The recommended profile is active, so the activation succeeded.
                    _hasOptimizationClicked = false;
                }

                SafeRaisePropertyChanged(nameof(IsRecommendedProfileActive));
            }
            catch (Exception e)
            {
                LoggingServices.Instance.WriteLine<ProgamItemViewModel>("RefreshActiveProfileState. Exception:" + e.Message + e.InnerException, LogLevel.Error, null);
            }
        }
    }
}

namespace MIVOVEX.Core.ViewModel.Home
{
    using MIVOVEX.Core.Model;
    using MIVOVEX.Core.Service.Localization;
    using MIVOVEX.Core.Service.Program;
    using MIVOVEX.Core.ViewModel.Common;
    using GalaSoft.MvvmLight.Command;
    using GalaSoft.MvvmLight.Ioc;
    using ML.CommonLibrary.Logging;
    using global::System;
    using global::System.ComponentModel;
    using global::System.Threading.Tasks;
    using global::System.Windows.Input;
    using Windows.UI.Xaml.Media;
    using Nito.Mvvm;
    using global::System.Linq;
    using ML.CommonLibrary.Model.Game;
    using ML.CommonLibrary.Model.Game.D3DModel;

    /// <summary>
    /// The view model for the program custom and settings profile.
    /// </summary>
    public class ProgramSettingsProfileViewModel : AsyncBaseViewModel
    {
        /// <summary>
        /// Shared singleton instance; TextColor reads the singleton directly rather than this
        /// field.
        /// </summary>
        public CustomUISettings CustomUISettings = CustomUISettings.Instance;

        /// <summary>
        /// The underlying program item view model.
        /// </summary>
        private readonly ProgramItemViewModel _programItemVM;

        /// <summary>
        /// The underlying profile metadata.
        /// </summary>
        private readonly SettingsProfileMetadata _profileMetadata;

        /// <summary>
        /// The underlying global environment settings.
        /// </summary>
        private IProgramSettings _settings;

        /// <summary>
        /// The custom settings container.
        /// </summary>
        private SettingContainerViewModel _customSettings;

        /// <summary>
        /// The advanced settings container.
        /// </summary>
        private SettingContainerViewModel _advancedSettings;

        /// <summary>
        /// Selection indicator.
        /// </summary>
        private bool _isSelected;

        /// <summary>
        /// Active profile indicator.
        /// </summary>
        private bool _isActive;

        /// <summary>
        /// Rename active indicator.
        /// </summary>
        private bool _isRenamingActive;

        /// <summary>
        /// The profile rename value.
        /// </summary>
        private string _renamingValue;

        /// <summary>
        /// Read-Only state of Profile/GameProfile/Global.
        /// </summary>
        private bool _isRemovable;

        /// <summary>
        /// Initializes a new instance of the <see cref="ProgramSettingsProfileViewModel"/> class.
        /// </summary>
        /// <param name="itemVm">The program item view model.</param>
        /// <param name="meta">The underlying program profile metadata.</param>
        public ProgramSettingsProfileViewModel(ProgramItemViewModel itemVm, SettingsProfileMetadata meta)
        {
            #region Parameter Validation.
            // Both arguments are required; each null case is logged before it throws, so the
            // failure appears in the log even if a caller swallows the exception.
            if (itemVm == null)
            {
                LoggingServices.Instance.WriteLine<ProgramSettingsProfileViewModel>("ProgramSettingsProfileViewModel. Item null value", LogLevel.Error);
                throw new ArgumentNullException(nameof(itemVm));
            }

            if (meta == null)
            {
                LoggingServices.Instance.WriteLine<ProgramSettingsProfileViewModel>("ProgramSettingsProfileViewModel. Meta null value", LogLevel.Error);
                throw new ArgumentNullException(nameof(meta));
            }
            #endregion

            // These references never change after construction; the settings and containers are
            // filled in later by OnInitializeViewModelAsync.
            _programItemVM = itemVm;
            _profileMetadata = meta;

            _isSelected = false;
            _isActive = false;
            _isRenamingActive = false;
            // Starts as removable; the getter still reports false for optimized, default or
            // selected profiles whatever this field holds.
            _isRemovable = true;
            _renamingValue = string.Empty;

            // commands.
            SaveChangesCommand = new AsyncCommand(SaveChangesAsync);
            SaveAsChangesCommand = new AsyncCommand(SaveAsChangesAsync);
            RevertChangesCommand = new RelayCommand(() => { RevertChanges(); });
            // Activate, duplicate and delete are shared with the owning item view model, so these
            // commands act through it and not on this instance alone.
            ActivateCommand = _programItemVM.ActivateProfileCommand;
            DuplicateCommand = _programItemVM.DuplicateProfileCommand;
            DeleteCommand = _programItemVM.DeleteProfileCommand;
            BeginRenameCommand = new AsyncCommand(BeginRenameAsync);
            EndRenameCommand = new AsyncCommand(EndRenameAsync);
            CancelRenameCommand = new AsyncCommand(CancelRenameAsync);

            // Register the GPU changed event
            this.GetService<GalaSoft.MvvmLight.Messaging.IMessenger>().Register<ProgramGPUChangedMessage>(this, OnNotifyGPUChangedMessage);
        }

        public void OnNotifyGPUChangedMessage(ProgramGPUChangedMessage msg)
        {
            // Raises a change for ProfileGPUUsage only; the value is computed fresh in the getter
            // each time it is read.
            SafeRaisePropertyChanged(nameof(ProfileGPUUsage));
        }

        #region Program Localized.

        /// <summary>
        /// Accessor for the program item view model.
        /// </summary>
        public ProgramItemViewModel ProgramItemViewModel => _programItemVM;
        public string ProgramSettings_Profile_Menu_Active =>
            TranslatedText.FromId(TranslationId.ProgramSettings_Profile_Menu_Active).Text;
        public string ProgramSettings_Profile_Menu_Duplicate =>
            TranslatedText.FromId(TranslationId.ProgramSettings_Profile_Menu_Duplicate).Text;
        public string ProgramSettings_Profile_Menu_Rename =>
            TranslatedText.FromId(TranslationId.ProgramSettings_Profile_Menu_Rename).Text;
        public string ProgramSettings_Profile_Menu_Remove =>
            TranslatedText.FromId(TranslationId.ProgramSettings_Profile_Menu_Remove).Text;
        public string ProgramSettings_Profile_GPU_Usage =>
            TranslatedText.FromId(TranslationId.ProgramSettings_Profile_GPU_Usage).Text;
        public string Home_Extra_Options => TranslatedText.FromId(TranslationId.Home_Extra_Options).Text;
        public string NarratorProfileMoreMenu => Name + " " + Home_Extra_Options;
        #endregion

        /// <summary>
        /// Reads the list text color from the shared singleton on every access.
        /// </summary>
        public SolidColorBrush TextColor => CustomUISettings.Instance.ListTextColor;

        /// <summary>
        /// Accessor for the readonly GPU Usage for the profile
        /// Computes the GPU usage of the enabled settings.
        /// Ignores AA and AF when in 'Let the game decide' mode (0 or 2 only).
        /// </summary>
        public int ProfileGPUUsage
        {
            get
            {
                // Starts at int.MinValue, so when no enabled setting reports GPU usage the result
                // is int.MinValue, not zero.
                int increment = int.MinValue;
                // When set, the next setting in the list is skipped, so the setting after AA or AF
                // is counted only if the mode is neither of those two values.
                bool skipToTempAA = false;

                // Before initialization has finished, or after it failed, there are no settings to
                // count.
                if (_customSettings == null)
                    return (increment);

                // Calculate from the latest GraphicsSettings (enabled settings only).
                foreach (ISetting setting in _customSettings.Model.Properties)
                {
                    // There can be two settings and we just want to skip one.
                    // Value of TempAA can be 0/2 in that case, we skip.
                    if (skipToTempAA == true)
                    {
                        // The flag covers just one following setting and is cleared at once.
                        skipToTempAA = false;
                        continue;
                    }
                    else
                    {
                        if (setting.Type.Equals(SettingType.Global_anti_aliasing))
                        {
                            AntiAliasing val = (AntiAliasing)setting.Value;
                            // Supersample or Unspecified anti-aliasing means the following setting
                            // is not counted.
                            if (val == AntiAliasing.Supersample || val == AntiAliasing.Unspecified)
                                skipToTempAA = true;
                        }
                        else
                        if (setting.Type.Equals(SettingType.Global_anisotropic_filtering))
                        {
                            AnisotropicFiltering val = (AnisotropicFiltering)setting.Value;
                            // Enhance or Unspecified anisotropic filtering likewise skips the
                            // following setting.
                            if (val == AnisotropicFiltering.Enhance || val == AnisotropicFiltering.Unspecified)
                                skipToTempAA = true;
                        }

                        // Only enabled settings that report GPU usage are counted; the result is
                        // the highest single value, not a sum. For example, values 3, 7 and 5 give
                        // 7.
                        if (setting.HasGPUUsage && setting.IsEnabled)
                        {
                            var task = this.GetService<IProgramService>().CalculateSettingGPUUsageAsync(setting);
                            // Blocks the calling thread until the service's asynchronous
                            // calculation returns, once for each counted setting on every read of
                            // this property.
                            var res = task.GetAwaiter().GetResult();
                            if (res > increment)
                            {
                                increment = res;
                            }
                        }
                    }
                }
                return (increment);
            }
        }

        #region Properties.

        /// <summary>
        /// Accessor for the profile identifier.
        /// </summary>
        /// <remarks>
        /// Will return the underlying profile meta data identifier.
        /// </remarks>
        public int Identifier => _profileMetadata.Identifier;

        /// <summary>
        /// Accessor for the name of the profile.
        /// </summary>
        /// <remarks>
        /// Will be forwarded to the underlying profile.
        /// </remarks>
        public string Name => _settings == null ? _profileMetadata.Name : _settings.Name;

        /// <summary>
        /// Accessor for the type of the profile.
        /// </summary>
        public SettingsProfileType ProfileType => _profileMetadata.ProfileType;

        /// <summary>
        /// Accessor for IntelOptimized profile indicator.
        /// </summary>
        public bool IsIntelOptimizedProfile => ProfileType == SettingsProfileType.Optimized;

        /// <summary>
        /// Accessor for IntelOptimized/Default profile indicator.
        /// </summary>
        public bool IsIntelOptimizedorDefaultProfile => IsIntelOptimizedProfile || ProfileType == SettingsProfileType.Default;

        /// <summary>
        /// Accessor for the read-only state of the profile.
        /// </summary>
        public bool IsRemovable
        {
            // Optimized, default and selected profiles are never removable, whatever the stored
            // flag says.
            get { return ((IsIntelOptimizedorDefaultProfile || IsSelected) ? false : _isRemovable); }
            set
            {
                _isRemovable = value;
                SafeRaisePropertyChanged(nameof(IsRemovable));
            }
        }

        /// <summary>
        /// Accessor for the selection indicator.
        /// </summary>
        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                // The setter does not store the value and only raises change notices; SetSelected
                // is what changes the selection state.
                SafeDelayedRaisePropertyChanged(nameof(IsSelected));
                SafeDelayedRaisePropertyChanged(nameof(IsRemovable));
            }
        }

        /// <summary>
        /// Accessor for the active indicator.
        /// </summary>
        public bool IsActive
        {
            get { return _isActive; }
            internal set
            {
                // Raises a change only when the value actually differs.
                if (_isActive == value)
                    return;
                _isActive = value;
                SafeRaisePropertyChanged(nameof(IsActive));
            }
        }

        /// <summary>
        /// Accessor for the modification state.
        /// </summary>
        public bool IsModified
        {
            get
            {
                // Read-only or not-yet-loaded settings always report unmodified.
                if (_settings == null || _settings.IsReadOnly)
                    return (false);

                if (CustomSettings == null || AdvancedSettings == null)
                    return (false);

                return (CustomSettings.IsModified || AdvancedSettings.IsModified);
            }
            // The setter does nothing on purpose; the value is always derived from the two
            // containers.
            set
            {
            }
        }

        /// <summary>
        /// Accessor for custom settings available state.
        /// </summary>
        public bool HasCustomSettings => CustomSettings != null && CustomSettings.Items.HasItems;

        /// <summary>
        /// Accessor for the rename active state.
        /// </summary>
        public bool IsRenamingActive
        {
            get { return _isRenamingActive; }
            private set
            {
                if (_isRenamingActive == value)
                    return;

                _isRenamingActive = value;
                // Uses a delayed raise, unlike RenamingValue, which raises at once.
                SafeDelayedRaisePropertyChanged(nameof(IsRenamingActive));
            }
        }

        /// <summary>
        /// Accessor for the rename value.
        /// </summary>
        public string RenamingValue
        {
            get { return _renamingValue; }
            set
            {
                if (_renamingValue == value)
                    return;

                _renamingValue = value;
                SafeRaisePropertyChanged(nameof(RenamingValue));
            }
        }

        /// <summary>
        /// Accessor for the custom settings.
        /// </summary>
        public SettingContainerViewModel CustomSettings
        {
            get { return _customSettings; }
            private set
            {
                if(_customSettings == value)
                    return;

                _customSettings = value;
                SafeRaisePropertyChanged(nameof(CustomSettings));
            }
        }

        /// <summary>
        /// Accessor for the advanced settings.
        /// </summary>
        public SettingContainerViewModel AdvancedSettings
        {
            get { return _advancedSettings; }
            private set
            {
                if (_advancedSettings == value)
                    return;

                _advancedSettings = value;
                SafeRaisePropertyChanged(nameof(AdvancedSettings));
            }
        }
        #endregion

        #region Commands.

        /// <summary>
        /// Accessor for commit changes command.
        /// </summary>
        public ICommand SaveChangesCommand { get; }

        /// <summary>
        /// Accessor for save as changes command.
        /// </summary>
        public ICommand SaveAsChangesCommand { get; }


        /// <summary>
        /// Accessor for restore changes command.
        /// </summary>
        public ICommand RevertChangesCommand { get; }

        /// <summary>
        /// Accessor for the activate profile command.
        /// </summary>
        public ICommand ActivateCommand { get; }

        /// <summary>
        /// Accessor for the duplicate command.
        /// </summary>
        public ICommand DuplicateCommand { get; }

        /// <summary>
        /// Accessor for the delete command.
        /// </summary>
        public ICommand DeleteCommand { get; }

        /// <summary>
        /// Accessor for the begin rename command.
        /// </summary>
        public ICommand BeginRenameCommand { get; }

        /// <summary>
        /// Accessor for the end rename command.
        /// </summary>
        public ICommand EndRenameCommand { get; }

        /// <summary>
        /// Accessor for the cancel rename command.
        /// </summary>
        public ICommand CancelRenameCommand { get; }
        #endregion

        #region Resources
        public string ProgramSettings_Profile_Active_Title =>
            TranslatedText.FromId(TranslationId.ProgramSettings_Profile_Active_Title).Text;
        #endregion
        #region Internal.

        /// <summary>
        /// Sets the selected state.
        /// </summary>
        /// <param name="value">The value.</param>
        internal void SetSelected(bool value)
        {
            // Selecting a profile also clears its removable flag, and deselecting sets it again.
            _isSelected = value;
            IsRemovable = !value;
            SafeRaisePropertyChanged(nameof(IsSelected));
        }
        #endregion

        #region Overrides.

        /// <summary>
        /// Implements the view model initialization logic.
        /// </summary>
        protected override async Task OnInitializeViewModelAsync()
        {
            try
            {
                // The resolved service is not used later in this method.
                IProgramService programService = this.GetService<IProgramService>();

                // Fetch the underlying settings metadata.
                _settings = await _programItemVM.GetProfileSettingsAsync(_profileMetadata.Identifier);

                // Intialize view model.
                CustomSettings = new SettingContainerViewModel(_settings, SettingCategory.ApplicationCustom);
                // Both containers hold edits back until saved, which is what lets IsModified, Save
                // and Revert work.
                CustomSettings.IsApplyChangesImmediately = false;
                AdvancedSettings = new SettingContainerViewModel(_settings, SettingCategory.ApplicationAdvanced);
                AdvancedSettings.IsApplyChangesImmediately = false;

                ((GalaSoft.MvvmLight.ObservableObject)CustomSettings).PropertyChanged += OnSettingsPropertyChanged;
                ((GalaSoft.MvvmLight.ObservableObject)AdvancedSettings).PropertyChanged += OnSettingsPropertyChanged;

                // Sets the field directly, so no IsRemovable change is raised here.
                _isRemovable = true;

                SafeRaisePropertyChanged(nameof(IsModified));
                SafeRaisePropertyChanged(nameof(HasCustomSettings));
            }
            catch (Exception e)
            {
                // Errors are logged and swallowed; the containers may then remain null, and
                // members that read them unguarded will then fail.
                LoggingServices.Instance.WriteLine<ProgramSettingsProfileViewModel>("OnInitializeViewModelAsync. Exception:" + e.Message + e.InnerException, LogLevel.Error);
            }
        }
        #endregion

        /// <summary>
        /// Begin rename asynchronously.
        /// </summary>
        private async Task BeginRenameAsync()
        {
            // Optimized profiles cannot be renamed; for them the command does nothing.
            if (!IsIntelOptimizedProfile)
            {
                // The edit box starts from the current name.
                RenamingValue = Name;
                IsRenamingActive = true;
                await Task.CompletedTask;
            }
        }

        /// <summary>
        /// End rename asynchronously.
        /// </summary>
        private async Task EndRenameAsync()
        {
            try
            {
                // The name is trimmed before both the empty check and the duplicate check, so " A
                // " clashes with "A".
                string renamedValue = RenamingValue?.Trim();
                if (string.IsNullOrWhiteSpace(renamedValue))
                {
                    await Dialogs.ShowMessage(TranslationId.MessageBox_Program_Profile_Rename_NotEmpty_Details,
                        TranslationId.MessageBox_Program_Profile_Rename_Title);
                }
                else
                {
                    // The check skips this profile itself, so keeping the same name is allowed.
                    foreach (ProgramSettingsProfileViewModel profile in _programItemVM.CustomProfiles)
                    {
                        // If profile is not own and with same name.
                        if (renamedValue == profile.Name && this != profile)
                        {
                            await Dialogs.ShowMessage(TranslationId.MessageBox_VideoProfile_Rename_NotDuplicate_Details,
                                 TranslationId.MessageBox_VideoProfile_Rename_Title);
                            // A duplicate name ends the rename with no change made, and returns
                            // before the state reset below.
                            await CancelRenameAsync();

                            return;
                        }
                    }

                    // The rename goes through the owning item view model; Name is re-raised only
                    // when it reports that a refresh is needed.
                    bool refreshRequired = await _programItemVM.RenameProfileAsync(this, renamedValue);
                    if (refreshRequired)
                    {
                        SafeRaisePropertyChanged(nameof(Name));
                    }
                }
                // An empty name leaves the rename open until this point; the edit is then reset
                // and the old name is kept.
                RenamingValue = string.Empty;
                IsRenamingActive = false;
            }
            catch (Exception e)
            {
                // Any exception is logged only and leaves the rename state as it was.
                LoggingServices.Instance.WriteLine<ProgramSettingsProfileViewModel>("EndRenameAsync. Exception:" + e.Message + e.InnerException, LogLevel.Error);
            }
        }

        /// <summary>
        /// Cancel rename asynchronously.
        /// </summary>
        private async Task CancelRenameAsync()
        {
            RenamingValue = string.Empty;
            IsRenamingActive = false;
            await Task.CompletedTask;
        }

        /// <summary>
        /// Callback for when save changes command.
        /// </summary>
        private async Task SaveChangesAsync()
        {
            try
            {
                // Does nothing until initialization has finished.
                if (IsInitialized)
                {
                    // Commit using advanced and quick settings could discard auto detected settings value that were not displayed 
                    // in ui (not visible in either custom or advanced profile). 
                    // Apply settings only apply ui represented settings category.
                    // Update settings metadata and what changes we made to ui
                    bool hasApplied = await AdvancedSettings.ApplySettingsAsync();

                    // Modification flags are cleared only after a successful apply, so failed
                    // saves keep their pending edits.
                    if (hasApplied)
                    {
                        CustomSettings.ClearModificationState();
                        AdvancedSettings.ClearModificationState();
                    }
                }
            }
            catch (Exception e)
            {
                LoggingServices.Instance.WriteLine<ProgramSettingsProfileViewModel>("SaveChangesAsync. Exception:" + e.Message + e.InnerException, LogLevel.Error);
            }
        }

        /// <summary>
        /// Callback for when save as changes command.
        /// </summary>
        private async Task SaveAsChangesAsync()
        {
            if (IsInitialized)
            {
                // Only available for custom profile.
            }
        }

        /// <summary>
        /// Callback for when restore changes command.
        /// </summary>
        private void RevertChanges()
        {
            try
            {
                if (IsInitialized)
                {
                    // Both containers are rolled back to their last applied values.
                    CustomSettings.RevertChanges();
                    AdvancedSettings.RevertChanges();
                }
            }
            catch (Exception e)
            {
                LoggingServices.Instance.WriteLine<ProgramSettingsProfileViewModel>("RevertChanges. Exception:" + e.Message + e.InnerException, LogLevel.Error);
            }
        }

        /// <summary>
        /// PropertyChanged event handler for the custom and advanced settings.
        /// </summary>
        /// <param name="sender">The event sender.</param>
        /// <param name="e">The event arguments.</param>
        void OnSettingsPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Capture modification state.
            if (e.PropertyName == nameof(IsModified))
            {
                SafeRaisePropertyChanged(nameof(IsModified));
            }
        }
    }
}

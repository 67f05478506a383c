/*
 * Presents one settings profile of a program for viewing, editing and renaming. The constructor
 * only checks its arguments and wires commands: activate, duplicate and delete reuse the parent
 * item view model's commands, while save, revert and rename run here. The profile's settings are
 * loaded later in OnInitializeViewModelAsync through the parent, by profile identifier. They are
 * split into a custom and an advanced SettingContainerViewModel that hold edits until saved, and
 * the containers' IsModified changes are passed on to this view model. Until loading succeeds,
 * Name falls back to the metadata, IsModified is false and save and revert do nothing. Renaming is
 * a small state machine: BeginRename opens an edit value, then EndRename either commits it through
 * the parent or shows a message, and CancelRename discards it.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using MIVOVEX.Core.Service.Resource;
using MIVOVEX.Core.ViewModel.Common;
using MIVOVEX.Core.Service.Config;
using MIVOVEX.Core.Service.Localization;
using MIVOVEX.Core.Service.Program;
using MIVOVEX.Core.Model;
using Nito.Mvvm;
using ML.CommonLibrary.Logging;
using GalaSoft.MvvmLight.Command;

namespace MIVOVEX.Core.ViewModel.Home
{
    public class ProgamSettingsProfileViewModel : AsyncBaseViewModel
    {
        /// <summary>
        /// Public field holding the shared settings instance; TextColor reads the singleton
        /// directly instead of this field.
        /// </summary>
        public CustomUISettings CustomUISettings = CustomUISettings.Instance;

        private readonly ProgamItemViewModel _programItemVM;
        private readonly SettingsProfileMetadata _profileMetadata;
        /// <summary>
        /// Stays null until initialization loads the settings; Name and IsModified check for null
        /// before using it.
        /// </summary>
        private IProgramSettings _settings;
        private SettingContainerViewModel _customSettings;
        private SettingContainerViewModel _advancedSettings;
        private bool _isSelected;
        private bool _isActive;
        private bool _isRenamingActive;
        private string _renamingValue;

        public ProgamSettingsProfileViewModel(ProgamItemViewModel itemVm, SettingsProfileMetadata meta)
        {
            // A null argument is logged at error level before the ArgumentNullException is thrown.
            if (itemVm == null)
            {
                LoggingServices.Instance.WriteLine<ProgamSettingsProfileViewModel>("ProgamSettingsProfileViewModel. Item null value", LogLevel.Error, null);
                throw new ArgumentNullException("itemVm");
            }
            if (meta == null)
            {
                LoggingServices.Instance.WriteLine<ProgamSettingsProfileViewModel>("ProgamSettingsProfileViewModel. Meta null value", LogLevel.Error, null);
                throw new ArgumentNullException("meta");
            }

            _programItemVM = itemVm;
            _profileMetadata = meta;
            _isSelected = false;
            _isActive = false;
            _isRenamingActive = false;
            _renamingValue = string.Empty;

            // Save and the rename steps run as async commands over the private methods below,
            // while revert is a plain synchronous relay command.
            SaveChangesCommand = new AsyncCommand(SaveChangesAsync);
            SaveAsChangesCommand = new AsyncCommand(SaveAsChangesAsync);
            RevertChangesCommand = new RelayCommand(()=> { RevertChanges(); });

            // These are the parent's own command instances, so executing them here runs the
            // parent's logic rather than anything in this class.
            ActivateCommand = _programItemVM.ActivateProfileCommand;
            DuplicateCommand = _programItemVM.DuplicateProfileCommand;
            DeleteCommand = _programItemVM.DeleteProfileCommand;
            BeginRenameCommand = new AsyncCommand(BeginRenameAsync);
            EndRenameCommand = new AsyncCommand(EndRenameAsync);
            CancelRenameCommand = new AsyncCommand(CancelRenameAsync);
        }

        #region Resource
        public string ProgramSettings_Profile_Menu_Active { get { return TranslatedText.FromId( TranslationId.ProgramSettings_Profile_Menu_Active).Text; } }
        public string ProgramSettings_Profile_Menu_Duplicate { get { return TranslatedText.FromId( TranslationId.ProgramSettings_Profile_Menu_Duplicate).Text; } }
        public string ProgramSettings_Profile_Menu_Rename { get { return TranslatedText.FromId(TranslationId.ProgramSettings_Profile_Menu_Rename).Text; } }
        public string ProgramSettings_Profile_Menu_Delete { get { return TranslatedText.FromId(TranslationId.ProgramSettings_Profile_Menu_Delete).Text; } }
        public string ProgramSettings_Profile_GPU_Usage { get { return TranslatedText.FromId(TranslationId.ProgramSettings_Profile_GPU_Usage).Text; } }
        public Windows.UI.Xaml.Media.SolidColorBrush TextColor
        {
            get
            {
                return CustomUISettings.Instance.ListTextColor;
            }
        }
        #endregion

        #region ViewModel public properties

        public int Identifier { get { return _profileMetadata.Identifier; } }

        /// <summary>
        /// Before loading, the metadata name is shown; after loading, the loaded settings' name is
        /// used.
        /// </summary>
        public string Name { get { return _settings == null ? _profileMetadata.Name : _settings.Name; } }

        public SettingsProfileType ProfileType { get { return _profileMetadata.ProfileType; } }

        public bool IsSelected
        {
            get
            {
                return _isSelected;
            }
            set
            {
                SafeDelayedRaisePropertyChanged("IsSelected");
            }
        }

        public bool IsActive
        {
            get { return _isActive; }
            // Only code inside the assembly can mark the profile active, and a notification is
            // raised only when the value actually changes.
            internal set
            {
                if (_isActive != value)
                {
                    _isActive = value;
                    SafeRaisePropertyChanged("IsActive");
                }
            }
        }

        public bool IsModified
        {
            get
            {
                // Read-only settings never report changes, and neither does a profile whose
                // settings or either container have not been created yet.
                if (_settings == null || _settings.IsReadOnly ) return false;
                else
                {
                    if (CustomSettings == null || AdvancedSettings == null) return false;
                    else
                    {
                        // One modified container is enough, e.g. an edited advanced value with
                        // untouched custom values gives true.
                        return CustomSettings.IsModified || AdvancedSettings.IsModified;
                    }
                }
            }

            // Hack to get Apply button enabled
            set { }
        }

        /// <summary>
        /// False both before the custom container exists and when it exists but holds no items.
        /// </summary>
        public bool HasCustomSettings { get { return CustomSettings != null && CustomSettings.Items.HasItems; } }

        #endregion

        #region Rename ViewModel properties

        public bool IsRenamingActive
        {
            get { return _isRenamingActive; }
            private set
            {
                if (_isRenamingActive != value)
                {
                    _isRenamingActive = value;
                    SafeDelayedRaisePropertyChanged("IsRenamingActive");
                }
            }
        }

        public string RenamingValue
        {
            get { return _renamingValue; }
            set
            {
                if (_renamingValue != value)
                {
                    _renamingValue = value;
                    SafeRaisePropertyChanged("RenamingValue");
                }
            }
        }

        #endregion

        #region Dependent ViewModel objects

        public SettingContainerViewModel CustomSettings
        {
            get { return _customSettings; }
            private set
            {
                if (_customSettings != value)
                {
                    _customSettings = value;
                    SafeRaisePropertyChanged("CustomSettings");
                }
            }
        }

        public SettingContainerViewModel AdvancedSettings
        {
            get { return _advancedSettings; }
            private set
            {
                if (_advancedSettings != value)
                {
                    _advancedSettings = value;
                    SafeRaisePropertyChanged("AdvancedSettings");
                }
            }
        }

        #endregion

        #region Commands

        public ICommand SaveChangesCommand { get; }

        public ICommand SaveAsChangesCommand { get; }

        public ICommand RevertChangesCommand { get; }

        public ICommand ActivateCommand { get; }

        public ICommand DuplicateCommand { get; }

        public ICommand DeleteCommand { get; }

        public ICommand BeginRenameCommand { get; }

        public ICommand EndRenameCommand { get; }

        public ICommand CancelRenameCommand { get; }

        #endregion

        #region Resource

        public string ProgramSettings_Profile_Active_Title { get { return TranslatedText.FromId(TranslationId.ProgramSettings_Profile_Active_Title).Text; } }

        #endregion
        /// <summary>
        /// Writes the backing field directly and always raises IsSelected, even when the value is
        /// unchanged.
        /// </summary>
        internal void SetSelected(bool value)
        {
            this._isSelected = value;
            SafeRaisePropertyChanged("IsSelected");
        }

        #region Async initialization methods

        protected override async Task OnInitializeViewModelAsync()
        {
            try
            {
                var userService = GetService<IProgramService>();
                // The settings are fetched through the parent item view model by this profile's
                // identifier.
                _settings = await _programItemVM.GetProfileSettingsAsync(_profileMetadata.Identifier);

                // Both containers wrap the same settings object, split by category, and with
                // immediate apply turned off edits stay pending until SaveChangesAsync or
                // RevertChanges.
                CustomSettings = new SettingContainerViewModel(_settings, SettingCategory.ApplicationCustom);
                CustomSettings.IsApplyChangesImmediately = false;
                AdvancedSettings = new SettingContainerViewModel(_settings, SettingCategory.ApplicationAdvanced);
                AdvancedSettings.IsApplyChangesImmediately = false;

                // Subscribing after both containers exist lets their IsModified changes reach
                // bindings on this view model.
                CustomSettings.PropertyChanged += OnSettingsPropertyChanged;
                AdvancedSettings.PropertyChanged += OnSettingsPropertyChanged;

                // Bindings may have read IsModified and HasCustomSettings while the containers
                // were still null, so both are raised again once loading is done.
                SafeRaisePropertyChanged("IsModified");
                SafeRaisePropertyChanged("HasCustomSettings");
            }
            catch (Exception e)
            {
                // A failure is logged and swallowed; the containers may then stay null, so
                // IsModified stays false and save and revert skip their work.
                LoggingServices.Instance.WriteLine<ProgamSettingsProfileViewModel>("OnInitializeViewModelAsync. Exception:" + e.Message + e.InnerException, LogLevel.Error, null);
            }
        }

        #endregion

        #region Rename methods

        private async Task BeginRenameAsync()
        {
            // The edit box starts from the current display name, which is the loaded settings'
            // name if loading has already completed.
            RenamingValue = this.Name;
            IsRenamingActive = true;

            await Task.CompletedTask;
        }

        private async Task EndRenameAsync()
        {
            try
            {
                // Surrounding spaces are dropped, so "  Gaming " is committed as "Gaming"; a null
                // edit value gives null and takes the empty-name branch.
                var newName = RenamingValue?.Trim();
                if (string.IsNullOrWhiteSpace(newName))
                {
                    // An empty name only shows a message; the rename state is still reset below,
                    // so editing ends without any change.
                    await Dialogs.ShowMessage((TranslatedText)TranslationId.MessageBox_Program_Profile_Rename_NotEmpty_Details, (TranslatedText)TranslationId.MessageBox_Program_Profile_Rename_Title);
                }
                else
                {
                    // The check is an exact, case-sensitive match against the parent's custom
                    // profiles, and skipping this instance lets a profile keep its own name.
                    foreach (var i in _programItemVM.CustomProfiles)
                        if (newName == i.Name && this != i)
                        {
                            // A clash, for example "Gaming" while another custom profile is
                            // already named "Gaming", shows the duplicate message and cancels the
                            // edit instead of renaming.
                            await Dialogs.ShowMessage((TranslatedText)TranslationId.MessageBox_VideoProfile_Rename_NotDuplicate_Details, (TranslatedText)TranslationId.MessageBox_VideoProfile_Rename_Title);

                            await CancelRenameAsync();
                            return;
                        }

                    // The rename itself is done by the parent, and Name is raised only on success;
                    // the edit state is reset whatever the result.
                    var success = await _programItemVM.RenameProfileAsync(this, newName);
                    if (success)
                        SafeRaisePropertyChanged("Name");
                }
                RenamingValue = string.Empty;
                IsRenamingActive = false;
            }
            catch (Exception e)
            {
                // On an exception the rename state is not reset, so the edit box keeps its current
                // value.
                LoggingServices.Instance.WriteLine<ProgamSettingsProfileViewModel>("EndRenameAsync. Exception:" + e.Message + e.InnerException, LogLevel.Error, null);
            }
        }

        private async Task CancelRenameAsync()
        {
            RenamingValue = string.Empty;
            IsRenamingActive = false;

            await Task.CompletedTask;
        }

        #endregion

        #region Commands methods

        private async Task SaveChangesAsync()
        {
            try
            {
                // Before initialization the containers are null, so saving does nothing rather
                // than dereferencing them.
                if (IsInitialized)
                {
                    // Only the advanced container's apply is called; when it returns true, the
                    // pending-change state of both containers is cleared, which turns IsModified
                    // back to false.
                    var result = await AdvancedSettings.ApplySettingsAsync();
                    if( result == true)
                    { 
                        CustomSettings.ClearModificationState();
                        AdvancedSettings.ClearModificationState();
                    }
                }
            }
            catch(Exception e)
            {
                LoggingServices.Instance.WriteLine<ProgamSettingsProfileViewModel>("SaveChangesAsync. Exception:" + e.Message + e.InnerException, LogLevel.Error, null);
            }
        }

        private async Task SaveAsChangesAsync()
        {
            bool initialized = IsInitialized;
        }

        private void RevertChanges()
        {
            try
            {
                // Like saving, reverting needs both containers, which exist only after
                // initialization.
                if(IsInitialized)
                {
                    CustomSettings.RevertChanges();
                    AdvancedSettings.RevertChanges();
                }
            }
            catch(Exception e)
            {
                LoggingServices.Instance.WriteLine<ProgamSettingsProfileViewModel>("RevertChanges. Exception:" + e.Message + e.InnerException, LogLevel.Error, null);
            }
        }

        #endregion

        #region Event handling

        private void OnSettingsPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only IsModified is passed on from the containers; their other property changes are
            // not raised on this view model.
            if (e.PropertyName == "IsModified")
                SafeRaisePropertyChanged("IsModified");
        }
        #endregion

    }
}

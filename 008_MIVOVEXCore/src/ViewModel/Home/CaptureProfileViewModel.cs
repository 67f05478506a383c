/*
 * Backs one capture profile entry in the home screen list, identified by an integer profile id.
 * The constructor only stores the id and builds the commands; OnInitializeViewModelAsync later
 * fetches the settings from ICaptureService and wraps them in a CaptureSettingContainerViewModel,
 * so Name, Settings, Model and Type depend on that having run. Selection is pushed in from outside
 * through SetSelected. Renaming is a three-command flow: BeginRename fills an edit buffer,
 * EndRename validates it and saves it through the capture service, and CancelRename discards it.
 * The constructor, initialization, disposal and rename methods catch exceptions and log them at
 * critical level instead of rethrowing them.
 */
using MIVOVEX.Core.Model;
using MIVOVEX.Core.Service.Home;
using MIVOVEX.Core.Service.Localization;
using MIVOVEX.Core.ViewModel.Common;
using MIVOVEX.Core.ViewModel.IndividualSettings.Capture;
using ML.CommonLibrary.Logging;
using Nito.Mvvm;
using System;
using System.Threading.Tasks;
using System.Reactive.Subjects;
using System.Windows.Input;
using ML.CommonLibrary;
using Windows.UI.Popups;
using System.Collections.Concurrent;
using ML.CommonLibrary.Model.Game;
using Windows.UI.Xaml.Controls;

namespace MIVOVEX.Core.ViewModel.Home
{
    public class CaptureProfileViewModel : AsyncBaseViewModel
    {
        public CustomUISettings CustomSettings;
        /// <summary>
        /// Read from the loaded settings during initialization; until then it holds the enum's
        /// default value, so the read-only checks in the rename methods depend on
        /// OnInitializeViewModelAsync having succeeded.
        /// </summary>
        public SettingsProfileType Type;

        /// <summary>
        /// Null until initialization succeeds and again after Dispose; Name guards against null,
        /// while Model and Settings read it directly.
        /// </summary>
        private SettingContainerViewModel _captureSettings;
        private int _profileId;
        private bool _isSelected;
        private bool _isRenamingActive;
        private string _renamingValue;


        //-----------------------------------------------------------------------
        // CaptureProfileViewModel
        //-----------------------------------------------------------------------
        public CaptureProfileViewModel(int profileId)
        {
            try
            {
                _profileId = profileId;
                _isSelected = false;
                _isRenamingActive = false;
                _renamingValue = string.Empty;
                // Every profile entry points at the same shared CustomUISettings instance rather
                // than its own copy.
                CustomSettings = CustomUISettings.Instance;

                // The three commands wrap the private rename methods below, so the view drives the
                // whole rename flow through bindings.
                BeginRenameCommand = new AsyncCommand(BeginRenameAsync);
                EndRenameCommand = new AsyncCommand(EndRenameAsync);
                CancelRenameCommand = new AsyncCommand(CancelRenameAsync);
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<CaptureProfileViewModel>(
                   $"CaptureProfileViewModel. Exception:{ex.Message}{ex.InnerException}",
                   LogLevel.Critical, null);
            }
        }


        //-----------------------------------------------------------------------
        // Model
        //-----------------------------------------------------------------------
        public ICaptureSettings Model => _captureSettings.Model as ICaptureSettings;

        //-----------------------------------------------------------------------
        // Identifier
        //-----------------------------------------------------------------------
        public int Identifier => _profileId;

        //-----------------------------------------------------------------------
        // Name (profile name)
        //-----------------------------------------------------------------------
        public string Name
        {
            // Returns an empty string before the settings are loaded or after Dispose, so bindings
            // and NarratorProfileMoreOptions can read it at any time.
            get 
            { 
                if(_captureSettings is null)
                {
                    return string.Empty;
                }
                return _captureSettings.Name;
            }
        }

        //-----------------------------------------------------------------------
        // tool tip texts
        //-----------------------------------------------------------------------
        public string Video_Profile_Active_Tag
            => TranslatedText.FromId(TranslationId.Video_Profile_Active_Tag).Text;
        /// <summary>
        /// Each text property looks up its translation on every read; the Capture_ properties use
        /// Video_ translation ids, so Capture_Profile_Active_Tag and Video_Profile_Active_Tag
        /// return the same text.
        /// </summary>
        public string Capture_Profile_Duplicate_Menu
            => TranslatedText.FromId(TranslationId.Video_Profile_Duplicate_Menu).Text;
        public string Capture_Profile_Rename_Menu
            => TranslatedText.FromId(TranslationId.Video_Profile_Rename_Menu).Text;
        public string Capture_Profile_Active_Tag
            => TranslatedText.FromId(TranslationId.Video_Profile_Active_Tag).Text;
        public string Capture_Profile_Remove_Menu
            => TranslatedText.FromId(TranslationId.Video_Profile_Remove_Menu).Text;
        public string MoreOptions => TranslatedText.FromId(TranslationId.Home_Extra_Options).Text;
        /// <summary>
        /// For a profile named "Game" this gives "Game " followed by the translated options text;
        /// before initialization Name is empty, so the result starts with a space.
        /// </summary>
        public string NarratorProfileMoreOptions => Name + " " + MoreOptions;

        //-----------------------------------------------------------------------
        // IsSelected
        //-----------------------------------------------------------------------
        public bool IsSelected
        {
            get => _isSelected;
            set
            {
                SafeDelayedRaisePropertyChanged(nameof(IsSelected));
                SafeDelayedRaisePropertyChanged(nameof(IsActive));
            }
        }

        //-----------------------------------------------------------------------
        // IsActive
        //-----------------------------------------------------------------------
        public bool IsActive => IsSelected;

        //-----------------------------------------------------------------------
        // BeginRenameCommand
        //-----------------------------------------------------------------------
        public ICommand BeginRenameCommand { get; }

        //-----------------------------------------------------------------------
        // EndRenameCommand
        //-----------------------------------------------------------------------
        public ICommand EndRenameCommand { get; }

        //-----------------------------------------------------------------------
        // CancelRenameCommand
        //-----------------------------------------------------------------------
        public ICommand CancelRenameCommand { get; }

        //-----------------------------------------------------------------------
        // Settings
        //-----------------------------------------------------------------------
        public SettingContainerViewModel Settings => _captureSettings;

        //-----------------------------------------------------------------------
        // IsRenamingActive
        //-----------------------------------------------------------------------
        public bool IsRenamingActive
        {
            get => _isRenamingActive;
            private set
            {
                // Notifies only on an actual change, so ending or cancelling a rename while none
                // is active raises nothing.
                if (_isRenamingActive != value)
                {
                    _isRenamingActive = value;
                    SafeDelayedRaisePropertyChanged(nameof(IsRenamingActive));
                }
            }
        }

        //-----------------------------------------------------------------------
        // RenamingValue
        //-----------------------------------------------------------------------
        public string RenamingValue
        {
            get => _renamingValue;
            set
            {
                // Notifies only when the text differs; unlike IsRenamingActive it uses the
                // immediate raise rather than the delayed one.
                if (_renamingValue != value)
                {
                    _renamingValue = value;
                    SafeRaisePropertyChanged(nameof(RenamingValue));
                }
            }
        }

        //-----------------------------------------------------------------------
        // Dispose
        //-----------------------------------------------------------------------
        public void Dispose()
        {
            // Standard dispose pattern: the managed cleanup runs in Dispose(true), and
            // finalization is suppressed because nothing is left for a finalizer to do.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        //-----------------------------------------------------------------------
        // SetSelected
        //-----------------------------------------------------------------------
        internal void SetSelected(bool value)
        {
            // Stores the selection and notifies both IsSelected and IsActive, because IsActive is
            // computed from IsSelected and would not refresh on its own.
            _isSelected = value;
            SafeRaisePropertyChanged(nameof(IsSelected));
            SafeRaisePropertyChanged(nameof(IsActive));
        }

        //-----------------------------------------------------------------------
        // Dispose
        //-----------------------------------------------------------------------
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                try
                {
                    // Dropping the reference returns Name to an empty string; the container itself
                    // is not disposed here.
                    if (!(_captureSettings is null))
                    {
                        _captureSettings = null;
                    }
                }
                catch (Exception ex)
                {
                    LoggingServices.Instance.WriteLine<CaptureProfileViewModel>(
                       $"Dispose. Exception:{ex.Message}{ex.InnerException}",
                       LogLevel.Critical, null);
                }
            }
        }

        //-----------------------------------------------------------------------
        // OnInitializeViewModelAsync
        //-----------------------------------------------------------------------
        protected override async Task OnInitializeViewModelAsync()
        {
            try
            {
                // The service is resolved at call time through GetService rather than injected
                // through the constructor.
                var service = GetService<ICaptureService>();
                var settingContainer = await service.GetSettingsAsync(_profileId);
                // SettingCategory.None is passed so that the container is created without
                // restricting it to one category.
                _captureSettings = new CaptureSettingContainerViewModel(settingContainer, SettingCategory.None);
                // Type is read through an ICaptureSettings cast of the same container object that
                // Model later exposes.
                Type = (settingContainer as ICaptureSettings).Type;

                //throttles the rate of setting values
                _captureSettings.SetThrottledSettingsUpdateDelay(TimeSpan.FromMilliseconds(100));
            }
            catch (Exception ex)
            {
                // On failure the fields keep whatever values they reached before the exception, so
                // the entry stays visible with an empty Name if the fetch itself failed.
                LoggingServices.Instance.WriteLine<CaptureProfileViewModel>(
                   $"OnInitializeViewModelAsync. Exception:{ex.Message}{ex.InnerException}",
                   LogLevel.Critical, null);
            }
        }

        //-----------------------------------------------------------------------
        // BeginRenameAsync
        //-----------------------------------------------------------------------
        private async Task BeginRenameAsync()
        {
            try
            {
                // Read-only profiles never enter edit mode; the user gets an explanation instead.
                if (Type == SettingsProfileType.ReadOnly)
                {
                    await Dialogs.ShowMessage(
                       TranslationId.MessageBox_VideoProfile_Rename_Readonly_Details,
                       TranslationId.MessageBox_VideoProfile_Rename_Title);
                    return;
                }

                // Seeds the edit buffer with the current name so the editor starts from it; the
                // stored name does not change until EndRenameAsync saves it.
                RenamingValue = Name;
                IsRenamingActive = true;
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<CaptureProfileViewModel>(
                   $"BeginRenameAsync. Exception:{ex.Message}{ex.InnerException}",
                   LogLevel.Critical, null);
            }

            await Task.CompletedTask;
        }

        //-----------------------------------------------------------------------
        // EndRenameAsync
        //-----------------------------------------------------------------------
        private async Task EndRenameAsync()
        {
            try
            {
                // Checked again here because EndRenameCommand can be invoked without
                // BeginRenameCommand having run first.
                if (Type == SettingsProfileType.ReadOnly)
                {
                    await Dialogs.ShowMessage(
                       TranslationId.MessageBox_VideoProfile_Rename_Readonly_Details,
                       TranslationId.MessageBox_VideoProfile_Rename_Title);
                    return;
                }

                // Trims surrounding spaces before validating and saving, so "  Game  " is saved as
                // "Game"; a null buffer becomes null and fails the check below.
                string profileName = RenamingValue?.Trim();
                // An empty or blank name shows a message and then falls through to the reset
                // below, which closes the editor instead of leaving it open for correction.
                if (string.IsNullOrWhiteSpace(profileName))
                {
                    await Dialogs.ShowMessage(
                       TranslationId.MessageBox_VideoProfile_Rename_NotEmpty_Details,
                       TranslationId.MessageBox_VideoProfile_Rename_Title);
                }
                else
                {
                    var viewModel = GetService<CaptureViewModel>();
                    // Scans the sibling profiles held by the shared CaptureViewModel; == is an
                    // ordinal, case-sensitive comparison, so renaming to "game" while "Game"
                    // exists is allowed.
                    foreach (var profile in viewModel.Profiles)
                    {
                        // The reference check skips this entry, so confirming the profile's own
                        // unchanged name is not reported as a duplicate.
                        if (profileName == profile.Name && this != profile)
                        {
                            await Dialogs.ShowMessage(
                               TranslationId.MessageBox_VideoProfile_Rename_NotDuplicate_Details,
                               TranslationId.MessageBox_VideoProfile_Rename_Title);
                            // A duplicate discards the edit through CancelRenameAsync and returns,
                            // so the reset below is not run a second time.
                            await CancelRenameAsync();
                            return;
                        }
                    }

                    var service = GetService<ICaptureService>();
                    // The rename is keyed by the identifier from the loaded settings model rather
                    // than by the constructor's profile id.
                    var result = await service.RenameProfileAsync(Model.Identifier, profileName);
                    // Name is re-announced only when the service reports success; on failure the
                    // editor still closes, without any message.
                    if (result)
                    {
                        SafeRaisePropertyChanged(nameof(Name));
                    }
                }

                // Reached after the empty-name message or after a save attempt, whether or not it
                // succeeded; this matches the cancel path.
                RenamingValue = string.Empty;
                IsRenamingActive = false;
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<CaptureProfileViewModel>(
                   $"EndRenameAsync. Exception:{ex.Message}{ex.InnerException}",
                   LogLevel.Critical, null);
            }
        }

        //-----------------------------------------------------------------------
        // CancelRenameAsync
        //-----------------------------------------------------------------------
        private async Task CancelRenameAsync()
        {
            try
            {
                // Clears the buffer and closes the editor without saving anything; EndRenameAsync
                // also calls this when it finds a duplicate name.
                RenamingValue = string.Empty;
                IsRenamingActive = false;
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<CaptureProfileViewModel>(
                   $"CancelRenameAsync. Exception:{ex.Message}{ex.InnerException}",
                   LogLevel.Critical, null);
            }

            await Task.CompletedTask;
        }
    }
}

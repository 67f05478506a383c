/*
 * Backs one video settings profile in a profile list. Initialization loads the profile's settings
 * by id from IVideoService into a SettingContainerViewModel, which then supplies Name, IsReadonly
 * and Model. Renaming is a three-command flow: BeginRenameCommand copies the name into
 * RenamingValue, EndRenameCommand validates it against the other profiles of the VideoViewModel
 * service and asks IVideoService to rename, and CancelRenameCommand drops the edit. Selection goes
 * through SetSelected, which also sets whether the profile can be removed.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using MIVOVEX.Core.Model;
using MIVOVEX.Core.Service.Localization;
using MIVOVEX.Core.Service.Video;
using MIVOVEX.Core.ViewModel.Common;
using Nito.Mvvm;
using ML.CommonLibrary.Logging;
using Windows.UI.Popups;

namespace MIVOVEX.Core.ViewModel.Video
{
    public class VideoProfileViewModel : AsyncBaseViewModel, IDisposable
    {
        private bool _isSelected;
        private bool _isRenamingActive;
        private string _renamingValue;
        private bool _isRemovable;



        public VideoProfileViewModel(int profileId)
        {
            try
            {
                Identifier = profileId;
                _isSelected = false;
                _isRenamingActive = false;
                _isRemovable = true;
                _renamingValue = string.Empty;
                // Reading Instance here creates the shared UI settings when the first profile is
                // built.
                CustomSettings = CustomUISettings.Instance;

                BeginRenameCommand = new AsyncCommand(BeginRenameAsync);
                EndRenameCommand = new AsyncCommand(EndRenameAsync);
                CancelRenameCommand = new AsyncCommand(CancelRenameAsync);
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<VideoProfileViewModel>($"{nameof(VideoProfileViewModel)}. Exception:{ex.Message}{ex.InnerException}", LogLevel.Error);
            }

        }




        /// <summary>
        /// Reads through Settings, so initialization must have set Settings first; the as-cast
        /// yields null when the settings model is not an IVideoSettings.
        /// </summary>
        public IVideoSettings Model => Settings.Model as IVideoSettings;

        public int Identifier { get; }

        public string Name => Settings == null ? string.Empty : Settings.Name;




        public string Video_Profile_Active_Tag => TranslatedText.FromId(TranslationId.Video_Profile_Active_Tag).Text;

        public bool IsSelected
        {
            get => _isSelected;
            // Nothing is stored here; the setter only queues notifications for IsSelected and
            // IsActive and passes the value to IsRemovable, while SetSelected is what changes the
            // selection field.
            set
            {
                SafeDelayedRaisePropertyChanged(nameof(IsSelected));
                SafeDelayedRaisePropertyChanged(nameof(IsActive));
                IsRemovable = value;
            }
        }


        public bool IsActive => IsSelected;

        public bool IsReadonly => Settings == null ? false : Settings.IsReadOnly;

        public bool IsRemovable
        {
            get
            {
                // Read-only or selected profiles report false whatever the stored flag holds; for
                // example, after SetSelected(false) on a read-only profile the flag is true, but
                // this still returns false.
                if (IsReadonly || IsSelected) return false;
                return _isRemovable;
            }
            set
            {
                _isRemovable = value;
                SafeRaisePropertyChanged(nameof(IsRemovable));
            }
        }


        public string Video_Profile_Duplicate_Menu => TranslatedText.FromId(TranslationId.Video_Profile_Duplicate_Menu).Text;

        public string Video_Profile_Rename_Menu => TranslatedText.FromId(TranslationId.Video_Profile_Rename_Menu).Text;

        public string Video_Profile_Remove_Menu => TranslatedText.FromId(TranslationId.Video_Profile_Remove_Menu).Text;


        public string Video_Profile_MoreMenu => TranslatedText.FromId(TranslationId.Home_Extra_Options).Text;

        /// <summary>
        /// Label for screen readers: with Name "Cinema", it is "Cinema" followed by a space and the
        /// translated extra-options text.
        /// </summary>
        public string NarratorProfileMoreMenu => Name + " " + Video_Profile_MoreMenu;


        public ICommand BeginRenameCommand { get; }

        public ICommand EndRenameCommand { get; }

        public ICommand CancelRenameCommand { get; }

        public SettingContainerViewModel Settings { get; private set; }

        public CustomUISettings CustomSettings;

        public bool IsRenamingActive
        {
            get => _isRenamingActive;
            private set
            {
                // Notifies only on a real change, so repeated sets queue no extra notifications.
                if (_isRenamingActive != value)
                {
                    _isRenamingActive = value;
                    SafeDelayedRaisePropertyChanged(nameof(IsRenamingActive));
                }
            }
        }

        public string RenamingValue
        {
            get => _renamingValue;
            set
            {
                if (_renamingValue != value)
                {
                    _renamingValue = value;
                    SafeRaisePropertyChanged(nameof(RenamingValue));
                }
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        internal void SetSelected(bool value)
        {
            _isSelected = value;
            SafeRaisePropertyChanged(nameof(IsSelected));
            SafeRaisePropertyChanged(nameof(IsActive));
            // Removable is the inverse of selected: SetSelected(true) clears the flag, and
            // SetSelected(false) sets it.
            IsRemovable = !value;
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!disposing)
            {
                return;
            }
            try
            {
                if (Settings != null)
                {
                    // After this, Name reads as empty and IsReadonly as false, because both fall
                    // back when Settings is null.
                    Settings = null;
                }
            }
            catch(Exception ex)
            {
                LoggingServices.Instance.WriteLine<VideoProfileViewModel>($"{nameof(Dispose)}. Exception:{ex.Message}{ex.InnerException}", LogLevel.Error);
            }
        }

        protected override async Task OnInitializeViewModelAsync()
        {
            try
            {
                var service = GetService<IVideoService>();
                var settings = await service.GetSettingsAsync(Identifier);

                Settings = new SettingContainerViewModel(settings, SettingCategory.None);

                // Resets the stored removable flag without a notification; IsRemovable still
                // applies the read-only and selection checks.
                _isRemovable = true;


                // Sets the container's throttled settings update delay to 100 ms.
                Settings.SetThrottledSettingsUpdateDelay(TimeSpan.FromMilliseconds(100));

            }
            catch(Exception ex)
            {
                // Errors are logged and not rethrown, so the view model still counts as
                // initialized, with Settings possibly null.
                LoggingServices.Instance.WriteLine<VideoProfileViewModel>($"{nameof(OnInitializeViewModelAsync)}. Exception:{ex.Message}{ex.InnerException}", LogLevel.Error);
            }
        }

        private async Task BeginRenameAsync()
        {
            try
            {
                // Read-only profiles never enter rename mode.
                if (IsReadonly) return;

                // Seeds the edit box with the current name before turning on rename mode.
                RenamingValue = Name;
                IsRenamingActive = true;
            }
            catch(Exception ex)
            {
                LoggingServices.Instance.WriteLine<VideoProfileViewModel>($"{nameof(BeginRenameAsync)}. Exception:{ex.Message}{ex.InnerException}", LogLevel.Error);
            }

            await Task.CompletedTask;
        }

        private async Task EndRenameAsync()
        {


            try
            {
                if (IsReadonly)
                {
                    return;
                }

                // Trimming first means "  Cinema " is saved and compared as "Cinema", and an
                // all-space entry counts as empty.
                var newName = RenamingValue?.Trim();

                if (string.IsNullOrWhiteSpace(newName))
                {
                    // After this message, execution falls through to the reset below, so rename
                    // mode ends and the old name stays.
                    await Dialogs.ShowMessage(TranslationId.MessageBox_VideoProfile_Rename_NotEmpty_Details,
                        TranslationId.MessageBox_VideoProfile_Rename_Title);
                }
                else
                {
                    // The parent list comes from the service locator; both its current and its
                    // initial profiles are checked.
                    var parent = GetService<VideoViewModel>();

                    foreach (var existingProfile in parent.Profiles)
                    {
                        // Skipping this profile itself lets a rename to its own current name pass
                        // the check.
                        if (newName == existingProfile.Name && this != existingProfile)
                        {
                            await Dialogs.ShowMessage(TranslationId.MessageBox_VideoProfile_Rename_NotDuplicate_Details,
                        TranslationId.MessageBox_VideoProfile_Rename_Title);
                            // A duplicate cancels the whole edit rather than leaving the box open
                            // for correction.
                            await CancelRenameAsync();
                            return;
                        }
                    }

                    foreach (var existingProfile in parent.InitialProfiles)
                    {
                        if (newName == existingProfile.Name && this != existingProfile)
                        {
                            await Dialogs.ShowMessage(TranslationId.MessageBox_VideoProfile_Rename_NotDuplicate_Details,
                        TranslationId.MessageBox_VideoProfile_Rename_Title);
                            await CancelRenameAsync();
                            return;
                        }
                    }

                    var service = GetService<IVideoService>();
                    // The rename uses the settings model's identifier, not this view model's
                    // Identifier.
                    var renamed = await service.RenameProfileAsync(Model.Identifier, newName);
                    if (renamed)
                    {
                        // Name is raised only when the service reports success; the edit is
                        // cleared either way.
                        SafeRaisePropertyChanged(nameof(Name));
                    }
                }

                RenamingValue = string.Empty;
                IsRenamingActive = false;
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<VideoProfileViewModel>($"{nameof(EndRenameAsync)}. Exception:{ex.Message}{ex.InnerException}", LogLevel.Error);
            }
        }

        private async Task CancelRenameAsync()
        {
            try
            {
                // This is also the exit path that EndRenameAsync takes on a duplicate name.
                RenamingValue = string.Empty;
                IsRenamingActive = false;
            }
            catch(Exception ex)
            {
                LoggingServices.Instance.WriteLine<VideoProfileViewModel>($"{nameof(CancelRenameAsync)}. Exception:{ex.Message}{ex.InnerException}", LogLevel.Error);
            }

            await Task.CompletedTask;
        }
    }
}

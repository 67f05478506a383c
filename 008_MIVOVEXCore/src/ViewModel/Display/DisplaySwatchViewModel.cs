/*
 * Gives the swatch view a localized button caption, a default image path loaded from the display
 * service during async initialization, and an image stream the user picks through ChangePhoto.
 * After each value is loaded, a delayed property-changed notification is raised so bound views
 * refresh.
 */
using MIVOVEX.Core.Service.Display;
using MIVOVEX.Core.Service.Localization;
using MIVOVEX.Core.Util;
using Nito.Mvvm;
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Windows.Storage.Streams;

namespace MIVOVEX.Core.ViewModel.Display
{
    public class DisplaySwatchViewModel : AsyncBaseViewModel
    {
        public CustomUISettings CustomSettings;

        public DisplaySwatchViewModel()
        {
            // AsyncCommand runs ChangePhoto as a task when a bound control invokes it.
            SelectChangePhotoCommand = new AsyncCommand(ChangePhoto);
            CustomSettings = CustomUISettings.Instance;
        }

        public ICommand SelectChangePhotoCommand { get; private set; }

        public string Display_System_Page_Swatch_ChangePhoto
        {
            get
            {
                // The text is looked up again on every read rather than cached.
                return TranslatedText.FromId(TranslationId.Display_System_Page_Swatch_ChangePhoto).Text;
            }
        }

        public string InitialDefaultImage { get; private set; }

        public string ImagePath { get; set; }

        public IRandomAccessStream SwatchDefaultImage { get; private set; }

        public async Task ChangePhoto()
        {
            // The picked stream replaces any earlier one, and the notification that follows lets
            // the view reload the image.
            SwatchDefaultImage = await GetService<IStoragePickerLoader>().GetImageFileStream();
            SafeDelayedRaisePropertyChanged(nameof(SwatchDefaultImage));
        }

        protected override async Task OnInitializeViewModelAsync()
        {
            await RefreshDisplaysAsync();
        }

        private async Task RefreshDisplaysAsync()
        {
            var displayService = GetService<IDisplayService>();
            InitialDefaultImage = await displayService.GetDefaultSwatchImage();

            SafeDelayedRaisePropertyChanged(nameof(InitialDefaultImage));

        }
    }
}

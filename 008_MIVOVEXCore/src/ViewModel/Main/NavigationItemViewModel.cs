/*
 * Represents one main-menu entry: a translated label, a page key and an icon path. Its command
 * records a UI telemetry event and then navigates to the page named by the key. Before navigation,
 * the page key is mapped to a fixed telemetry event name.
 */
namespace MIVOVEX.Core.ViewModel.Main
{
    using Core.Service.Localization;
    using Core.Service.Telemetry;
    using GalaSoft.MvvmLight.Command;
    using GalaSoft.MvvmLight.Views;
	using ML.CommonLibrary.Logging;

    /// <summary>
    /// A view model that displays a item in a menu.
    /// </summary>
    public class NavigationItemViewModel : BaseViewModel
    {
        /// <summary>
        /// The values are stored as given, and none of them is checked for null.
        /// </summary>
        public NavigationItemViewModel(TranslatedText displayName, string navigationLink, string iconUri)
        {
            DisplayName = displayName;
            NavigationLink = navigationLink;
            ThumbnailUri = iconUri;
            // The command is created without a can-execute check, so it is always enabled.
            NavigateCommand = new RelayCommand(OnNavigate);
        }

        public TranslatedText DisplayName { get; private set; }
        public string NavigationLink { get; private set; }
        public string ThumbnailUri { get; private set; }
        public RelayCommand NavigateCommand { get; private set; }

        private void OnNavigate()
        {
            // The telemetry event is written first. NavigationLink is then passed unchanged to the
            // navigation service as the page key.
            this.GetService<ITelemetryService>().WriteEvent(ML.CommonLibrary.Model.Telemetry.TelemetryTypeID.UI, GetNavigationDataType(NavigationLink));
            var navigationService = this.GetService<INavigationService>();
            navigationService.NavigateTo(NavigationLink);
        }

        /// <summary>
        /// Maps a page key to its telemetry event name; for example, "Video" gives
        /// "Navigation_VideoPage". Matching is case-sensitive. A null key is logged as an error
        /// and, like any unknown key such as "video", falls back to "Navigation_HomePage".
        /// </summary>
        private string GetNavigationDataType(string nav)
        {
            if (nav == null)
            {
                LoggingServices.Instance.WriteLine<NavigationItemViewModel>("GetNavigationDataType. Null", LogLevel.Error);
            }

            if (nav != null)
            {
                switch (nav)
                {
                    case "Home":
                        {
                            return "Navigation_HomePage";
                        }
                    case "Display":
                        {
                            return "Navigation_DisplayPage";
                        }
                    case "Video":
                        {
                            return "Navigation_VideoPage";
                        }
                    case "System":
                        {
                            return "Navigation_SystemPage";
                        }
                    case "Support":
                        {
                            return "Navigation_SupportPage";
                        }
                    case "Preferences":
                        {
                            return "Navigation_PreferencesPage";
                        }
                    default:
                        {
                            return "Navigation_HomePage";
                        }
                }
            }
            return "Navigation_HomePage";

        }
    }
}

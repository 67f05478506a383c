/*
 * Holds one capability entry for display: a title, detail text and status fixed at construction,
 * plus the shared UI settings. It maps the status to an icon, and every status other than
 * Available gets the not-available icon.
 */
using MIVOVEX.Core.Model;
using MIVOVEX.Core.Service.Localization;
using GalaSoft.MvvmLight;
using Windows.UI.Xaml.Media;

namespace MIVOVEX.Core.ViewModel.System
{
    /// <seealso cref="GalaSoft.MvvmLight.ViewModelBase" />
    public class CapabilityItemViewModel : ViewModelBase
    {
        public CustomUISettings CustomSettings;

        public CapabilityItemViewModel(string title, string detail, CapabilityItemStatus status)
        {
            Title = title;
            Detail = detail;
            Status = status;
            CustomSettings = CustomUISettings.Instance;
        }

        public string Title { get; private set; }

        public string Detail { get; private set; }

        public CapabilityItemStatus Status { get; private set; }

        public IconType IconType
        {
            get
            {
                switch (Status)
                {
                    case CapabilityItemStatus.Available:
                        return IconType.Capabilities;

                    case CapabilityItemStatus.UnAvailable:
                        return IconType.Capabilities_NA;

                    // Any status beyond the two named ones, such as a value cast from another
                    // integer, also shows the not-available icon.
                    default:
                        return IconType.Capabilities_NA;
                }
            }
        }
    }
}

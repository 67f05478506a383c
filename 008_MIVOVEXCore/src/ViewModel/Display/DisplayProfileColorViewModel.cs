/*
 * Builds the color settings view for one display. OnInitializeViewModelAsync asks the display
 * service for color settings under the model's unique display ID and wraps them in a container of
 * category DisplayColor, with a 100 ms throttle on updates. If the service returns null or an
 * exception is raised, the exception is logged and Settings stays null, so RefreshItems does
 * nothing.
 */
namespace MIVOVEX.Core.ViewModel.Display
{
    using global::System;
    using global::System.Threading.Tasks;
    using ML.CommonLibrary.Logging;
    using MIVOVEX.Core.Model;
    using MIVOVEX.Core.Service.Display;
    using MIVOVEX.Core.ViewModel;
    using MIVOVEX.Core.ViewModel.IndividualSettings.Display;

    public class DisplayProfileColorViewModel : AsyncBaseViewModel
    {
        #region Public Fields

        /// <summary>
        /// Supplies the UniqueDisplayID that the color settings are loaded for during
        /// initialization.
        /// </summary>
        public DisplayInformation Model;
        #endregion

        #region Constructors

        public DisplayProfileColorViewModel(DisplayViewModel container, DisplayInformation model)
        {
            Model = model;
            Container = container;
        }
        #endregion

        #region Public Properties

        /// <summary>
        /// Property to get and set parent view model
        /// </summary>
        public DisplayViewModel Container { get; }

        public DisplaySettingContainerViewModel Settings
        {
            get
            {
                return _allColorSettings;
            }
            set
            {
                // Set stores the value first; the call after it then raises the change
                // notification for Settings.
                base.Set(ref _allColorSettings, value);
                SafeRaisePropertyChanged();
            }
        }
        #endregion

        #region Private Fields

        private DisplaySettingContainerViewModel _allColorSettings;
        #endregion
        #region Public Methods
        public void RefreshItems()
        {
            // Null-conditional, because Settings is only assigned when initialization loaded
            // non-null settings.
            Settings?.RefreshItems();
        }

        #endregion

        #region Protected Methods

        protected override async Task OnInitializeViewModelAsync()
        {
            try
            {
                IDisplayService displayService = GetService<IDisplayService>();

                // Result blocks until the service task completes; the cast throws if the returned
                // object is not IColorSettings, and the catch below logs that.
                IColorSettings settings = (IColorSettings)displayService.GetColorSettingsAsync(Model.UniqueDisplayID).Result;
                if (settings != null)
                {
                    // Assigns the backing field directly, so no change notification for Settings
                    // is raised here.
                    _allColorSettings = new DisplaySettingContainerViewModel(settings, SettingCategory.DisplayColor);
                    _allColorSettings.SetThrottledSettingsUpdateDelay(TimeSpan.FromMilliseconds(100));
                }
            }
            catch (Exception e)
            {
                LoggingServices.Instance.WriteLine<DisplayProfileColorViewModel>("OnInitializeViewModelAsync. Exception:" + e.Message + e.InnerException?.ToString(), LogLevel.Error);
            }

            await Task.CompletedTask;
        }
        #endregion

    }
}

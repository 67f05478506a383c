/*
 * Loads and exposes the color settings of one display. On initialization it asks the display
 * service for the settings belonging to the model's unique display ID, wraps them in a settings
 * container with a 100 ms update delay, and publishes the container through Settings. RefreshItems
 * forwards to that container. Load errors are logged and not rethrown.
 */
using MIVOVEX.Core.Model;
using MIVOVEX.Core.Service.Display;
using MIVOVEX.Core.ViewModel.IndividualSettings.Display;

using ML.CommonLibrary.Logging;

using System;
using System.Threading.Tasks;

namespace MIVOVEX.Core.ViewModel.Display.Profiles
{
    public class DisplayProfileColorViewModel : AsyncBaseViewModel
    {
        public DisplayInformation Model;

        public DisplayViewModel Container { get; }
        public DisplayProfileColorViewModel(DisplayViewModel container, DisplayInformation model)
        {
            Model = model;
            Container = container;
        }

        private DisplaySettingContainerViewModel _allColorSettings;
        public DisplaySettingContainerViewModel Settings
        {
            get
            {
                return _allColorSettings;
            }
            set
            {
                Set(ref _allColorSettings, value);
                this.SafeRaisePropertyChanged(nameof(Settings));
            }
        }
        public void RefreshItems()
        {
            Settings?.RefreshItems();
        }

        protected override async Task OnInitializeViewModelAsync()
        {
            try
            {
                var service = GetService<IDisplayService>();
                // Blocks until the service call finishes. A failing call or a result that is not
                // IColorSettings throws, and the catch below handles it.
                var colorSettings = (IColorSettings)service.GetColorSettingsAsync(Model.UniqueDisplayID).GetAwaiter().GetResult();
                // When the service returns null, Settings stays null and RefreshItems does nothing.
                if (colorSettings != null)
                {
                    // Assigns the property, so a change notification is raised
                    // here.
                    Settings = new DisplaySettingContainerViewModel(colorSettings, SettingCategory.DisplayColor);
                    _allColorSettings.SetThrottledSettingsUpdateDelay(TimeSpan.FromMilliseconds(100));
                }
            }
            catch (Exception x)
            {
                // Swallowing the exception lets initialization complete, with Settings left
                // unassigned.
                LoggingServices.Instance.WriteLine<DisplayProfileColorViewModel>($"{nameof(OnInitializeViewModelAsync)}. Exception:{x.Message}{x.InnerException}", LogLevel.Error, null);
            }
            // Awaits an already completed task, so the method effectively runs synchronously.
            await Task.CompletedTask;
        }
    }
}

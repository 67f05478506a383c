using System.Threading.Tasks;
using MIVOVEX.Core.Service.Common;
using MIVOVEX.Core.Service.Database;
using MIVOVEX.Core.Service.DesktopBridge;
using MIVOVEX.Core.Service.Preferences;
using MIVOVEX.Core.ViewModel.Home;
using ML.CommonLibrary.Model.Bridge;
using ML.CommonLibrary.Model.DataAccess;
using ML.CommonLibrary.Model.Preferences;
using ML.CommonLibrary.Model.System;

namespace MIVOVEX.Core.Service.Home
{
    /// <summary>
    /// The home page's data: the background image (preference "BackgroundImage", else the current
    /// theme's), the platform id and the driver's control-panel facts from the tray, the corporate
    /// flag (games not shown) and the program list's first sort mode.
    /// Bridge calls run off the caller's context: view models wait for them on the UI thread.
    /// </summary>
    public class HomeService : IHomeService
    {
        private const string BackgroundImageKey = "BackgroundImage";

        public async Task<IFeatureImage> GetBackgroundImageAsync()
        {
            var stored = await Task.Run(() => ServiceLocator.GetService<IDatabaseService>().Database.GetPreferencesSettingAsync(BackgroundImageKey)).ConfigureAwait(false);
            if (stored.Id > 0 && !string.IsNullOrEmpty(stored.Value))
            {
                return new FeatureImage(stored.Value);
            }
            var theme = ServiceLocator.GetService<IPreferencesService>()?.GetSelectedTheme();
            return new FeatureImage("ms-appx:///Assets/Themes/" + (int)(theme?.Themes ?? ThemeProfiles.DefaultTheme) + "/background.png");
        }

        public Task SetBackgroundImageAsync(string path) =>
            Task.Run(() => ServiceLocator.GetService<IDatabaseService>().Database.SavePreferencesAsync(new PreferencesTable { Name = BackgroundImageKey, Value = path }));

        public async Task<string> GetPlatformId()
        {
            var reply = await Task.Run(() => DesktopBridgeUtil.Call<PlatformId>(BridgeCommand.SystemGetPlatformID)).ConfigureAwait(false);
            return reply.IsSuccess ? reply.Payload.Id : null;
        }

        public async Task<bool> GetCorporateUserFlag()
        {
            var preferences = ServiceLocator.GetService<IPreferencesService>();
            return preferences != null && !await preferences.GetShowGamingEnabledValue().ConfigureAwait(false);
        }

        // Nothing stores another mode: the list starts sorted by name.
        public Task<ProgramSortMode> GetListSortMode() => Task.FromResult(ProgramSortMode.Name);

        public async Task<DriverCUIInfo> GetDriverCUIInfoAsync()
        {
            var reply = await Task.Run(() => DesktopBridgeUtil.Call<DriverCUIInfo>(BridgeCommand.DRIVER_CUI_INFO)).ConfigureAwait(false);
            return reply.IsSuccess ? reply.Payload : new DriverCUIInfo();
        }
    }
}

// The OneApp per-application D3D settings write the tray's D3D service handler calls: a thin
// adapter over the tray's D3DDriverInterface.SetD3DApplicationSettings.
using System.Text;
using System.Threading.Tasks;
using MIVOVEX.ML.BackgroundSysTray;

namespace OneApp.ZALSAREL.CoreLibrary.D3D
{
    public class D3DManager
    {
        /// <summary>
        /// The settings arrive as the ASCII text of the driver's application settings blob.
        /// </summary>
        public Task SetD3DSettingsAsync(string appName, string settings)
        {
            var appSettings = DriverInterface<D3DApplicationSettings>.GetStructure(Encoding.ASCII.GetBytes(settings));
            new D3DDriverInterface().SetD3DApplicationSettings(appName, appSettings);
            return Task.CompletedTask;
        }
    }
}

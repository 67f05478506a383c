using OneApp.ZALSAREL.CoreLibrary.D3D;
using System.Threading.Tasks;

namespace MIVOVEX.ML.BackgroundSysTray.Startup
{
    /// <summary>
    /// Applies global D3D driver settings at startup. This runs synchronously, so the returned task
    /// is already complete.
    /// </summary>
    public class D3DStartup
    {
        public async Task Invoke()
        {
            // Call method to perform D3D setings when MIVOVEX starts
            D3DDriverInterface d3dDriver = new D3DDriverInterface();
            d3dDriver.ProcessD3DStartupGlobal();

            await Task.CompletedTask;
        }
    }
}

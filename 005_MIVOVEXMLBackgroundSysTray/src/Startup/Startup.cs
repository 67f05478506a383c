using MIVOVEX.ML.BackgroundSysTray.ServiceModel;
using System.IO;
using System.Threading.Tasks;

namespace MIVOVEX.ML.BackgroundSysTray.Startup
{
    /// <summary>
    /// Runs the startup steps in order against the MIVOVEXApp.db file under the given app-data path.
    /// </summary>
    public class Startup
    {
        private readonly string _appDataPath;

        public Startup(string appDataPath)
        {
            _appDataPath = Path.Combine(appDataPath, "MIVOVEXApp.db");
        }

        public async Task Invoke()
        {
            // Waits for the service check before any settings are applied.
            await BaseServiceHandler.CheckServiceAvailabilityAsync();
            // Each step catches its own errors, except D3DStartup, so one failed step does not
            // stop the ones after it.
            await new PowerStartup(_appDataPath).Invoke();
		    // Configure video options should be end of the video startup 
            await new VideoStartup(_appDataPath).Invoke();	
            await new CaptureStartup(_appDataPath).Invoke();
            await new D3DStartup().Invoke();
        }
    }
}

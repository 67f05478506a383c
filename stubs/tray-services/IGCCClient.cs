// Stand-in for IGCCClient, the tray's WCF client of the Windows service "IGCCService": each call
// goes to the service over the local pipe "IGCCService" (see ServicePipe). No such service runs on
// these machines, so every call throws, and the start's ping leaves IGCCServiceAvailable "False".
using System;
using System.Threading.Tasks;

namespace MIVOVEX.ML.BackgroundSysTray.ServiceModel
{
    public class IGCCClient : IDisposable
    {
        private const string Service = "IGCCService";

        public Task<int> PingIntAsync(int value) => Task.Run(() => ServicePipe.Call<int>(Service, "PingInt", value));

        public Task<string> SetD3DDriverProfileAsync(string profile) => Task.Run(() => ServicePipe.Call<string>(Service, "SetD3DDriverProfile", profile));

        public Task<string> DeleteD3DDriverProfileAsync(string profileName) => Task.Run(() => ServicePipe.Call<string>(Service, "DeleteD3DDriverProfile", profileName));

        public bool SetD3DSettings(string appName, string settings) => ServicePipe.Call<bool>(Service, "SetD3DSettings", appName, settings);

        public void Dispose()
        {
        }
    }
}

/*
 * Records whether the IGCC service answers a ping by storing "True" or "False" under the
 * IGCCServiceAvailable key of the app's local settings, and reads that flag back as a bool for
 * callers such as derived handlers. The check has to run first for the read to reflect the
 * service; if the key was never written, the read gives false. A private helper starts the
 * IGCCService Windows service when it is not already running.
 */
using MIVOVEX.ML.BackgroundSysTray.ServiceModel.PlatformInfo;
using ML.CommonLibrary.Logging;
using OneApp.ZALSAREL.CoreLibrary.SystemInformation;
using System;
using System.ServiceProcess;
using System.Threading.Tasks;
using Windows.Storage;

namespace MIVOVEX.ML.BackgroundSysTray.ServiceModel
{
    public class BaseServiceHandler
    {
        public static async Task CheckServiceAvailabilityAsync()
        {
            try
            {
                var localSettings = ApplicationData.Current.LocalSettings;
                // The flag is reset to False before pinging, so a failed ping leaves False behind
                // instead of a True from an earlier check.
                localSettings.Values["IGCCServiceAvailable"] = "False";

                using (IGCCClient client = new IGCCClient())
                {
                    LoggingServices.Instance.WriteLine<BaseServiceHandler>("ServiceAvailability. Checking is Svc available");
                    // Reaching the next line means the ping completed without throwing, and that
                    // alone marks the service available.
                    int nPingResult = await client.PingIntAsync(1);
                    LoggingServices.Instance.WriteLine<BaseServiceHandler>("ServiceAvailability. Service is available");
                    localSettings.Values["IGCCServiceAvailable"] = "True";
                    return;
                }
            }
            catch (Exception ex)
            {
                // Any failure, whether creating the client or pinging, is logged and swallowed, so
                // the task completes normally with the flag still False.
                LoggingServices.Instance.WriteLine<BaseServiceHandler>($"ServiceAvailability. IGCC Service not available:{ex.Message}{ex.InnerException}", LogLevel.Error);
            }
        }

        public static async Task<bool> ServiceAvailableAsync()
        {
            try
            {
                var localSettings = ApplicationData.Current.LocalSettings;
                // A missing key, a null value or text that bool.TryParse rejects all fall through
                // to false; TryParse ignores case, so "True" and "true" both give true.
                if (localSettings.Values.TryGetValue("IGCCServiceAvailable", out object value))
                {
                    if (value != null)
                    {
                        value = value.ToString();
                        if (bool.TryParse(value.ToString(), out bool bRunning))
                        {
                            return await Task.FromResult(bRunning);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<BaseServiceHandler>($"ServiceAvailableAsync. Exception:{ex.Message}{ex.InnerException}", LogLevel.Error);
            }
            return await Task.FromResult(false);
        }

        /// <summary>
        /// Start IGCC Service
        /// </summary>
        private static async Task StartIGCCService()
        {
            try
            {
                using (var service = new ServiceController("IGCCService"))
                {
                    // WaitForStatus throws a timeout exception if Running is not reached within
                    // 200 ms, and the catch below logs it even though Start was already requested.
                    TimeSpan timeout = TimeSpan.FromMilliseconds(200);

                    if (service.Status != ServiceControllerStatus.Running)
                    {
                        LoggingServices.Instance.WriteLine<BaseServiceHandler>($"StartIGCCService. Attempting to start OneApp service");
                        service.Start();
                        service.WaitForStatus(ServiceControllerStatus.Running, timeout);
                        LoggingServices.Instance.WriteLine<BaseServiceHandler>($"StartIGCCService. OneApp service started");
                    }
                }
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<BaseServiceHandler>($"StartIGCCService. Exception:{ex.Message}{ex.InnerException}", LogLevel.Error);
            }
            await Task.CompletedTask;
        }
    }
}

// Stand-in for DriverUpdateHandler, the tray's client of the driver update assistant: it asks the
// assistant, over the local pipe "DSAService" (see ServicePipe), to scan this machine's drivers or
// to install an update found by a scan. When the assistant is not there (as on these machines),
// the scan's reply says so with NoDSA and the install fails.
using System;
using ML.CommonLibrary.Model.Bridge;
using MIVOVEX.ML.BackgroundSysTray.ServiceModel;

namespace MIVOVEX.ML.BackgroundSysTray.RequestHandlers
{
    public class DriverUpdateHandler
    {
        private const string Service = "DSAService";

        public DriverUpdateInfo InvokeDriverScan(UpdateRequestPayload payload)
        {
            try
            {
                return ServicePipe.Call<DriverUpdateInfo>(Service, "Scan", payload?.Language, payload?.Country);
            }
            catch (System.ServiceModel.EndpointNotFoundException e)
            {
                return new DriverUpdateInfo { NoDSA = true, ErrorMsg = e.Message };
            }
        }

        public DriverUpdateResult UpdateDriverAsync(DriverInstallRequestPayload request)
        {
            try
            {
                return ServicePipe.Call<DriverUpdateResult>(Service, "Install", request?.SessionId, request?.Id);
            }
            catch (Exception e)
            {
                return new DriverUpdateResult { Success = false, Error = e.Message };
            }
        }
    }
}

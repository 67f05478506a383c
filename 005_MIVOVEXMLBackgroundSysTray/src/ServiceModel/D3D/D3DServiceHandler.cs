/*
 * Saves and deletes D3D driver profiles and applies per-application D3D settings. The input is
 * serialised to JSON and handed to the local D3DDriverInterface or D3DManager, and for the two
 * profile methods the JSON reply is deserialised into a payload. Each method also has a branch
 * that would route the call through IGCCClient, guarded by a local bSvcCall flag; if that branch
 * throws, the flag is cleared and the call falls back to the local path. Null input and caught
 * exceptions produce a payload whose Status is false.
 */
using ML.CommonLibrary.Logging;
using ML.CommonLibrary.Model.Bridge;
using ML.CommonLibrary.Model.Game;
using Newtonsoft.Json;
using OneApp.ZALSAREL.CoreLibrary.D3D;
using System;
using System.Text;
using System.Threading.Tasks;

namespace MIVOVEX.ML.BackgroundSysTray.ServiceModel.D3D
{
    public class D3DServiceHandler : BaseServiceHandler

    {

        public async Task<D3DDriverPayload> InvokeD3DSettingsSaveAsync(ProgramProfileTable profileTable)
        {
            // This default, with Status false, is what callers receive on null input or on any
            // exception caught below.
            D3DDriverPayload returnStatus = new D3DDriverPayload();
            returnStatus.Status = false;

            try
            {
                if (profileTable == null)
                {
                    LoggingServices.Instance.WriteLine<D3DDriverPayload>($"InvokeD3DSettingsSaveAsync. ProfileTable is Null",LogLevel.Error);
                    return await Task.FromResult(returnStatus);
                }
                // Invoke IGCC Service if running
                bool bSvcCall = false;
                // bSvcCall is set to false just above, so the && short-circuits:
                // ServiceAvailableAsync is not awaited, the block is skipped and the local call
                // below handles the save.
                if (bSvcCall && await ServiceAvailableAsync())
                {
                    bSvcCall = true;
                    try
                    {
                        using (IGCCClient client = new IGCCClient())
                        {
                            LoggingServices.Instance.WriteLine<SystrayAppContext>("InvokeD3DSettingsSaveAsync. Saving drd settings in IGCC Svc");
                            string d3dResult = await client.SetD3DDriverProfileAsync(JsonConvert.SerializeObject(profileTable));
                            returnStatus = JsonConvert.DeserializeObject<D3DDriverPayload>(d3dResult);
                        }
                    }
                    catch (Exception ex)
                    {
                        LoggingServices.Instance.WriteLine<SystrayAppContext>($"InvokeD3DSettingsSaveAsync. IGCCClient Exception:{ex.Message}{ex.InnerException}", LogLevel.Error);
                        returnStatus.Status = false;
                        // Clearing bSvcCall after a service failure sends the request down the
                        // local path below instead of returning the failed payload.
                        bSvcCall = false;
                    }
                }

                if (!bSvcCall)
                {
                    string d3dResult = await new D3DDriverInterface().SetD3DDriverProfile(JsonConvert.SerializeObject(profileTable));
                    // The local result is returned from here, so the final return is reached only
                    // after a caught exception.
                    return JsonConvert.DeserializeObject<D3DDriverPayload>(d3dResult);
                }

            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<SystrayAppContext>($"InvokeD3DSettingsSaveAsync. IGCCClient Exception:{ex.Message}{ex.InnerException}", LogLevel.Error);
            }
            return await Task.FromResult(returnStatus);
        }


        public async Task<D3DDeleteDriverPayload> InvokeD3DSettingsDeleteAsync(string profileTable)
        {
            D3DDeleteDriverPayload returnStatus = new D3DDeleteDriverPayload();
            returnStatus.Status = false;

            try
            {
                if (profileTable == null)
                {
                    LoggingServices.Instance.WriteLine<D3DDriverPayload>($"InvokeD3DSettingsDeleteAsync. ProfileTable is Null", LogLevel.Error);
                    return await Task.FromResult(returnStatus);
                }
                // Invoke IGCC Service if running
                bool bSvcCall = false;
                // As in the save method, the initial false short-circuits this test, so deletion
                // goes straight to the local interface.
                if (bSvcCall && await ServiceAvailableAsync())
                {
                    bSvcCall = true;
                    try
                    {
                        using (IGCCClient client = new IGCCClient())
                        {
                            LoggingServices.Instance.WriteLine<SystrayAppContext>("InvokeD3DSettingsDeleteAsync. Saving drd settings in IGCC Svc");
                            // Serialising a string yields a quoted JSON string literal, so the
                            // service would receive profileTable wrapped in quotes with inner
                            // characters escaped.
                            string d3dResult = await client.DeleteD3DDriverProfileAsync(JsonConvert.SerializeObject(profileTable));
                            returnStatus = JsonConvert.DeserializeObject<D3DDeleteDriverPayload>(d3dResult);
                        }
                    }
                    catch (Exception ex)
                    {
                        LoggingServices.Instance.WriteLine<SystrayAppContext>($"InvokeD3DSettingsDeleteAsync. IGCCClient Exception:{ex.Message}{ex.InnerException}", LogLevel.Error);
                        returnStatus.Status = false;
                        bSvcCall = false;
                    }
                }

                if (!bSvcCall)
                {
                    // Whatever DeleteD3DDriverProfile returns is serialised and then read back as
                    // D3DDeleteDriverPayload, so Json.NET carries values across by matching
                    // property names.
                    string d3dResult = JsonConvert.SerializeObject(new D3DDriverInterface().DeleteD3DDriverProfile(profileTable));
                    return JsonConvert.DeserializeObject<D3DDeleteDriverPayload>(d3dResult);
                }

            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<SystrayAppContext>($"InvokeD3DSettingsDeleteAsync. IGCCClient Exception:{ex.Message}{ex.InnerException}", LogLevel.Error);
            }
            return await Task.FromResult(returnStatus);
        }

        /// <summary>
        /// Invoke In IGCC Service to Save
        /// </summary>
        public async Task InvokeD3DSettingInSvcSave(string appName, byte[] byteData)
        {
            // ASCII decoding turns every byte above 0x7F into '?'. A null array throws here,
            // outside any try, so the exception surfaces through the returned task.
            string strByteValue = Encoding.ASCII.GetString(byteData);

            // An empty array decodes to an empty string, and nothing is saved.
            if (!string.IsNullOrEmpty(strByteValue))
            {
                // Invoke IGCC Service if running
                bool bSvcCall = false;
                if (bSvcCall && await ServiceAvailableAsync())
                {
                    bSvcCall = true;
                    try
                    {
                        using (IGCCClient client = new IGCCClient())
                        {
                            LoggingServices.Instance.WriteLine<SystrayAppContext>("SetD3DSettingsinSvc. Saving drd settings in IGCC Svc");
                            bool bResult = client.SetD3DSettings(appName, strByteValue);
                        }
                    }
                    catch (Exception ex)
                    {
                        LoggingServices.Instance.WriteLine<SystrayAppContext>($"SetD3DSettingsinSvc. IGCCClient Exception:{ex.Message}{ex.InnerException}", LogLevel.Error);
                        bSvcCall = false;
                    }
                }

                if (!bSvcCall)
                {
                    // The local save receives the decoded string, not the original bytes.
                    new D3DManager().SetD3DSettingsAsync(appName, strByteValue);
                }
            }
            await Task.CompletedTask;
        }
    }
}

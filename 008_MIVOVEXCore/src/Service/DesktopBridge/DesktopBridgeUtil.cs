/*
 * Sends one command with an optional payload to the desktop bridge service obtained from the
 * ServiceLocator and wraps the outcome in a DesktopBridgeResponse. Call first waits for a valid
 * connection, then either awaits the reply or sends without waiting. Exceptions raised while
 * resolving the service, connecting or awaiting the reply are logged and returned as a failed
 * response instead of propagating. When exitApp is set, the finally block asks the application to
 * exit on every path, including failures and the branch that does not wait.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using ML.CommonLibrary.Logging;
using ML.CommonLibrary.Model.Bridge;

namespace MIVOVEX.Core.Service.DesktopBridge
{
    public static class DesktopBridgeUtil
    {
        /// <summary>
        /// Makes a direct call to the Desktop Bridge without performing ANY check on that service.
        /// The UWP service must be connected when this method is called.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="comand">The comand.</param>
        /// <param name="payload">The payload.</param>
        /// <param name="bWait">if set to <c>true</c> [b wait].</param>
        /// <returns></returns>
        public async static Task<DesktopBridgeResponse<T>> Call<T>(BridgeCommand comand, object payload = null, bool bWait = true, bool exitApp = false) where T : new()
        {
            // Built before the try so each failure path can attach the request to its failed
            // response.
            DesktopBridgeRequest request = new DesktopBridgeRequest(comand, payload);
            try
            {
                IDesktopBridgeService bridge = ServiceLocator.GetService<IDesktopBridgeService>();
                // Waits up to 60 seconds; with CancellationToken.None only the timeout or the
                // service can end the wait, and false yields a failed response with no cause.
                bool b = await bridge.WaitForValidConnectionAsync(TimeSpan.FromSeconds(60), CancellationToken.None);
                if (!b)
                {
                    LoggingServices.Instance.WriteLine<DesktopBridgeRequest>($"Call {comand.ToString()}. desktop bridge connection failed", LogLevel.Error);
                    return DesktopBridgeResponse<T>.CreateFailedResponse(request);
                }

                if (bWait)
                {

                    DesktopBridgeResponse<T> response = await bridge.SendAsync<T>(request);
                    // A reply with a null Payload is treated as failure, so the service's own
                    // response is returned only when it carries a payload.
                    if (response != null && response.Payload != null)
                        return response;
                    else
                    {
                        LoggingServices.Instance.WriteLine<DesktopBridgeRequest>($"Call {comand.ToString()}. Response is null:", LogLevel.Error);
                        return DesktopBridgeResponse<T>.CreateFailedResponse(request);
                    }
                }
                else
                {
                    // don't bother waiting for a response.
                    bridge.SendAsync<T>(request);
                    // Callers passing bWait false get null, not a response object, and exceptions
                    // from the unawaited send are not caught by the handlers below.
                    return null;
                }
                
            }
            catch(DesktopBridgeRequestException br)
            {
                // Each handler logs the command and exception and returns a failed response with
                // the exception as FailedCause.
                LoggingServices.Instance.WriteLine<DesktopBridgeRequest>($"DesktopBridgeRequestException. Call {comand.ToString()}." +
                    $"failed to send desktop bridge message Exception:{br.Message}{br.InnerException}",LogLevel.Error);
                return DesktopBridgeResponse<T>.CreateFailedResponse(request, br);
            }
            catch (TaskCanceledException tc)
            {
                // Sits before the general Exception handler, as C# requires for a more specific
                // type, so cancellations are logged as such.
                LoggingServices.Instance.WriteLine<DesktopBridgeRequest>($"TaskCanceledException. Call {comand.ToString()}. desktop bridge connection cancelled. " +
                    $"Exception:{tc.Message}{tc.InnerException}",LogLevel.Error);
                return DesktopBridgeResponse<T>.CreateFailedResponse(request, tc);
            }
            catch (Exception e)
            {
                LoggingServices.Instance.WriteLine<DesktopBridgeRequest>($"Exception. Call {comand.ToString()}. desktop bridge connection exception " +
                    $"Exception:{e.Message}{e.InnerException}",LogLevel.Error);
                return DesktopBridgeResponse<T>.CreateFailedResponse(request, e);
            }
            finally
            {
                // The app ends once the request has been answered, as the caller asked.
                if (exitApp)
                    Windows.UI.Xaml.Application.Current?.Exit();
            }
        }
    }
}

/*
 * Holds the current app service connection in a TaskCompletionSource that completes when a
 * connection is attached, so callers can wait for it and later attachments can swap it out.
 * SendAsync refuses to send before a connection exists and turns a transport failure or a non-OK
 * status into a DesktopBridgeRequestException. It deserializes the response JSON into T. Incoming
 * requests go to the hotplug handler, and an empty reply is sent afterwards.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using ML.CommonLibrary.Logging;
using Newtonsoft.Json;
using Windows.ApplicationModel.AppService;
using Windows.Foundation.Collections;

namespace MIVOVEX.Core.Service.DesktopBridge
{
    /// <summary>
    /// The front end's end of the tray's app service connection: requests go as "request" (the
    /// command's name) and "request_payload" (JSON); the tray answers "Status" ("OK") and
    /// "response" (JSON). What the tray pushes goes to the IHotplugHandler.
    /// </summary>
    public class DesktopBridgeService : IDesktopBridgeService
    {
        /// <summary>
        /// This stays incomplete until the first connection arrives. It is replaced by a fresh
        /// source when the current connection closes, which makes IsConnectionValid false again.
        /// </summary>
        private TaskCompletionSource<AppServiceConnection> _connected = new TaskCompletionSource<AppServiceConnection>();

        public string Name => nameof(DesktopBridgeService);

        public bool IsInitialized { get; private set; }

        public bool IsConnectionValid => _connected.Task.IsCompleted;

        public Task InitializeAsync()
        {
            IsInitialized = true;
            return Task.CompletedTask;
        }

        public Task<bool> AttachConnectionAsync(AppServiceConnection connection)
        {
            connection.RequestReceived += OnRequestReceived;
            connection.ServiceClosed += (sender, args) =>
            {
                LoggingServices.Instance.WriteLine<DesktopBridgeService>("AttachConnectionAsync. connection closed", LogLevel.Info);
                var current = _connected.Task;
                // The reset happens only when the closing connection is the current one, so a late
                // close from a connection that was already replaced leaves the newer connection in
                // place.
                if (current.IsCompleted && current.Result == sender)
                {
                    _connected = new TaskCompletionSource<AppServiceConnection>();
                }
            };
            // A new connection (the tray reconnects) replaces the one before.
            if (!_connected.TrySetResult(connection))
            {
                var replaced = new TaskCompletionSource<AppServiceConnection>();
                replaced.SetResult(connection);
                _connected = replaced;
            }
            return Task.FromResult(true);
        }

        public async Task<bool> WaitForValidConnectionAsync(TimeSpan timeout, CancellationToken token)
        {
            var connected = _connected.Task;
            // Returns true when a connection arrives before the timeout. The token cancels only
            // the delay, and a cancelled delay wins WhenAny, which yields false instead of
            // throwing.
            return await Task.WhenAny(connected, Task.Delay(timeout, token)).ConfigureAwait(false) == connected;
        }

        public async Task<DesktopBridgeResponse<T>> SendAsync<T>(DesktopBridgeRequest request) where T : new()
        {
            var message = new ValueSet { { "request", request.Command.ToString() } };
            if (request.HasPayload)
            {
                message.Add("request_payload", request.SerializePayload());
            }
            // The field is read once, so the check and the send use the same connection even if it
            // is swapped in between.
            var connection = _connected.Task;
            if (!connection.IsCompleted)
            {
                throw new DesktopBridgeRequestException(request, AppServiceResponseStatus.Failure);
            }
            var response = await connection.Result.SendMessageAsync(message);
            if (response.Status != AppServiceResponseStatus.Success)
            {
                throw new DesktopBridgeRequestException(request, response.Status);
            }
            response.Message.TryGetValue("response", out object payload);
            response.Message.TryGetValue("Status", out object status);
            // Comparing from the literal side means a missing Status, which is null, fails the
            // check without a NullReferenceException.
            if (!"OK".Equals(status))
            {
                throw new DesktopBridgeRequestException($"Request {request.Command} failed: {payload}");
            }
            // When there is no "response" key, the result is default(T), which is null for a
            // reference type T despite the new() constraint.
            return new DesktopBridgeResponse<T>(request, payload == null ? default(T) : JsonConvert.DeserializeObject<T>((string)payload));
        }

        public void Dispose()
        {
            if (_connected.Task.IsCompleted)
            {
                _connected.Task.Result.Dispose();
            }
        }

        private async void OnRequestReceived(AppServiceConnection sender, AppServiceRequestReceivedEventArgs args)
        {
            try
            {
                await ServiceLocator.GetService<IHotplugHandler>().HandleHotplug(args);
            }
            catch (Exception e)
            {
                LoggingServices.Instance.WriteLine<DesktopBridgeService>("OnRequestReceived. Exception:" + e.Message, LogLevel.Error);
            }
            args.Request.SendResponseAsync(new ValueSet());
        }
    }
}

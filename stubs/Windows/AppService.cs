// Stand-in for Windows.ApplicationModel.AppService (WinRT): a connection between a client and
// the app that provides a named app service. On Windows the system starts the providing app and
// hands it its end of each new connection at background activation; here a provider registers
// for the service name with AppServiceProviders, in the same process, and is handed its end the
// same way. Each end raises RequestReceived for the messages the other end sends, and
// ServiceClosed when the other end is disposed.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Windows.Foundation;
using Windows.Foundation.Collections;

namespace Windows.ApplicationModel.AppService
{
    public enum AppServiceConnectionStatus
    {
        Success = 0,
        AppServiceUnavailable = 3
    }

    public enum AppServiceResponseStatus
    {
        Success = 0,
        Failure = 1
    }

    public enum AppServiceClosedStatus
    {
        Completed = 0
    }

    /// <summary>The providers of app services in this process, by service name.</summary>
    public static class AppServiceProviders
    {
        private static readonly Dictionary<string, Action<AppServiceConnection>> _providers = new Dictionary<string, Action<AppServiceConnection>>();

        /// <summary>onConnection is handed the provider's end of each connection a client opens.</summary>
        public static void Register(string appServiceName, Action<AppServiceConnection> onConnection)
        {
            lock (_providers) { _providers[appServiceName] = onConnection; }
        }

        public static void Unregister(string appServiceName)
        {
            lock (_providers) { _providers.Remove(appServiceName); }
        }

        internal static Action<AppServiceConnection> Find(string appServiceName)
        {
            lock (_providers) { return appServiceName != null && _providers.TryGetValue(appServiceName, out var provider) ? provider : null; }
        }
    }

    public sealed class AppServiceConnection : IDisposable
    {
        private AppServiceConnection _peer;

        public string PackageFamilyName { get; set; }

        public string AppServiceName { get; set; }

        public event TypedEventHandler<AppServiceConnection, AppServiceRequestReceivedEventArgs> RequestReceived;

        public event TypedEventHandler<AppServiceConnection, AppServiceClosedEventArgs> ServiceClosed;

        public Task<AppServiceConnectionStatus> OpenAsync()
        {
            var provider = AppServiceProviders.Find(AppServiceName);
            if (provider == null)
            {
                return Task.FromResult(AppServiceConnectionStatus.AppServiceUnavailable);
            }
            var providerEnd = new AppServiceConnection { PackageFamilyName = PackageFamilyName, AppServiceName = AppServiceName, _peer = this };
            _peer = providerEnd;
            provider(providerEnd);
            return Task.FromResult(AppServiceConnectionStatus.Success);
        }

        /// <summary>Raises RequestReceived at the other end, on a pool thread, and completes with the response it sends.</summary>
        public Task<AppServiceResponse> SendMessageAsync(ValueSet message)
        {
            var peer = _peer;
            if (peer?.RequestReceived == null)
            {
                return Task.FromResult(new AppServiceResponse(new ValueSet(), AppServiceResponseStatus.Failure));
            }
            var response = new TaskCompletionSource<AppServiceResponse>();
            var args = new AppServiceRequestReceivedEventArgs(new AppServiceRequest(message, response));
            Task.Run(() => peer.RequestReceived?.Invoke(peer, args));
            return response.Task;
        }

        public void Dispose()
        {
            var peer = _peer;
            _peer = null;
            if (peer != null && peer._peer == this)
            {
                peer._peer = null;
                peer.ServiceClosed?.Invoke(peer, new AppServiceClosedEventArgs(AppServiceClosedStatus.Completed));
            }
        }
    }

    public sealed class AppServiceRequestReceivedEventArgs
    {
        internal AppServiceRequestReceivedEventArgs(AppServiceRequest request) { Request = request; }

        public AppServiceRequest Request { get; }
    }

    public sealed class AppServiceRequest
    {
        private readonly TaskCompletionSource<AppServiceResponse> _response;

        internal AppServiceRequest(ValueSet message, TaskCompletionSource<AppServiceResponse> response)
        {
            Message = message;
            _response = response;
        }

        public ValueSet Message { get; }

        /// <summary>Answers the request; a second answer fails.</summary>
        public IAsyncOperation<AppServiceResponseStatus> SendResponseAsync(ValueSet message)
        {
            var sent = _response.TrySetResult(new AppServiceResponse(message, AppServiceResponseStatus.Success));
            return new TaskAsyncOperation<AppServiceResponseStatus>(Task.FromResult(sent ? AppServiceResponseStatus.Success : AppServiceResponseStatus.Failure));
        }
    }

    public sealed class AppServiceResponse
    {
        internal AppServiceResponse(ValueSet message, AppServiceResponseStatus status)
        {
            Message = message;
            Status = status;
        }

        public ValueSet Message { get; }

        public AppServiceResponseStatus Status { get; }
    }

    public sealed class AppServiceClosedEventArgs
    {
        internal AppServiceClosedEventArgs(AppServiceClosedStatus status) { Status = status; }

        public AppServiceClosedStatus Status { get; }
    }
}

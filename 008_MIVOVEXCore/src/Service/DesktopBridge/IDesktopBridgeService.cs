/*
 * Defines the link to the desktop side over a Windows AppServiceConnection. Callers attach a
 * connection, wait up to a timeout for it to become valid, then send typed requests and receive
 * responses.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Windows.ApplicationModel.AppService;

namespace MIVOVEX.Core.Service.DesktopBridge
{
    public interface IDesktopBridgeService : IService, IDisposable
    {
        Task<bool> AttachConnectionAsync(AppServiceConnection connection);

        Task<bool> WaitForValidConnectionAsync(TimeSpan timeout, CancellationToken token);

        bool IsConnectionValid { get; }

        Task<DesktopBridgeResponse<T>> SendAsync<T>(DesktopBridgeRequest request)
            where T : new();
    }
}

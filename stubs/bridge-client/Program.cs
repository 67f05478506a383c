// Stand-in for the front end until it starts: it provides the app service "SystemTraybackgroundmanager"
// as the front end does, takes the app's end of the tray's connection at its background activation,
// sends one bridge request from its command line ("request" = a BridgeCommand name,
// "request_payload" = JSON), prints the reply and every message the tray pushes (IGEData,
// IGENotification, IGEQuit), and stops when the tray closes the connection or at the end of its input.
//   BridgeClient.exe [<BridgeCommand> [<json payload>]]
using System;
using System.Linq;
using System.Threading.Tasks;
using Windows.ApplicationModel.Activation;
using Windows.ApplicationModel.AppService;
using Windows.Foundation.Collections;

namespace BridgeClient
{
    static class Program
    {
        private static readonly TaskCompletionSource<AppServiceConnection> _connected = new TaskCompletionSource<AppServiceConnection>();
        private static readonly TaskCompletionSource<bool> _closed = new TaskCompletionSource<bool>();

        static int Main(string[] args)
        {
            AppServiceProviders.Register("SystemTraybackgroundmanager", OnBackgroundActivated);
            Console.WriteLine("waiting for the tray");
            var connection = _connected.Task.Result;
            var status = AppServiceResponseStatus.Success;
            if (args.Length > 0)
            {
                var request = new ValueSet { { "request", args[0] } };
                if (args.Length > 1)
                {
                    request.Add("request_payload", args[1]);
                }
                var response = connection.SendMessageAsync(request).Result;
                status = response.Status;
                Print($"reply ({status})", response.Message);
            }
            Task.WaitAny(_closed.Task, Task.Run(() => Console.In.ReadToEnd()));
            connection.Dispose();
            return status == AppServiceResponseStatus.Success ? 0 : 1;
        }

        /// <summary>As a UWP app's OnBackgroundActivated: the app service's trigger details carry the app's end of the connection.</summary>
        private static void OnBackgroundActivated(BackgroundActivatedEventArgs args)
        {
            var connection = (args.TaskInstance.TriggerDetails as AppServiceTriggerDetails).AppServiceConnection;
            Console.WriteLine($"connected: {connection.PackageFamilyName} {connection.AppServiceName}");
            connection.RequestReceived += (sender, e) =>
            {
                Print("push", e.Request.Message);
                e.Request.SendResponseAsync(new ValueSet());
            };
            connection.ServiceClosed += (sender, e) =>
            {
                Console.WriteLine("closed by the tray");
                _closed.TrySetResult(true);
            };
            _connected.TrySetResult(connection);
        }

        private static void Print(string what, ValueSet message)
        {
            Console.WriteLine(what + ":" + string.Concat(message.Select(x => $"\n  {x.Key} = {x.Value ?? "(null)"}")));
        }
    }
}

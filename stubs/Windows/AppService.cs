// Stand-in for Windows.ApplicationModel.AppService (WinRT): a connection between a client and
// the app that provides a named app service, between two processes. On Windows the system starts
// the providing app and hands it its end of each new connection at background activation; here
// the providing app listens for its service with AppServiceProviders (as its host would for the
// services the app declares) on a local pipe named after the package family and the service, in
// the package's local folder (ApplicationData.Current.LocalFolder), and is handed its end the same
// way: BackgroundActivatedEventArgs whose TaskInstance.TriggerDetails is AppServiceTriggerDetails.
// Each end raises RequestReceived (on a pool thread) for the messages the other end sends, and
// ServiceClosed when the other end is disposed or its process ends. Values travel as the code puts
// them (strings, bools, numbers, null); an Exception travels as its message.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Pipes;
using System.Threading;
using System.Threading.Tasks;
using Windows.ApplicationModel.Activation;
using Windows.ApplicationModel.Background;
using Windows.Foundation;
using Windows.Foundation.Collections;
using Windows.Storage;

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

    /// <summary>The app services this process provides: it listens for each and activates the app in the background for each connection.</summary>
    public static class AppServiceProviders
    {
        private static readonly Dictionary<string, Action<BackgroundActivatedEventArgs>> _providers = new Dictionary<string, Action<BackgroundActivatedEventArgs>>();

        /// <summary>onBackgroundActivated is handed the provider's end of each connection a client opens to this package's service appServiceName.</summary>
        public static void Register(string appServiceName, Action<BackgroundActivatedEventArgs> onBackgroundActivated)
        {
            var familyName = Package.Current.Id.FamilyName;
            var path = AppServiceConnection.PipePath(familyName, appServiceName);
            lock (_providers)
            {
                var listening = _providers.ContainsKey(path);
                _providers[path] = onBackgroundActivated;
                if (!listening)
                {
                    Listen(path, familyName, appServiceName);
                }
            }
        }

        private static void Listen(string path, string familyName, string appServiceName)
        {
            var pipe = new NamedPipeServerStream(path, PipeDirection.InOut, NamedPipeServerStream.MaxAllowedServerInstances, PipeTransmissionMode.Byte, PipeOptions.Asynchronous);
            pipe.BeginWaitForConnection(result =>
            {
                pipe.EndWaitForConnection(result);
                Listen(path, familyName, appServiceName);
                var connection = new AppServiceConnection { PackageFamilyName = familyName, AppServiceName = appServiceName };
                Action<BackgroundActivatedEventArgs> onBackgroundActivated;
                lock (_providers) { onBackgroundActivated = _providers[path]; }
                // The app may send as soon as it has its end; messages are read once it has
                // taken its end and attached its handlers.
                connection.Attach(pipe, false);
                onBackgroundActivated(new BackgroundActivatedEventArgs(new AppServiceTriggerDetails(connection)));
                connection.StartReading();
            }, null);
        }
    }

    public sealed class AppServiceTriggerDetails
    {
        internal AppServiceTriggerDetails(AppServiceConnection connection) { AppServiceConnection = connection; }

        public AppServiceConnection AppServiceConnection { get; }
    }

    public sealed class AppServiceConnection : IDisposable
    {
        internal const byte MessageFrame = 0, ResponseFrame = 1;
        private readonly object _writeLock = new object();
        private readonly Dictionary<int, TaskCompletionSource<AppServiceResponse>> _pending = new Dictionary<int, TaskCompletionSource<AppServiceResponse>>();
        private PipeStream _pipe;
        private int _lastId;
        private bool _disposed;
        private bool _ended;

        public string PackageFamilyName { get; set; }

        public string AppServiceName { get; set; }

        public event TypedEventHandler<AppServiceConnection, AppServiceRequestReceivedEventArgs> RequestReceived;

        public event TypedEventHandler<AppServiceConnection, AppServiceClosedEventArgs> ServiceClosed;

        internal static string PipePath(string packageFamilyName, string appServiceName) =>
            Path.Combine(ApplicationData.Current.LocalFolder.Path, packageFamilyName + "." + appServiceName);

        /// <summary>AppServiceUnavailable when no app of the package listens for the service.</summary>
        public Task<AppServiceConnectionStatus> OpenAsync()
        {
            return Task.Run(() =>
            {
                var pipe = new NamedPipeClientStream(".", PipePath(PackageFamilyName, AppServiceName), PipeDirection.InOut, PipeOptions.Asynchronous);
                try
                {
                    pipe.Connect(2000);
                }
                catch (Exception e) when (e is TimeoutException || e is IOException)
                {
                    pipe.Dispose();
                    return AppServiceConnectionStatus.AppServiceUnavailable;
                }
                Attach(pipe);
                return AppServiceConnectionStatus.Success;
            });
        }

        /// <summary>Raises RequestReceived at the other end and completes with the response it sends (Failure if the connection closes first).</summary>
        public Task<AppServiceResponse> SendMessageAsync(ValueSet message)
        {
            var response = new TaskCompletionSource<AppServiceResponse>();
            var id = Interlocked.Increment(ref _lastId);
            var frame = Frame(MessageFrame, id, AppServiceResponseStatus.Success, message);
            lock (_pending)
            {
                _pending[id] = response;
            }
            if (_ended || !Write(frame))
            {
                Complete(id, new AppServiceResponse(new ValueSet(), AppServiceResponseStatus.Failure));
            }
            return response.Task;
        }

        public void Dispose()
        {
            _disposed = true;
            _pipe?.Dispose();
        }

        internal void Attach(PipeStream pipe, bool read = true)
        {
            _pipe = pipe;
            if (read)
            {
                StartReading();
            }
        }

        internal void StartReading()
        {
            new Thread(Read) { IsBackground = true }.Start();
        }

        /// <summary>One frame: kind, id, status and the values; throws ArgumentException for a value no ValueSet carries.</summary>
        internal static MemoryStream Frame(byte kind, int id, AppServiceResponseStatus status, ValueSet message)
        {
            var frame = new MemoryStream();
            var writer = new BinaryWriter(frame);
            writer.Write(kind);
            writer.Write(id);
            writer.Write((byte)status);
            writer.Write(message.Count);
            foreach (var pair in message)
            {
                var value = pair.Value is Exception e ? e.Message : pair.Value;
                var code = Convert.GetTypeCode(value);
                if (code == TypeCode.Object)
                {
                    throw new ArgumentException($"A ValueSet carries no {value.GetType()}.", pair.Key);
                }
                writer.Write(pair.Key);
                writer.Write((byte)code);
                if (value != null)
                {
                    writer.Write(value is IFormattable number && (code == TypeCode.Double || code == TypeCode.Single)
                        ? number.ToString("R", CultureInfo.InvariantCulture)
                        : Convert.ToString(value, CultureInfo.InvariantCulture));
                }
            }
            return frame;
        }

        /// <summary>Writes one frame; false when the connection is not open or is gone.</summary>
        internal bool Write(MemoryStream frame)
        {
            try
            {
                lock (_writeLock)
                {
                    if (_pipe == null)
                    {
                        return false;
                    }
                    frame.WriteTo(_pipe);
                    _pipe.Flush();
                }
                return true;
            }
            catch (Exception e) when (e is IOException || e is ObjectDisposedException || e is InvalidOperationException)
            {
                return false;
            }
        }

        private void Read()
        {
            try
            {
                var reader = new BinaryReader(_pipe);
                while (true)
                {
                    var kind = reader.ReadByte();
                    var id = reader.ReadInt32();
                    var status = (AppServiceResponseStatus)reader.ReadByte();
                    var message = new ValueSet();
                    for (var count = reader.ReadInt32(); count > 0; count--)
                    {
                        var key = reader.ReadString();
                        var code = (TypeCode)reader.ReadByte();
                        message[key] = code == TypeCode.Empty ? null : Convert.ChangeType(reader.ReadString(), code, CultureInfo.InvariantCulture);
                    }
                    if (kind == ResponseFrame)
                    {
                        Complete(id, new AppServiceResponse(message, status));
                    }
                    else
                    {
                        Task.Run(() => Received(id, message));
                    }
                }
            }
            catch (Exception e) when (e is IOException || e is ObjectDisposedException)
            {
            }
            lock (_pending)
            {
                _ended = true;
                foreach (var response in _pending.Values)
                {
                    response.TrySetResult(new AppServiceResponse(new ValueSet(), AppServiceResponseStatus.Failure));
                }
                _pending.Clear();
            }
            if (!_disposed)
            {
                ServiceClosed?.Invoke(this, new AppServiceClosedEventArgs(AppServiceClosedStatus.Completed));
            }
        }

        private void Received(int id, ValueSet message)
        {
            var request = new AppServiceRequest(this, id, message);
            var received = RequestReceived;
            if (received == null)
            {
                Write(Frame(ResponseFrame, id, AppServiceResponseStatus.Failure, new ValueSet()));
                return;
            }
            received(this, new AppServiceRequestReceivedEventArgs(request));
        }

        private void Complete(int id, AppServiceResponse response)
        {
            TaskCompletionSource<AppServiceResponse> pending;
            lock (_pending)
            {
                if (!_pending.TryGetValue(id, out pending))
                {
                    return;
                }
                _pending.Remove(id);
            }
            pending.TrySetResult(response);
        }
    }

    public sealed class AppServiceRequestReceivedEventArgs
    {
        internal AppServiceRequestReceivedEventArgs(AppServiceRequest request) { Request = request; }

        public AppServiceRequest Request { get; }
    }

    public sealed class AppServiceRequest
    {
        private readonly AppServiceConnection _connection;
        private readonly int _id;
        private int _answered;

        internal AppServiceRequest(AppServiceConnection connection, int id, ValueSet message)
        {
            _connection = connection;
            _id = id;
            Message = message;
        }

        public ValueSet Message { get; }

        /// <summary>Answers the request; a second answer, or one on a closed connection, fails.</summary>
        public IAsyncOperation<AppServiceResponseStatus> SendResponseAsync(ValueSet message)
        {
            var frame = AppServiceConnection.Frame(AppServiceConnection.ResponseFrame, _id, AppServiceResponseStatus.Success, message);
            var sent = Interlocked.Exchange(ref _answered, 1) == 0 && _connection.Write(frame);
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

namespace Windows.ApplicationModel.Background
{
    /// <summary>The background task an app is activated for; for an app service, its TriggerDetails is the AppServiceTriggerDetails.</summary>
    public interface IBackgroundTaskInstance
    {
        object TriggerDetails { get; }
    }
}

namespace Windows.ApplicationModel.Activation
{
    public sealed class BackgroundActivatedEventArgs
    {
        internal BackgroundActivatedEventArgs(object triggerDetails) { TaskInstance = new BackgroundTaskInstance(triggerDetails); }

        public IBackgroundTaskInstance TaskInstance { get; }

        private sealed class BackgroundTaskInstance : IBackgroundTaskInstance
        {
            internal BackgroundTaskInstance(object triggerDetails) { TriggerDetails = triggerDetails; }

            public object TriggerDetails { get; }
        }
    }
}

/*
 * Ensures that only one process of the tray app runs per package variant and lets a later launch
 * tell the running one to reconnect its app service. The constructor picks the mutex and pipe
 * names, then Initialize decides whether this process is first: a first instance opens a named
 * pipe server and keeps reopening it after every connection, raising SecondInstanceConnected each
 * time. A later instance connects as a pipe client, sends a short command and reports false so its
 * caller can stop. On Windows a named mutex decides who is first; elsewhere the answer depends on
 * whether an existing pipe accepts a connection.
 */
using ML.CommonLibrary.Logging;
using System;
using System.IO.Pipes;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Threading;

namespace MIVOVEX.ML.BackgroundSysTray
{
    /// <summary>
    /// This class is based on Single Instance Application
    /// </summary>
    internal class SingleInstanceApp : IDisposable
    {
        /// <summary>
        /// First application would acquire it, which would represent it is first instance. The following instance would use this mutex to detect second instance.
        /// </summary>
        private Mutex _mutexApplication;

        /// <summary>
        /// Represents first instance (true) or second instance (false)
        /// </summary>
        private bool _firstApplicationInstance;

        /// <summary>
        /// First instance would spawn NamedPipeServerStream to listen for command and second instance will make use of NamedPipeClientStream to pass the data to first instance.
        /// </summary>
        private NamedPipeServerStream _namedPipeServerStream = null;

        /// <summary>
        /// Synchronization object to serialize access to NamedPipeServerStream between threads.
        /// </summary>
        private readonly object _namedPipeServerThreadLock = new object();

        /// <summary>
        /// Win32NT marks Windows; any other platform takes the non-Windows branches below for
        /// naming, instance detection and pipe security.
        /// </summary>
        private static readonly bool IsWindows = Environment.OSVersion.Platform == PlatformID.Win32NT;

        /// <summary>
        /// Defaults only; the constructor always overwrites both names.
        /// </summary>
        private string MutexName = "IGESystrayExtensionMutex";
        private string PipeName = "IGESystrayPipe";
        /// <summary>
        /// Constructor which is used to generate named pipe and mutex names
        /// </summary>
        public SingleInstanceApp()
        {
            // Both names are chosen from the current package's family name, so the app must run
            // with package identity for this call to succeed.
            string FamilyName = Windows.ApplicationModel.Package.Current.Id.FamilyName;
            LoggingServices.Instance.WriteLine<SingleInstanceApp>($"SingleInstanceApp: FamilyName: {FamilyName}", LogLevel.Information);
            // Comparing the upper-cased name makes the match case-insensitive; any family name
            // without the marker gets the Beta-suffixed names, so the two variants neither block
            // nor signal each other.
            if (FamilyName.ToUpperInvariant().Contains("INTELGRAPHICSEXPERIENCE"))
            {
                MutexName = "IGESystrayExtensionMutex";
                PipeName = "IGESystrayPipe";
            }
            else
            {
                MutexName = "IGESystrayExtensionMutexBeta";
                PipeName = "IGESystrayPipeBeta";
            }
            if (!IsWindows)
            {
                // Elsewhere the pipe is a socket file: one per user, in the app's local folder.
                PipeName = System.IO.Path.Combine(Windows.Storage.ApplicationData.Current.LocalFolder.Path, PipeName);
            }
        }

        /// <summary>
        /// Initializes application instance.
        /// Detects whether current instance is first or not and communicates with first instance.
        /// </summary>
        /// <returns>true if first instance; otherwise false.</returns>
        public bool Initialize()
        {
            // Both outcomes rely on the names fixed by the constructor, so Initialize must run
            // after construction and before anything waits on SecondInstanceConnected.
            if (IsApplicationFirstInstance())
            {
                NamedPipeServerCreateServer();
                return true;
            }
            else
            {
                // Off Windows the reconnect command was already sent while
                // IsApplicationFirstInstance probed the pipe, so sending it again here would
                // signal the first instance twice.
                if (IsWindows)
                {
                    // The returned connection result is ignored; this instance reports false
                    // whether or not the message arrived.
                    NamedPipeClientSendOptions("reconnectAppService");
                }
                return false;
            }
        }

        /// <summary>
        /// Dispose is called to clean the resources used by SingleInstanceApp class
        /// </summary>
        public void Dispose()
        {
            // Either field may still be null if Initialize never ran or this was not the first
            // instance, hence the separate checks.
            if (_namedPipeServerStream != null)
            {
                _namedPipeServerStream.Dispose();
            }
            if (_mutexApplication != null)
            {
                _mutexApplication.Dispose();
            }
        }

        /// <summary>
        /// Generate a random mutext name
        /// </summary>
        /// <param name="strName"></param>
        /// <returns></returns>
        private string RandomMutextInfo(string strName)
        {
            // Next(1, 1000) yields 1 to 999, so for "Name" the result ranges from "Name1" to
            // "Name999".
            Random r1 = new Random();
            int orgRandom = r1.Next(1, 1000);
            return strName + orgRandom;
        }
        /// <summary>
        /// Detects whether instance is first or not
        /// </summary>
        /// <returns>true if first instance; otherwise false</returns>
        private bool IsApplicationFirstInstance()
        {
            // The result is computed once and cached, so later calls never re-probe the mutex or
            // the pipe.
            if (_mutexApplication == null)
            {
                // createdNew comes back true only when this call created the named mutex; the
                // mutex is kept in a field so it stays alive, and blocks later instances, until
                // Dispose.
                _mutexApplication = new Mutex(true, MutexName, out _firstApplicationInstance);
                // A named mutex spans processes only on Windows: elsewhere an instance is running
                // when its pipe takes the connection that asks it to reconnect.
                if (!IsWindows)
                {
                    // If the socket file exists and the connect succeeds, another instance is
                    // running and the result is false; a missing file, or a leftover file whose
                    // connect fails or times out, makes this process first.
                    _firstApplicationInstance = !(System.IO.File.Exists(PipeName) && NamedPipeClientSendOptions("reconnectAppService"));
                }
            }
            return _firstApplicationInstance;
        }

        /// <summary>
        /// Filters command line arguments and puts into the variable to be transferred
        /// </summary>
        /// <param name="namedPipePayload">options to be sent across the pipe to the server/primary instance</param>
        private bool NamedPipeClientSendOptions(string namedPipePayload)
        {
            // Set to true straight after Connect, so the result reports whether a connection was
            // made, not whether the payload was fully written.
            var connected = false;
            try
            {
                using (NamedPipeClientStream namedPipeClientStream = new NamedPipeClientStream(".", PipeName, PipeDirection.Out))
                {
                    // A timeout or a failed connect throws, lands in the catch below and leaves
                    // the result false.
                    namedPipeClientStream.Connect(3500); // maximum time to wait for the connection: 3500 msecs
                    connected = true;

                    using (System.IO.StreamWriter sw = new System.IO.StreamWriter(namedPipeClientStream))
                    {
                        // No terminator or length is written; the server side in this class raises
                        // its event on the connection itself and does not read these bytes.
                        sw.Write(namedPipePayload);                       
                        sw.Flush();
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures are logged and swallowed, so callers see only the boolean result.
                LoggingServices.Instance.WriteLine<SingleInstanceApp>($"NamedPipeClientSendOptions: Exception: {ex.Message}{ex.InnerException?.ToString()}", LogLevel.Error);
            }
            return connected;
        }

        /// <summary>
        /// Gets rises when other instance is executed with options.
        /// </summary>
        public event EventHandler SecondInstanceConnected;

        /// <summary>
        /// Starts asynchronously waiting for a connection from a client
        /// </summary>
        /// <param name="iAsyncResult">The NamedPipeServerStream</param>
        private void NamedPipeServerConnectionCallback(IAsyncResult iAsyncResult)
        {
            try
            {
                // This throws ObjectDisposedException when Dispose has closed the stream while the
                // wait was pending, which the first catch treats as shutdown.
                _namedPipeServerStream.EndWaitForConnection(iAsyncResult);

                // The lock keeps handlers from running concurrently if callbacks from successive
                // servers overlap on pool threads.
                lock (_namedPipeServerThreadLock)
                {
                    SecondInstanceConnected?.Invoke(this, EventArgs.Empty);
                }
            }
            catch (ObjectDisposedException)
            {
                // The finally block still runs, but no new server is created, which ends the
                // listening loop after Dispose.
                return;
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<SingleInstanceApp>($"NamedPipeServerConnectionCallback: Exception: {ex.Message}{ex.InnerException?.ToString()}", LogLevel.Error);
            }
            finally
            {
                // With a limit of one server instance, this stream must be released before a new
                // server can take the same pipe name.
                _namedPipeServerStream.Dispose();
            }

            // Recreating the server after each connection forms the loop that lets every later
            // launch signal this instance again.
            NamedPipeServerCreateServer();
        }
        /// <summary>
        /// Create (recreate) named pipe server thread, begin waiting for client connections
        /// </summary>
        private void NamedPipeServerCreateServer()
        {
            // create pipe access control to enable app to operate on differen user accounts
            // Create a network service account SecurityIdentifier
            var networkServiceSid = new SecurityIdentifier(WellKnownSidType.NetworkServiceSid, null);

            // Create a Everyone group SecurityIdentifier
            var everyoneSid = new SecurityIdentifier(WellKnownSidType.WorldSid, null);

            // create PipeSecurity object needed for pipe security
            PipeSecurity pipeSecurity = new PipeSecurity();

            // create pipe access rule denying network service access to the pipe
            PipeAccessRule pipeAccessRule = new PipeAccessRule(networkServiceSid, PipeAccessRights.ReadWrite, AccessControlType.Deny);

            // add that pipe access rule to PipeSecurity object
            pipeSecurity.AddAccessRule(pipeAccessRule);

            // create pipe access rule allowing everyone access to the pipe
            pipeAccessRule = new PipeAccessRule(everyoneSid, PipeAccessRights.ReadWrite, AccessControlType.Allow);

            // add that pipe access rule to PipeSecurity object
            pipeSecurity.AddAccessRule(pipeAccessRule);

            // create the current user Identity. Pipe access control is Windows' own: Mono has no token
            // owner and takes no PipeSecurity, and there the pipe keeps its socket's file permissions.
            var currentUserSid = IsWindows ? WindowsIdentity.GetCurrent().Owner : null;

            if (currentUserSid != null)
            {
                // create pipe access rule allowing current user access to the pipe
                pipeAccessRule = new PipeAccessRule(currentUserSid, PipeAccessRights.FullControl, AccessControlType.Allow);

                // add that pipe access rule to PipeSecurity object
                pipeSecurity.AddAccessRule(pipeAccessRule);
            }

            // Inbound only, one instance, default buffer sizes; the access rules are passed only
            // on Windows, and elsewhere null is passed.
            _namedPipeServerStream = new NamedPipeServerStream(PipeName, PipeDirection.In, 1, PipeTransmissionMode.Byte, PipeOptions.Asynchronous, 0, 0, IsWindows ? pipeSecurity : null);
            // The callback reads the stream from the field, not from the async state, which is why
            // the field must be replaced before each new wait.
            _namedPipeServerStream.BeginWaitForConnection(NamedPipeServerConnectionCallback, _namedPipeServerStream);
        }
    }
}

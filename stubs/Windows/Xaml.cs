// Stand-in for the UWP host and the plain XAML types of Windows.UI.Xaml that the front end touches:
// the application (start, launch, background activation, suspend/resume, exit) with its UI thread's
// dispatcher, and its resources, visibility, flow direction, a dispatcher timer,
// routed events, the window's key state, brushes, fonts, images, flyout menu items, the media
// element and the collection view. No XAML is drawn here; these hold what the view models set.
using System;
using System.Collections.Generic;
using System.Threading;
using Windows.ApplicationModel.Activation;
using Windows.Storage.Streams;
using Windows.System;
using Windows.UI.Core;

namespace Windows.UI.Xaml
{
    /// <summary>
    /// The app, as the UWP host runs it: Start makes the calling thread the UI thread (its
    /// dispatcher loop), creates the app, listens for the app services the package's manifest
    /// declares (each connection activates the app in the background), launches it, and returns
    /// when the app exits; Suspend and Resume are the host's lifecycle steps.
    /// </summary>
    public class Application
    {
        public Application()
        {
            Current = this;
        }

        public static Application Current { get; private set; }

        public ResourceDictionary Resources { get; set; } = new ResourceDictionary();

        public event SuspendingEventHandler Suspending;

        public event EventHandler<object> Resuming;

        public static void Start(ApplicationInitializationCallback callback)
        {
            var dispatcher = Window.Current.Dispatcher;
            SynchronizationContext.SetSynchronizationContext(dispatcher.Context);
            callback(new ApplicationInitializationCallbackParams());
            var app = Current;
            foreach (var service in Windows.ApplicationModel.Package.Current.AppServiceNames)
            {
                // On a pool thread, as the connection comes: the app takes its end before any message is read.
                Windows.ApplicationModel.AppService.AppServiceProviders.Register(service, app.OnBackgroundActivated);
            }
            dispatcher.Context.Post(_ => app.OnLaunched(new LaunchActivatedEventArgs()), null);
            dispatcher.Run();
        }

        /// <summary>The host suspends the app (as when its window is minimised or closed).</summary>
        public void Suspend()
        {
            Window.Current.Dispatcher.Context.Send(_ => Suspending?.Invoke(this, new SuspendingEventArgs()), null);
        }

        /// <summary>The host resumes a suspended app.</summary>
        public void Resume()
        {
            Window.Current.Dispatcher.Context.Send(_ => Resuming?.Invoke(this, null), null);
        }

        /// <summary>Ends the app: its UI loop stops and Start returns (no loop: the process ends).</summary>
        public void Exit()
        {
            if (!Window.Current.Dispatcher.Stop())
            {
                Environment.Exit(0);
            }
        }

        protected virtual void OnLaunched(LaunchActivatedEventArgs args)
        {
        }

        protected virtual void OnBackgroundActivated(BackgroundActivatedEventArgs args)
        {
        }
    }

    public delegate void ApplicationInitializationCallback(ApplicationInitializationCallbackParams p);

    public sealed class ApplicationInitializationCallbackParams
    {
    }

    public delegate void SuspendingEventHandler(object sender, SuspendingEventArgs e);

    public sealed class SuspendingEventArgs : EventArgs
    {
    }

    public class ResourceDictionary : Dictionary<object, object>
    {
    }

    public enum Visibility
    {
        Visible = 0,
        Collapsed = 1
    }

    public enum FlowDirection
    {
        LeftToRight = 0,
        RightToLeft = 1
    }

    public class RoutedEventArgs : EventArgs
    {
    }

    public delegate void RoutedEventHandler(object sender, RoutedEventArgs e);

    /// <summary>
    /// Ticks every Interval from Start until Stop, on the synchronization context that started it
    /// (the UI thread's), else on a pool thread.
    /// </summary>
    public class DispatcherTimer
    {
        private Timer _timer;

        public TimeSpan Interval { get; set; }

        public bool IsEnabled => _timer != null;

        public event EventHandler<object> Tick;

        public void Start()
        {
            Stop();
            var context = SynchronizationContext.Current;
            _timer = new Timer(_ =>
            {
                if (context != null)
                    context.Post(__ => Tick?.Invoke(this, null), null);
                else
                    Tick?.Invoke(this, null);
            }, null, Interval, Interval);
        }

        public void Stop()
        {
            _timer?.Dispose();
            _timer = null;
        }
    }

    /// <summary>The app's one window.</summary>
    public sealed class Window
    {
        public static Window Current { get; } = new Window();

        public CoreWindow CoreWindow { get; } = new CoreWindow();

        public CoreDispatcher Dispatcher => CoreWindow.Dispatcher;

        /// <summary>What the window shows: the page the app put there.</summary>
        public object Content { get; set; }

        public bool Visible { get; private set; }

        public void Activate()
        {
            Visible = true;
        }
    }
}

namespace Windows.UI.Core
{
    [Flags]
    public enum CoreVirtualKeyStates
    {
        None = 0,
        Down = 1,
        Locked = 2
    }

    /// <summary>No keyboard reaches this host's window: every key reads as up.</summary>
    public sealed class CoreWindow
    {
        public CoreDispatcher Dispatcher { get; } = new CoreDispatcher();

        public CoreVirtualKeyStates GetKeyState(VirtualKey virtualKey) => CoreVirtualKeyStates.None;
    }

    public enum CoreDispatcherPriority
    {
        Idle = -2,
        Low = -1,
        Normal = 0,
        High = 1
    }

    public delegate void DispatchedHandler();

    /// <summary>
    /// The UI thread's queue: Run (on the thread Application.Start runs on) does the queued work
    /// in order, higher priorities first, until Stop.
    /// </summary>
    public sealed class CoreDispatcher
    {
        private readonly List<KeyValuePair<CoreDispatcherPriority, Action>> _queue = new List<KeyValuePair<CoreDispatcherPriority, Action>>();
        private Thread _thread;
        private bool _running;

        public CoreDispatcher()
        {
            Context = new DispatcherContext(this);
        }

        internal SynchronizationContext Context { get; }

        public bool HasThreadAccess => _thread == Thread.CurrentThread;

        public global::System.Threading.Tasks.Task RunAsync(CoreDispatcherPriority priority, DispatchedHandler agileCallback)
        {
            var done = new global::System.Threading.Tasks.TaskCompletionSource<bool>();
            Enqueue(priority, () =>
            {
                try { agileCallback(); done.SetResult(true); }
                catch (Exception e) { done.SetException(e); }
            });
            return done.Task;
        }

        internal void Enqueue(CoreDispatcherPriority priority, Action work)
        {
            lock (_queue)
            {
                var at = _queue.FindIndex(x => x.Key < priority);
                _queue.Insert(at < 0 ? _queue.Count : at, new KeyValuePair<CoreDispatcherPriority, Action>(priority, work));
                Monitor.PulseAll(_queue);
            }
        }

        internal void Run()
        {
            _thread = Thread.CurrentThread;
            _running = true;
            while (true)
            {
                Action work;
                lock (_queue)
                {
                    while (_running && _queue.Count == 0) Monitor.Wait(_queue);
                    if (!_running) break;
                    work = _queue[0].Value;
                    _queue.RemoveAt(0);
                }
                work();
            }
            _thread = null;
        }

        /// <summary>False when no loop runs.</summary>
        internal bool Stop()
        {
            lock (_queue)
            {
                var running = _running;
                _running = false;
                Monitor.PulseAll(_queue);
                return running;
            }
        }

        private sealed class DispatcherContext : SynchronizationContext
        {
            private readonly CoreDispatcher _dispatcher;

            internal DispatcherContext(CoreDispatcher dispatcher) { _dispatcher = dispatcher; }

            public override void Post(SendOrPostCallback d, object state) => _dispatcher.Enqueue(CoreDispatcherPriority.Normal, () => d(state));

            public override void Send(SendOrPostCallback d, object state)
            {
                if (_dispatcher.HasThreadAccess || !_dispatcher._running)
                {
                    d(state);
                    return;
                }
                _dispatcher.RunAsync(CoreDispatcherPriority.High, () => d(state)).GetAwaiter().GetResult();
            }

            public override SynchronizationContext CreateCopy() => this;
        }
    }
}

namespace Windows.UI.Xaml.Media
{
    public class Brush
    {
    }

    public class SolidColorBrush : Brush
    {
    }

    public class FontFamily
    {
        public FontFamily(string familyName)
        {
            Source = familyName;
        }

        public string Source { get; }
    }

    public class ImageSource
    {
    }
}

namespace Windows.UI.Xaml.Media.Imaging
{
    /// <summary>Holds where its picture comes from: an address or a stream.</summary>
    public sealed class BitmapImage : Windows.UI.Xaml.Media.ImageSource
    {
        public Uri UriSource { get; set; }

        public IRandomAccessStream Source { get; private set; }

        public void SetSource(IRandomAccessStream streamSource)
        {
            Source = streamSource;
        }
    }
}

namespace Windows.UI.Xaml.Controls
{
    public class MenuFlyoutItemBase
    {
    }

    public class MenuFlyoutItem : MenuFlyoutItemBase
    {
        public string Text { get; set; }

        public event RoutedEventHandler Click;
    }

    public class MenuFlyoutSubItem : MenuFlyoutItemBase
    {
        public string Text { get; set; }

        public IList<MenuFlyoutItemBase> Items { get; } = new List<MenuFlyoutItemBase>();
    }

    /// <summary>Holds the stream it was given and whether it plays.</summary>
    public class MediaElement
    {
        public IRandomAccessStream Source { get; private set; }

        public bool IsPlaying { get; private set; }

        public void SetSource(IRandomAccessStream stream, string mimeType)
        {
            Source = stream;
        }

        public void Play()
        {
            IsPlaying = Source != null;
        }
    }
}

namespace Windows.UI.Xaml.Data
{
    public interface ICollectionView : IList<object>
    {
    }
}

// Stand-in for the plain XAML types of Windows.UI.Xaml (UWP) that the front end's view models
// touch: the application and its resources, visibility, flow direction, a dispatcher timer,
// routed events, the window's key state, brushes, fonts, images, flyout menu items, the media
// element and the collection view. No XAML is drawn here; these hold what the view models set.
using System;
using System.Collections.Generic;
using System.Threading;
using Windows.Storage.Streams;
using Windows.System;
using Windows.UI.Core;

namespace Windows.UI.Xaml
{
    public class Application
    {
        public Application()
        {
            Current = this;
        }

        public static Application Current { get; private set; }

        public ResourceDictionary Resources { get; set; } = new ResourceDictionary();

        /// <summary>Ends the app.</summary>
        public void Exit()
        {
            Environment.Exit(0);
        }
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
        public CoreVirtualKeyStates GetKeyState(VirtualKey virtualKey) => CoreVirtualKeyStates.None;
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

    public class MediaElement
    {
    }
}

namespace Windows.UI.Xaml.Data
{
    public interface ICollectionView : IList<object>
    {
    }
}

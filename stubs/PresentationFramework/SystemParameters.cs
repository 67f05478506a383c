// Stand-in for WPF's System.Windows.SystemParameters (PresentationFramework), which Mono lacks.
// Only the members that 009 TelvirixBaseConfig reads: the primary screen size, taken from
// Windows Forms' Screen (the X display under Mono).
using System.Windows.Forms;

namespace System.Windows
{
    public static class SystemParameters
    {
        public static double PrimaryScreenWidth => Screen.PrimaryScreen.Bounds.Width;

        public static double PrimaryScreenHeight => Screen.PrimaryScreen.Bounds.Height;
    }
}

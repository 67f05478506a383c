/*
 * Plain data holder for one display: whether it is primary, plus its current and maximum
 * resolution and refresh rate.
 */
namespace Igloo.Core.WIN32
{
    public class Display
    {
            public bool IsPrimary { get; set; }

            public Resolution CurrentResolution { get; set; }
            public int CurrentRefreshRate { get; set; }

            public Resolution MaxSupportedResolution { get; set; }

            public int MaxSupportedRefreshRate { get; set; }
    }
}

namespace MIVOVEX.Core.Service.Home
{
    /// <summary>
    /// Value tells whether games are shown (true) or programs (false).
    /// </summary>
    public class OnShowGamesChanged
    {
        public bool Value;

        public OnShowGamesChanged(bool value)
        {
            Value = value;
        }
    }

    /// <summary>
    /// refresh true asks the capture screen for a full re-initialization.
    /// </summary>
    public class CaptureRefreshMessage
    {
        public bool refresh;

        public CaptureRefreshMessage(bool refresh)
        {
            this.refresh = refresh;
        }
    }

    /// <summary>
    /// Marker message carrying no data: recording started or stopped.
    /// </summary>
    public class CaptureRecordingChangedMessage
    {
    }
}

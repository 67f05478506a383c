namespace MIVOVEX.Core.Message
{
    /// <summary>
    /// Marker message carrying no data: the main screen's background image is to be refreshed.
    /// </summary>
    public class UpdateBackgroundImage
    {
    }
}

namespace MIVOVEX.Core.Service.Display
{
    /// <summary>
    /// Marker message carrying no data: a display's settings changed.
    /// </summary>
    public class DisplayChangedMessage
    {
    }

    /// <summary>
    /// Marker message carrying no data: a display's colour settings changed.
    /// </summary>
    public class DisplayColorChangedMessage
    {
    }

    /// <summary>
    /// Marker message carrying no data: the display layout's transforms are to be recomputed.
    /// </summary>
    public class UpdateTransforms
    {
    }
}

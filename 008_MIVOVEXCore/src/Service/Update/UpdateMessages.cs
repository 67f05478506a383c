namespace MIVOVEX.Core.Service.Update
{
    /// <summary>
    /// Marker message carrying no data: the list of available updates changed.
    /// </summary>
    public class UpdatesChangedMessage
    {
    }

    /// <summary>
    /// bShowIconUpdate tells whether the main menu shows that an update is available.
    /// </summary>
    public class HomeUpdateChangedMessage
    {
        public bool bShowIconUpdate;

        public HomeUpdateChangedMessage(bool showIconUpdate)
        {
            bShowIconUpdate = showIconUpdate;
        }
    }
}

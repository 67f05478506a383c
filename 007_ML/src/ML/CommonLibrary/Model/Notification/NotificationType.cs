namespace ML.CommonLibrary.Model.Notification
{
    /// <summary>
    ///  Enums with the notification type supported in event
    /// </summary>
    public enum NotificationType
    {
        /// <summary>
        /// Explicit zero, so the first and default notification type is PixelScaling.
        /// </summary>
        PixelScaling=0,
    }
}

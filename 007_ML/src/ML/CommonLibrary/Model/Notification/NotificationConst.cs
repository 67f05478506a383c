namespace ML.CommonLibrary.Model.Notification
{
    /// <summary>
    /// Contains the constant string values for the notification types
    /// </summary>
    public static class NotificationConst
    {
        /// <summary>
        /// The value equals the constant's name, so it can be matched as text.
        /// </summary>
        public const string DISABLE_PIXEL_DURING_NORMAL_OPERATION = "DISABLE_PIXEL_DURING_NORMAL_OPERATION";
    }
}

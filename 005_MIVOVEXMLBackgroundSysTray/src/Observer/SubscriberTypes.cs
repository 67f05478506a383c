namespace MIVOVEX.ML.BackgroundSysTray.Observer
{
    /// <summary>
    /// Kinds of subscribers; no caller names one yet.
    /// </summary>
    public enum SubscriberType
    {
    }

    public enum SubscriberSubType
    {
    }

    /// <summary>
    /// Whether a subscriber change adds or removes the subscriber.
    /// </summary>
    public enum OperationType
    {
        Add,
        Remove
    }
}

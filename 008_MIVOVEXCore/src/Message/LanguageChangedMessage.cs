namespace MIVOVEX.Core.Message
{
    /// <summary>
    /// Carries no data; receiving it is the signal to reload text.
    /// </summary>
    public class LanguageChangedMessage
    {
        // All Localization files must be loaded when the localization file changes.
        public LanguageChangedMessage() { }
    }
}

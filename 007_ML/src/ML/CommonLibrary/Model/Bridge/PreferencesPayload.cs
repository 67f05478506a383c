/*
 * PreferencesInputPayload pairs a PreferenceGeneralType with a LockDisplayInputPayload that holds
 * supported and enabled flags. The lock-display part is a reference and may be null.
 */
using ML.CommonLibrary.Model.Capture;
using ML.CommonLibrary.Model.HotKey;
using System;


namespace ML.CommonLibrary.Model.Bridge
{
    [Serializable]
    public class PreferencesInputPayload
    {
        public PreferenceGeneralType Type { get; set; }
        public LockDisplayInputPayload LockDisplayInputPayloadValue { get; set; }
    }

    [Serializable]
    public class LockDisplayInputPayload
    {
        public bool Supported { get; set; }
        public bool Enabled { get; set; }
    }

}

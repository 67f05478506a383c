using System;

namespace ML.CommonLibrary.Model.Bridge.Display
{
    public enum DiplayPayloadType
    {
    }

    public enum ApplyDriverSettings
    {
    }

    public enum CFPS_State
    {
    }

    /// <summary>
    /// Base of the payloads that set one thing on one display.
    /// </summary>
    [Serializable]
    public class BaseDisplaySetMode
    {
        public BaseDisplaySetMode(DiplayPayloadType type, string deviceName)
        {
            Type = type;
            DeviceName = deviceName;
        }

        public DiplayPayloadType Type { get; set; }

        public string DeviceName { get; set; }
    }

    [Serializable]
    public class DisplayPayloadCollection
    {
    }
}

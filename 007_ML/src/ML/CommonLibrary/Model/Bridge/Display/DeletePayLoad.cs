/*
 * Serializable display payload that adds a width and height to the payload type and device name
 * its base class holds.
 */
namespace ML.CommonLibrary.Model.Bridge.Display
{
    [global::System.SerializableAttribute()]
    public sealed class DeletePayLoad : BaseDisplaySetMode
    {
        public DeletePayLoad(DiplayPayloadType type, string deviceName, int width, int height) : base(type, deviceName)
        {
            Width = width;
            Height = height;
        }

        public int Width { get; set; }

        public int Height { get; set; }

    }
}

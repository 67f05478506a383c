using ML.CommonLibrary.Model.Bridge;
using Newtonsoft.Json;

namespace MIVOVEX.Core.Service.DesktopBridge
{
    /// <summary>
    /// A DesktopBridgeRequest is the object to sent to the desktop bridge service.
    /// </summary>
    public class DesktopBridgeRequest
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DesktopBridgeRequest"/> class.
        /// </summary>
        /// <param name="cmd">The command to be executed.</param>
        /// <param name="payload">The data payload to transmit to the desktop bridge which is then forwarded to the GCS</param>
        public DesktopBridgeRequest(BridgeCommand cmd, object payload = null)
        {
            this.Command = cmd;
            this.Payload = payload;
            // Every request starts as "json"; callers that send another format must set
            // PayloadFormat after construction.
            this.PayloadFormat = "json";
        }

        /// <summary>
        /// the data payload to transmit to the desktop bridge which is then forwarded to the GCS
        /// </summary>
        public object Payload { get; }

        /// <summary>
        /// Gets the command to be executed.
        /// </summary>
        public BridgeCommand Command { get; }

        /// <summary>
        /// Gets or sets the expected format of the payload. Defaults to 'json'
        /// </summary>
        public string PayloadFormat { get; set; }

        /// <summary>
        /// Gets a value indicating whether this instance contains a data payload.
        /// </summary>
        public bool HasPayload
        {
            get
            {
                return this.Payload != null;
            }
        }

        /// <summary>
        /// Serializes the payload into a string
        /// </summary>
        /// <returns>A string containing the serialized payload, or empty.</returns>
        public virtual string SerializePayload()
        {
            // A request without a payload yields an empty string rather than the JSON literal
            // "null", so receivers must treat empty as no data.
            if (!this.HasPayload)
            {
                return string.Empty;
            }
            // Only the payload itself is serialized; the command and PayloadFormat travel
            // separately, so the format string here is informational only. A text payload goes
            // as it is: the tray takes a string request payload as the value itself.
            return this.Payload as string ?? JsonConvert.SerializeObject(this.Payload);
        }
    }
}

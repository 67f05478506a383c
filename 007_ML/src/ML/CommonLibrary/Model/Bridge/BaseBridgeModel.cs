/*
 * Base for bridge payloads, adding one Log flag that every subclass inherits.
 */
namespace ML.CommonLibrary.Model.Bridge
{
    public class BaseBridgeModel
    {
        public bool Log { get; set; }
    }
}

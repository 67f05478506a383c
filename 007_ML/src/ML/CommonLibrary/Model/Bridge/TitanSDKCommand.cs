/*
 * Four commands, start, stop, pause and resume, implicitly valued 0 to 3 in declaration order.
 */
namespace ML.CommonLibrary.Model.Bridge
{
    public enum TitanSDKCommand
    {
        Start,
        Stop,
        Pause,
        Resume
    }
}

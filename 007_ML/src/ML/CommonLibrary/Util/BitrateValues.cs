/*
 * Groups three unsigned bitrate limits as fields: minimum, default and maximum.
 */
namespace ML.CommonLibrary.Util
{
    public struct BitrateValues
    {
        public uint minBitrate;
        public uint defaultBitrate;
        public uint maxBitrate;
    }
}

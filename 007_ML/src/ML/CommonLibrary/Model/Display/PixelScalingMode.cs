namespace ML.CommonLibrary.Model.Display
{
    /// <summary>
    /// Backed by uint, so values cross native boundaries unchanged. Zero turns scaling off.
    /// </summary>
    public enum PixelScalingMode : uint
    {
        /// <summary>
        /// Pixel scaling disabled
        /// </summary>
        Disable = 0,
        /// <summary>
        /// Integer scaling enabled on resizing window
        /// </summary>
        IntegerScaling = 1,
        /// <summary>
        /// Nearest neighbor enabled
        /// </summary>
        NearestNeighbor = 2,
        None = Disable,
        off = Disable
    }
}

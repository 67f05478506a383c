namespace ML.CommonLibrary.Model.System
{
    /// <summary>
    /// Which kind of graphics driver and control panel the machine has, read from the registry.
    /// </summary>
    [global::System.Serializable]
    public class DriverCUIInfo
    {
        public bool IsUWDDriver { get; set; }

        public bool HasNonStoreCUI { get; set; }

        public bool IsDCDriver { get; set; }

        public bool IsDCHDriver { get; set; }

        public bool CanLaunchStoreAppForDC { get; set; }

        public bool IsNewBackendAvailable { get; set; }
    }

    [global::System.Serializable]
    public class MediaFeatures
    {
    }
}

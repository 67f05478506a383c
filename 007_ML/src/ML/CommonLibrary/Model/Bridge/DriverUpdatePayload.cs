/*
 * Models a driver update exchange. UpdateRequestPayload holds language, country and a data path.
 * DriverUpdateInfo holds a session id, an inventory of installed drivers, and devices that each
 * carry an optional AvailableUpdate. DriverInstallRequestPayload holds a session id with an int
 * Id, and DriverUpdateResult holds an outcome with an error text.
 */
using System.Collections.Generic;

namespace ML.CommonLibrary.Model.Bridge
{
    [global::System.Serializable]
    public sealed class UpdateRequestPayload
    {
        public string Language { get; set; }
        public string Country { get; set; }
        public string AppDataPath { get; set; }
    }

    [global::System.Serializable]
    public sealed class DriverUpdateInfo : BaseBridgeModel
    {
        /// <summary>
        /// DriverInstallRequestPayload has a field with the same name and the same ulong type, so
        /// this value fits there without narrowing.
        /// </summary>
        public ulong SessionId { get; set; }
        public List<SystemInventory> SystemInventories { get; set; }
        public List<Device> Devices { get; set; }
        public string LogDirectory { get; set; }
        /// <summary>
        /// UpdateCount is a separate field, so nothing here makes it equal the number of Devices or
        /// the number of devices that have an AvailableUpdate.
        /// </summary>
        public int UpdateCount { get; set; }
        public string ErrorMsg { get; set; }
        public bool NoDSA { get; set; }
    }

    [global::System.Serializable]
    public sealed class SystemInventory
    {
        public string Category { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// Versions and dates are strings, so sorting them compares text: "10.0" comes before
        /// "9.0".
        /// </summary>
        public string DriverVersion { get; set; }
        public string DriverDate { get; set; }
        public string ShortDescription { get; set; }
    }
    [global::System.Serializable]
    public sealed class Device
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Category { get; set; }
        public string CurrentDriverVersion { get; set; }
        public string DownloadUrl { get; set; }
        /// <summary>
        /// A reference property, so code reading a Device has to handle it being null.
        /// </summary>
        public AvailableUpdate AvailableUpdate { get; set; }
    }
    [global::System.Serializable]
    public sealed class AvailableUpdate
    {
        public int Id { get; set; }
        public string Description { get; set; }
        public string LongDescription { get; set; }
        public bool IsUpdate { get; set; }
        public string Name { get; set; }
        public string ReleaseDate { get; set; }
        public string Version { get; set; }
    }
    public sealed class DriverInstallRequestPayload
    {
        public ulong SessionId { get; set; }
        public int Id { get; set; }
    }

    [global::System.Serializable]
    public sealed class DriverUpdateResult
    {
        public string Error { get; set; }
        public bool Success { get; set; }
    }
}

/*
 * Describes one LiteDB document of capture settings: output size, bitrate and frame rate,
 * streaming target, output folder and file name, and screen and audio sources. Each property has a
 * BsonField attribute that names its stored key, so the key stays the same even if the C# property
 * is renamed. Flags such as IsActive and EnableMouse are ints, not bools, so whatever integer is
 * written comes back unchanged.
 */
using LiteDB;
using System;

namespace ML.CommonLibrary.Model.DataAccess
{
    public  class CaptureSettingsTable
    {
        [BsonField("Id")]
        public int Id { get; set; }
        [BsonField("Name")]
        public string Name { get; set; }
        [BsonField("Type")]
        public string Type { get; set; }
        [BsonField("IsActive")]
        public int IsActive { get; set; }
        [BsonField("EnableMouse")]
        public int EnableMouse { get; set; }
        [BsonField("Width")]
        public int Width { get; set; }
        [BsonField("Height")]
        public int Height { get; set; }
        [BsonField("Bitrate")]
        public int Bitrate { get; set; }
        [BsonField("FPS")]
        public int FPS { get; set; }
        [BsonField("EnableStreaming")]
        public int EnableStreaming { get; set; }
        [BsonField("StreamURL")]
        public string StreamURL { get; set; }
        [BsonField("FolderPath")]
        public string FolderPath { get; set; }
        [BsonField("FileName")]
        public string FileName { get; set; }
        /// <summary>
        /// Format and CaptureType are plain ints; the code that reads them decides what each number
        /// means.
        /// </summary>
        [BsonField("Format")]
        public int Format { get; set; }
        [BsonField("EnableScreenCapture")]
        public int EnableScreenCapture { get; set; }
        [BsonField("DesktopToCapture")]
        public int DesktopToCapture { get; set; }
        [BsonField("EnableAudioCapture")]
        public int EnableAudioCapture { get; set; }
        [BsonField("AudioDeviceName")]
        public string AudioDeviceName { get; set; }
        [BsonField("AudioBitrate")]
        public int AudioBitrate { get; set; }
        [BsonField("CaptureType")]
        public int CaptureType { get; set; }
    }
}

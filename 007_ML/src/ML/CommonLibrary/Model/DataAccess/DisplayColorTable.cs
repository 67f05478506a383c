/*
 * Stores one LiteDB document of per-monitor color adjustments: brightness, contrast, hue,
 * saturation and a color accuracy value as floats, plus the monitor and display names. BsonField
 * fixes each stored key, including ColorAccuracy_Value with its underscore.
 */
using LiteDB;

namespace ML.CommonLibrary.Model.DataAccess
{
    public class DisplayColorTable
    {
        [BsonField("Id")]
        public int Id { get; set; }
        [BsonField("Name")]
        public string Name { get; set; }
        [BsonField("MonitorName")]
        public string MonitorName { get; set; }
        [BsonField("IsBrightnessAllActive")]
        public int IsBrightnessAllActive { get; set; }
        [BsonField("IsContrastAllActive")]
        public int IsContrastAllActive { get; set; }
        [BsonField("SubType")]
        public string SubType { get; set; }
        [BsonField("Display")]
        public string Display { get; set; }
        [BsonField("ColorBrightness")]
        public float ColorBrightness { get; set; }
        [BsonField("ColorContrast")]
        public float ColorContrast { get; set; }
        [BsonField("ColorHue")]
        public float ColorHue { get; set; }
        [BsonField("ColorSaturation")]
        public float ColorSaturation { get; set; }
        [BsonField("ColorAccuracy_Value")]
        public float ColorAccuracy_Value { get; set; }
        /// <summary>
        /// HasChanged is a bool, unlike the int flags above, and it is saved and reloaded with the
        /// other values of the record.
        /// </summary>
        [BsonField("HasChanged")]
        public bool HasChanged { get; set; }
    }
}

/*
 * Holds one display's colour settings as a LiteDB document, with each property mapped by its
 * BsonField attribute to a stored field of the same name.
 */
using LiteDB;

namespace MIVOVEX.DataAccessLibrary.Model
{
    public class DisplayColorModel
    {
        [BsonField("Id")]
        public int Id { get; set; }

        [BsonField("Name")]
        public string Name { get; set; }

        [BsonField("MonitorName")]
        public string MonitorName { get; set; }

        /// <summary>
        /// Kept as an int, unlike the bool HasChanged, so the stored field holds a number rather
        /// than a true/false value; the same applies to IsContrastAllActive.
        /// </summary>
        [BsonField("IsBrightnessAllActive")]
        public int IsBrightnessAllActive { get; set; }

        [BsonField("IsContrastAllActive")]
        public int IsContrastAllActive { get; set; }

        [BsonField("SubType")]
        public string SubType { get; set; }

        [BsonField("Display")]
        public string Display { get; set; }

        /// <summary>
        /// The four colour adjustments and ColorAccuracy_Value are stored as single-precision
        /// floats.
        /// </summary>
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

        [BsonField("HasChanged")]
        public bool HasChanged { get; set; }
    }

}

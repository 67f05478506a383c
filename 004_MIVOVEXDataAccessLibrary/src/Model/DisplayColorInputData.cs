using LiteDB;

namespace MIVOVEX.DataAccessLibrary.Model
{
    /// <summary>
    /// Represents color input data for a display.
    /// </summary>
    public class DisplayColorInputData
    {
        /// <summary>
        /// Gets or sets the ID of the display.
        /// </summary>
        [BsonField("DisplayId")]
        public int DisplayId { get; set; }
        
    }
}

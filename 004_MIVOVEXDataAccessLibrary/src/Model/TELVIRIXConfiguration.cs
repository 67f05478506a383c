/*
 * Stores one named configuration entry as a LiteDB document, with its value held as a string.
 */
using LiteDB;

namespace MIVOVEX.DataAccessLibrary.Model
{
    public class TELVIRIXConfiguration
    {
        [BsonField("Id")]
        public int Id { get; set; }

        [BsonField("ConfigurationName")]
        public string ConfigurationName { get; set; }

        [BsonField("Value")]
        public string Value { get; set; }
    }
}

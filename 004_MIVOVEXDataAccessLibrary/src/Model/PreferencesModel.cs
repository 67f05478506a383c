/*
 * Stores one named preference as a LiteDB document, with its value kept as a string.
 */
using LiteDB;

namespace MIVOVEX.DataAccessLibrary.Model
{
    public class PreferencesModel
    {
        [BsonField("Id")]
        public int Id { get; set; }

        [BsonField("Name")]
        public string Name { get; set; }

        [BsonField("Value")]
        public string Value { get; set; }
    }
}

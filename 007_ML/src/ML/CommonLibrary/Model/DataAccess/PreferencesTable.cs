/*
 * Stores one preference as a name with a string value; callers convert non-string values
 * themselves.
 */
using LiteDB;

namespace ML.CommonLibrary.Model.DataAccess
{
    public class PreferencesTable
    {
        [BsonField("Id")]
        public int Id { get; set; }
        [BsonField("Name")]
        public string Name { get; set; }

        [BsonField("Value")]
        public string Value { get; set; }
    }
}

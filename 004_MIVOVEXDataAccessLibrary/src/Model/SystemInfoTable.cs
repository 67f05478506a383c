/*
 * LiteDB document storing one system-information entry as a string name and value with an integer
 * id.
 */
using LiteDB;

namespace MIVOVEX.DataAccessLibrary.Model
{
    public class SystemInfoTable
    {
        [BsonField("Id")]
        public int Id { get; set; }

        [BsonField("Name")]
        public string Name { get; set; }

        [BsonField("Value")]
        public string Value { get; set; }
    }
}

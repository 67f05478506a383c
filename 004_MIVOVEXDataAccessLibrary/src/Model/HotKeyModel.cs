/*
 * Records a named hot key as a LiteDB document, with an integer modifier and both an integer and a
 * string value field, mapped through BsonField names.
 */
using LiteDB;

namespace MIVOVEX.DataAccessLibrary.Model
{
    public class HotKeyModel
    {
        [BsonField("Id")]
        public int Id { get; set; }

        [BsonField("Name")]
        public string Name { get; set; }

        [BsonField("KeyboardModifier")]
        public int KeyboardModifier { get; set; }

        [BsonField("IntValue")]
        public int IntValue { get; set; }

        [BsonField("StrValue")]
        public string StrValue { get; set; }
    }
}

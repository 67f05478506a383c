/*
 * Stores one named hotkey in LiteDB as a keyboard modifier plus an integer and a string value,
 * with field names fixed by BsonField.
 */
using LiteDB;

namespace ML.CommonLibrary.Model.DataAccess
{
    public class HotKeyTable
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

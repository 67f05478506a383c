/*
 * LiteDB document recording one trophy: its Trophy.Trophies identifier, whether it is unlocked,
 * and the unlock date as text.
 */
using LiteDB;
using ML.CommonLibrary.Model;

namespace MIVOVEX.DataAccessLibrary.Model
{
    public class TrophyTable
    {
        [BsonField("Id")]
        public int Id { get; set; }

        [BsonField("Name")]
        public Trophy.Trophies Name { get; set; }

        [BsonField("Unlocked")]
        public bool Unlocked { get; set; }

        [BsonField("DateUnlocked")]
        public string DateUnlocked { get; set; }
    }
}

/*
 * Bundles a ProgramTable record with a ProgramProfileTable record.
 */
namespace MIVOVEX.DataAccessLibrary.Model
{
    public class ProgramProfileModel
    {
        public ProgramTable gamesData { get; set; }
        public ProgramProfileTable profileData { get; set; }
    }
}

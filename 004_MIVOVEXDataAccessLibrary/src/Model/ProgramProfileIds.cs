/*
 * Pairs a program id with a profile id.
 */
namespace MIVOVEX.DataAccessLibrary.Model
{
    public class ProgramProfileIds
    {
        public int ProgramId { get; set; }
        public int ProfileId { get; set; }
    }
}

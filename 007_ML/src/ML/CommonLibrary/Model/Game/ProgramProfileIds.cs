/*
 * Pairs a program ID with a profile ID.
 */
namespace ML.CommonLibrary.Model.Game
{
    public class ProgramProfileIds
    {
        public int ProgramId { get; set; }
        public int ProfileId { get; set; }
    }

}

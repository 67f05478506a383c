/*
 * Bundles a program row and a profile row into one object.
 */
namespace ML.CommonLibrary.Model.Game
{
    public class ProgramProfileModel
    {
        public ProgramTable gamesData { get; set; }
        public ProgramProfileTable profileData { get; set; }
    }
}

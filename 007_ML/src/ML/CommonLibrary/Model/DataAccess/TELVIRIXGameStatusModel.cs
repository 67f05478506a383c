/*
 * Carries one title's optimization status and profile used; Version and BIGS are nullable, so
 * "absent" is distinct from zero.
 */
namespace ML.CommonLibrary.Model.DataAccess
{
    public class TELVIRIXGameStatusModel
    {
        public int TitleId { get; set; }
        public int GameOptimizationStatus { get; set; }
        public int ProfileUsed { get; set; }
        public int? Version { get; set; }
        public int? BIGS { get; set; }
    }
}

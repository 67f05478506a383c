/*
 * Holds method names as strings spelled like their constants; public const values are copied into
 * referencing assemblies at build time, so changing one needs those rebuilt.
 */
namespace ML.CommonLibrary.Model.Game
{
    public static class MethodToCall
    {
        public const string DetectGame = "DetectGame";
        public const string CreateGameCacheLocation = "CreateGameCacheLocation";
        public const string StartGame = "StartGame";
        public const string RunExternalExecutable = "RunExternalExecutable";
        public const string ConfirmGameDetection = "ConfirmGameDetection";
        public const string ApplySettings = "ApplySettings";
        public const string RestoreSettings = "RestoreSettings";
        public const string IsProfileActive = "IsProfileActive";
    }
}

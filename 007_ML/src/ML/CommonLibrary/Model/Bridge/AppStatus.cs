/*
 * Carries one success flag. The parameterless constructor starts it at true, so only passing false
 * or setting the flag marks a failure.
 */
namespace ML.CommonLibrary.Model.Bridge
{
    [global::System.Serializable]
    public class AppStatus
    {

        public AppStatus()
        {
            Success = true;
        }
        public AppStatus(bool status)
        {
            Success = status;
        }
        public bool Success { get; set; }
    }
}

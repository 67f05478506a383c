/*
 * Game operation result with separate driver and optimization success flags, plus an error message
 * and code.
 */
namespace ML.CommonLibrary.Model.Game
{
    public class GameReturnValues
    {
        public bool DriverSuccess { get; set; }

        public bool OptimizationSuccess { get; set; }

        public string ErrorMessage { get; set; }

        public int ErrorCode { get; set; }
    }
}

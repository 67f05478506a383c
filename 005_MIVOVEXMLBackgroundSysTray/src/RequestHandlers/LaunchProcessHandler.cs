using System.Diagnostics;

namespace MIVOVEX.ML.BackgroundSysTray.RequestHandlers
{
    /// <summary>
    /// Starts the program, document or address the front end asks for, as the shell would open it.
    /// </summary>
    public class LaunchProcessHandler
    {
        public bool Launch(string process)
        {
            Process.Start(process);
            return true;
        }
    }
}

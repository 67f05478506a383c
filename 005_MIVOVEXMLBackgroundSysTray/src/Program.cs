/*
 * Runs the tray application as a single instance. Only when si.Initialize returns true does it set
 * up visual styles, the tray icon, the app service connection and localization, and then run the
 * message loop on the shared context.
 */
using MIVOVEX.ML.BackgroundSysTray.Startup;
using System;
using System.Windows.Forms;

namespace MIVOVEX.ML.BackgroundSysTray
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            using (var si = new SingleInstanceApp())
            {
                // When another instance connects, the running instance sets up its app service
                // connection again.
                si.SecondInstanceConnected += (s, e) => 
                {
                    SystrayAppContext.Instance.InitializeAppServiceConnection();
                };

                if (si.Initialize())
                {
                    Application.EnableVisualStyles();
                    Application.SetCompatibleTextRenderingDefault(false);
                    Application.DoEvents();
                    SystrayAppContext.Instance.CreateTrayIcon();
                    SystrayAppContext.Instance.InitializeAppServiceConnection().ConfigureAwait(true);
                    SystrayAppContext.Instance.UpdateLocalization();
                    Application.Run(SystrayAppContext.Instance);
                }
            }
        }        
    }
}

namespace MIVOVEX.ML.BackgroundSysTray.Properties
{
    /// <summary>
    /// The tray's resources, embedded in the assembly. The tray icon is a blank placeholder
    /// (src/Resources/64x64_systray.ico).
    /// </summary>
    internal class Resources
    {
        internal static System.Drawing.Icon _64x64_systray
        {
            get
            {
                using (var stream = typeof(Resources).Assembly.GetManifestResourceStream("MIVOVEX.ML.BackgroundSysTray.Resources.64x64_systray.ico"))
                {
                    return new System.Drawing.Icon(stream);
                }
            }
        }
    }
}

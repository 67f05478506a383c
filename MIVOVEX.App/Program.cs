/*
 * Starts the XAML application, creating a new App instance.
 */
namespace MIVOVEX.App
{
    static class Program
    {
        static void Main(string[] args)
        {
            global::Windows.UI.Xaml.Application.Start(p => new App());
        }
    }
}

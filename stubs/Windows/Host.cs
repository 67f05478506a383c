// Stand-in for the parts of the UWP host the front end's start and services call: launch arguments,
// FullTrustProcessLauncher (starts the package's declared full-trust program, the tray),
// ContentDialog (no one sees it here: it writes what it would show to the standard error and
// answers with the button the environment variable CONTENTDIALOG_ANSWER names, Primary, Secondary
// or None, else its DefaultButton; before it answers it raises Opened with itself, so whoever listens
// does the dialog page's part on its Content, as the page's controls would), Launcher (a web address
// or a file goes to the desktop's opener, xdg-open; ms-settings: and ms-appx: addresses have no handler here) and PackageManager (knows the
// packages that the environment variable WINDOWS_PACKAGES lists, family names separated by ';').
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using Windows.Storage;

namespace Windows.ApplicationModel.Activation
{
    public sealed class LaunchActivatedEventArgs
    {
        public string Arguments { get; } = string.Empty;
    }
}

namespace Windows.ApplicationModel
{
    public static class FullTrustProcessLauncher
    {
        public static Task LaunchFullTrustProcessForCurrentAppAsync()
        {
            var executable = Package.Current.FullTrustExecutable ?? throw new InvalidOperationException("The package declares no full-trust process.");
            return Task.FromResult(Process.Start(new ProcessStartInfo("mono", $"\"{executable}\"") { UseShellExecute = false }));
        }
    }
}

namespace Windows.Management.Deployment
{
    public sealed class PackageManager
    {
        public IEnumerable<string> FindPackagesForUser(string userSecurityId, string packageFamilyName) =>
            (Environment.GetEnvironmentVariable("WINDOWS_PACKAGES") ?? string.Empty).Split(';').Where(p => p.Length > 0 && p == packageFamilyName);
    }
}

namespace Windows.System
{
    public static class Launcher
    {
        public static Task<bool> LaunchUriAsync(Uri uri) =>
            Task.FromResult(uri.Scheme != "ms-settings" && uri.Scheme != "ms-appx" && Open(uri.AbsoluteUri));

        public static Task<bool> LaunchFileAsync(StorageFile file) => Task.FromResult(Open(file.Path));

        private static bool Open(string what)
        {
            try
            {
                using (var opener = Process.Start(new ProcessStartInfo("xdg-open", $"\"{what}\"") { UseShellExecute = false }))
                {
                    opener.WaitForExit();
                    return opener.ExitCode == 0;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}

namespace Windows.UI.Xaml.Controls
{
    public enum ContentDialogResult
    {
        None = 0,
        Primary = 1,
        Secondary = 2
    }

    public enum ContentDialogButton
    {
        None = 0,
        Primary = 1,
        Secondary = 2,
        Close = 3
    }

    public class ContentDialog
    {
        public object Title { get; set; }

        public object Content { get; set; }

        public string PrimaryButtonText { get; set; }

        public string SecondaryButtonText { get; set; }

        public string CloseButtonText { get; set; }

        public ContentDialogButton DefaultButton { get; set; }

        public static event Action<ContentDialog> Opened;

        public void Hide()
        {
        }

        public Task<ContentDialogResult> ShowAsync()
        {
            if (!Enum.TryParse(Environment.GetEnvironmentVariable("CONTENTDIALOG_ANSWER"), out ContentDialogResult answer))
            {
                answer = DefaultButton == ContentDialogButton.Primary ? ContentDialogResult.Primary
                    : DefaultButton == ContentDialogButton.Secondary ? ContentDialogResult.Secondary : ContentDialogResult.None;
            }
            Opened?.Invoke(this);
            Console.Error.WriteLine($"ContentDialog: {Title}: {Content} [{PrimaryButtonText}|{SecondaryButtonText}|{CloseButtonText}] -> {answer}");
            return Task.FromResult(answer);
        }
    }
}

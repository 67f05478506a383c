/*
 * Runs the support screens against one SupportMachine, which xUnit builds once and shares across
 * the whole SupportTests class. The fixture starts a case server on a free loopback port, puts a
 * recording xdg-open first on PATH, captures what is written to standard error (including dialog
 * text) and starts the front end pointed at that server. Each test drives a view model on the UI
 * thread via FrontEnd.OnUi and then reads the effects back through the fixture: opened addresses
 * from the recording file, dialog text from the captured writer, and sent cases from the newest
 * folder under the server's data directory.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using MIVOVEX.Core.Model;
using MIVOVEX.Core.Service;
using MIVOVEX.Core.Service.Localization;
using MIVOVEX.Core.Service.Telemetry;
using MIVOVEX.Core.ViewModel.Common;
using MIVOVEX.Core.ViewModel.EasterEggs;
using MIVOVEX.Core.ViewModel.Home;
using MIVOVEX.Core.ViewModel.Support;
using Nito.Mvvm;
using Windows.Storage;
using Xunit;

namespace MIVOVEX.App.Tests
{
    /// <summary>
    /// The front end started once, with the support-case server stand-in it is pointed at, a
    /// launcher that records what it opens and the dialogs' text kept.
    /// </summary>
    public sealed class SupportMachine : IDisposable
    {
        /// <summary>
        /// The case server process: its first line of output signals that it is ready, and Dispose
        /// kills it.
        /// </summary>
        private readonly Process _server;
        /// <summary>
        /// Collects everything written to the console's error stream after construction; Dialogs
        /// reads it back, including the text of any dialogs shown.
        /// </summary>
        private readonly StringWriter _dialogs = new StringWriter();
        /// <summary>
        /// A fresh folder per fixture holds the script, the opened-address log and the server's
        /// data; Dispose deletes it recursively.
        /// </summary>
        internal readonly string Cases = Path.Combine(Path.GetTempPath(), "cases-" + Guid.NewGuid().ToString("N"));
        internal readonly FrontEnd FrontEnd;

        public SupportMachine()
        {
            // xdg-open, which the launcher hands addresses to, records them.
            Directory.CreateDirectory(Cases);
            // The script appends its first argument as one line to the opened file, so Opened
            // later reads one address per line, in call order.
            File.WriteAllText(Path.Combine(Cases, "xdg-open"), $"#!/bin/sh\necho \"$1\" >> \"{Cases}/opened\"\n");
            Process.Start("chmod", $"+x \"{Cases}/xdg-open\"").WaitForExit();
            // Prepending the folder makes this xdg-open win over any system one, for this process
            // and for any child process started afterwards.
            Environment.SetEnvironmentVariable("PATH", Cases + ":" + Environment.GetEnvironmentVariable("PATH"));
            // Binding to port 0 lets the system pick a free port; the listener is stopped at once
            // so the server can bind the same number.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            // Standard output is redirected so readiness can be detected; redirection requires
            // UseShellExecute to be false.
            _server = Process.Start(new ProcessStartInfo("mono", $"\"{Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SupportServer.exe")}\" serve {port} \"{Cases}/data\"") { UseShellExecute = false, RedirectStandardOutput = true });
            var ready = new ManualResetEventSlim();
            _server.OutputDataReceived += (_, e) => ready.Set();
            _server.BeginOutputReadLine();
            // Blocks until the server prints its first line or 30 s pass.
            ready.Wait(30000);
            // Wrapped with a lock so that writes from any thread and reads through Dialogs don't
            // interleave.
            Console.SetError(TextWriter.Synchronized(_dialogs));
            FrontEnd = new FrontEnd();
            // Set after the front end starts but before any test sends a case, so every case goes
            // to the loopback port chosen above.
            FrontEnd.Settings["SupportCaseServer"] = $"http://127.0.0.1:{port}/api/";
        }

        internal string Dialogs => _dialogs.ToString();

        /// <summary>
        /// Reads as empty until the script has run at least once, because the script creates the
        /// file on its first append.
        /// </summary>
        internal string Opened => File.Exists(Path.Combine(Cases, "opened")) ? File.ReadAllText(Path.Combine(Cases, "opened")) : "";

        /// <summary>A file of the last case the server took.</summary>
        internal string LastCase(string file) => File.ReadAllText(Path.Combine(Directory.GetDirectories(Path.Combine(Cases, "data")).Max(), file));

        /// <summary>
        /// Shuts down the front end first, then kills the server and waits for it to exit, and only
        /// then deletes the folder.
        /// </summary>
        public void Dispose()
        {
            FrontEnd.Dispose();
            _server.Kill();
            _server.WaitForExit();
            Directory.Delete(Cases, true);
        }
    }

    /// <summary>The support screen, the send-issue dialog, the easter egg and a setting's help, from the front end's start.</summary>
    public class SupportTests : IClassFixture<SupportMachine>
    {
        private readonly SupportMachine _machine;

        public SupportTests(SupportMachine machine) => _machine = machine;

        /// <summary>
        /// Casts a command to IAsyncCommand and returns its ExecuteAsync task for a null parameter,
        /// so callers can await it.
        /// </summary>
        private static Task Run(object command) => ((IAsyncCommand)command).ExecuteAsync(null);

        [Fact]
        public void Links_OpenThroughTheLauncher_ReportIssueOpensTheDialog()
        {
            FrontEnd.OnUi(async () =>
            {
                var support = new SupportViewModel();
                // Awaiting each command in turn keeps the launcher's lines in the same order as
                // the links.
                foreach (var link in support.Links.Items)
                {
                    await Run(link.ActionCommand);
                }
            });
            // Each recorded address is cut to the six characters after its last slash; for
            // example, a line ending in /wb.htm gives wb.htm. Four addresses are expected, in this
            // order.
            Assert.Equal(new[] { "wb.htm", "dl.htm", "em.htm", "sc.htm" }, _machine.Opened.Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries).Select(u => u.Substring(u.LastIndexOf('/') + 1, 6)));
            // Besides the four addresses, one link shows the report dialog, and its title and Send
            // button appear in the captured text.
            Assert.Contains("ContentDialog: Report a Bug or Issue:  [Send||]", _machine.Dialogs);
        }

        [Fact]
        public void Diagnostic_HardwareAndSoftware_DriverStatus_AndTheDisplayReport()
        {
            var diagnostic = new SupportDiagnosticViewModel();
            FrontEnd.OnUi(async () =>
            {
                await diagnostic.InitializeViewModelAsync();
                await Run(diagnostic.GenerateReportCommand);
            });
            // A detail of "-" counts as no value, so each of these rows must have been filled in.
            Assert.Contains(diagnostic.Items, i => i.Title.Text == TranslatedText.FromId(TranslationId.System_Item_Title_Processor).Text && i.Detail != "-");
            Assert.Contains(diagnostic.Items, i => i.Title.Text == TranslatedText.FromId(TranslationId.System_Item_Title_OperatingSystem).Text && i.Detail != "-");
            Assert.Equal("1.0.0.0", diagnostic.GraphicsControlPanelInfo.Detail);
            Assert.NotNull(diagnostic.GraphicsDriverInfo);
            // No driver update assistant runs here: no update and no status text.
            Assert.False(diagnostic.DriverUpdateAvailable);
            Assert.Empty(diagnostic.DriverUpdateStatus.Text);
            Assert.Equal("Report saved successfully.", diagnostic.Support_System_CreateReport_Description);
            // GenerateReportCommand writes Report.txt into the app's local folder; the file must
            // contain the same fixed string that the sent case's report is checked for below.
            Assert.Contains("721920", File.ReadAllText(Path.Combine(ApplicationData.Current.LocalFolder.Path, "Report.txt")));
        }

        [Fact]
        public void Legal_TelemetryConsent_OnAndOff()
        {
            var legal = new SupportLegalViewModel();
            var telemetry = ServiceLocator.GetService<ITelemetryService>();
            // A fresh view model reads consent as off, and the toggle back to off at the end
            // restores that for whatever runs later on the shared fixture.
            Assert.False(legal.TelemetryOn);
            legal.TelemetryOn = true;
            FrontEnd.OnUi(() => Run(legal.ToggleTelemetryCommand));
            Assert.True(telemetry.TelemetryEnabled);
            // A new view model reading true shows that the consent was stored, not just held by
            // this instance.
            Assert.True(new SupportLegalViewModel().TelemetryOn);
            legal.TelemetryOn = false;
            FrontEnd.OnUi(() => Run(legal.ToggleTelemetryCommand));
            Assert.False(telemetry.TelemetryEnabled);
        }

        /// <summary>
        /// Subclassed only so the test can reach the inherited CaptchaKey.
        /// </summary>
        private class SendIssueDialog : SendIssueViewModel
        {
            // What the user reads off the captcha image.
            public string Key => CaptchaKey;
        }

        [Fact]
        public void SendIssue_ACaptchaReadRight_SendsTheCaseWithItsReport()
        {
            var dialog = new SendIssueDialog();
            FrontEnd.OnUi(async () =>
            {
                // GenerateCaptcha reports success and leaves ImageSource as the path of an image
                // file on disk.
                Assert.True(await dialog.GenerateCaptcha());
                Assert.True(File.Exists(dialog.ImageSource));
                // Whether speaking worked is checked after the UI work, by scanning every file in
                // a log folder under XDG_DATA_HOME for the failure message.
                await Run(dialog.SpeakCaptchaCommand);
                dialog.ContactFirstName = "Ada";
                dialog.ContactLastName = "Lovelace";
                dialog.ContactMessage = "The second monitor flickers.";
                // An empty address with ValidEmail false is the state in which sending must stay
                // disabled, even after a correct captcha.
                dialog.ContactEmail = "";
                // The view's check of the address.
                dialog.ValidEmail = false;

                dialog.CaptchaResponse = "WRONG";
                Assert.False(await dialog.VerifyCaptcha());
                // The key is lowercased before it is typed in, so verification has to ignore case.
                dialog.CaptchaResponse = dialog.Key.ToLowerInvariant();
                Assert.True(await dialog.VerifyCaptcha());
                Assert.False(dialog.SendButtonEnabled);

                dialog.ContactEmail = "ada@example.org";
                dialog.ValidEmail = true;
                // VerifyFields passes only once the address is filled in and marked valid;
                // SendCommand then posts the case to the server.
                Assert.True(await dialog.VerifyFields());
                await Run(dialog.SendCommand);
            });
            // The tray answered that it spoke the captcha.
            Assert.DoesNotContain("the captcha was not spoken", string.Concat(Directory.GetFiles(Path.Combine(Environment.GetEnvironmentVariable("XDG_DATA_HOME"), "Intel", "GCC")).Select(File.ReadAllText)));
            // The case JSON holds the typed address, and the report saved next to it carries the
            // same fixed string as Report.txt above.
            Assert.Contains("\"Email\": \"ada@example.org\"", _machine.LastCase("case.json"));
            Assert.Contains("721920", _machine.LastCase("report.txt"));
            // The newest folder's name under the server's data directory is the case number the
            // success dialog shows after a line break.
            Assert.Contains("Your case number is:\n" + Path.GetFileName(Directory.GetDirectories(Path.Combine(_machine.Cases, "data")).Max()), _machine.Dialogs);
            // Sending clears the message field.
            Assert.Empty(dialog.ContactMessage);
        }

        [Fact]
        public void EasterEgg_TheClaimIsSent_AndKeptAsClaimed()
        {
            Assert.False(new EasterEggViewModel().EasterEggClaimed);
            // SendData is fired without waiting, so the claim is polled for below.
            FrontEnd.OnUi(() => { new EasterEggViewModel().SendData("Grace", "Hopper", "grace@example.org"); return Task.CompletedTask; });
            // Polls fresh view models for up to 30 s; each new instance reads the claim from
            // storage rather than from the instance that sent it.
            Assert.True(SpinWait.SpinUntil(() => new EasterEggViewModel().EasterEggClaimed, 30000));
            // The claim reaches the case server as an ordinary case whose JSON carries the
            // easter-egg marker.
            Assert.Contains("IGCCEasterEgg Case", _machine.LastCase("case.json"));
        }

        [Fact]
        public void SettingHelp_NameDescriptionAndHelp()
        {
            var global = new GlobalSettingsViewModel();
            SettingHelpViewModel help = null;
            FrontEnd.OnUi(async () =>
            {
                await global.InitializeViewModelAsync();
                // The help is built from the model of the global anti-aliasing row; Single throws
                // if that row is missing or repeated.
                help = new SettingHelpViewModel(global.GlobalAdvancedSettings.Items.Single(x => x.Type == SettingType.Global_anti_aliasing).Model);
            });
            var row = global.GlobalAdvancedSettings.Items.Single(x => x.Type == SettingType.Global_anti_aliasing);
            // Names and texts fill in after initialisation, so the test waits up to 10 s for both
            // the help's last text and the row's translated name.
            Assert.True(SpinWait.SpinUntil(() => help.WhyDescription != null && row.Name == "Anti-Aliasing", 10000));
            Assert.Equal("Anti-Aliasing", help.Name);
            Assert.StartsWith("Anti-Aliasing adds realism", help.Description);
            Assert.StartsWith("Aliasing happens", help.WhatDescription);
            Assert.StartsWith("Turn on Anti-Aliasing", help.WhyDescription);
            // LearnMoreCommand shows a dialog whose title and body are the setting's name and
            // description.
            FrontEnd.OnUi(() => help.LearnMoreCommand.ExecuteAsync(null));
            Assert.Contains("ContentDialog: Anti-Aliasing: Anti-Aliasing adds realism", _machine.Dialogs);
        }
    }
}

/*
 * Shows a borderless, topmost black window with each requested display's number in white, then
 * closes them all after three seconds. The windows run on a new STA thread with its own message
 * loop, so the caller is not blocked. The returned task completes once that loop has ended and the
 * windows are disposed, or at once when no item names a known display.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using MIVOVEX.ML.BackgroundSysTray.Display;
using ML.CommonLibrary.Logging;
using ML.CommonLibrary.Model.Bridge.Display;

namespace MIVOVEX.ML.BackgroundSysTray.RequestHandlers
{
    /// <summary>
    /// Shows each display's number in large type near its top left corner for a few seconds, on a
    /// window thread of its own.
    /// </summary>
    public static class IdentifyMonitors
    {
        /// <summary>
        /// How long the windows stay up, in milliseconds; it becomes the one-shot timer's interval.
        /// </summary>
        private const int ShowMilliseconds = 3000;

        public static Task ShowMonitorAsync(List<IdentifyDisplaysItem> items)
        {
            var shown = new TaskCompletionSource<bool>();
            var thread = new Thread(() =>
            {
                try
                {
                    var forms = new List<Form>();
                    foreach (IdentifyDisplaysItem item in items)
                    {
                        // A TargetID that DisplayManager does not match comes back as
                        // InvalidDisplayID, and that item gets no window.
                        int displayID = DisplayManager.IsDisplayIDValid(item.TargetID);
                        if (displayID != DisplayManager.InvalidDisplayID)
                        {
                            DisplayAdapter adapter = DisplayManager.GetDisplayAdapter(displayID);
                            // Each window sits 50 pixels in from its display's corner: a display
                            // at (1920, 0) gets its window at (1970, 50).
                            var form = new Form
                            {
                                FormBorderStyle = FormBorderStyle.None,
                                StartPosition = FormStartPosition.Manual,
                                Location = new Point(adapter.xPos + 50, adapter.yPos + 50),
                                Size = new Size(200, 200),
                                BackColor = Color.Black,
                                TopMost = true,
                                ShowInTaskbar = false
                            };
                            form.Controls.Add(new Label
                            {
                                Text = item.MonitorNum,
                                Dock = DockStyle.Fill,
                                TextAlign = ContentAlignment.MiddleCenter,
                                ForeColor = Color.White,
                                Font = new Font(FontFamily.GenericSansSerif, 96f)
                            });
                            forms.Add(form);
                        }
                    }

                    // With no windows no loop is run, so the task completes straight away.
                    if (forms.Count > 0)
                    {
                        var timer = new System.Windows.Forms.Timer { Interval = ShowMilliseconds };
                        // A context with a form of this thread: ending it ends this thread's loop
                        // only (Mono posts a context-less quit to the tray's own loop).
                        var context = new ApplicationContext(forms[0]);
                        // Stops the timer first so it fires only once, then ends the loop that
                        // Application.Run is pumping.
                        timer.Tick += (sender, e) =>
                        {
                            timer.Stop();
                            context.ExitThread();
                        };
                        forms.ForEach(form => form.Show());
                        timer.Start();
                        // Blocks this thread until the tick ends the context; the timer ticks only
                        // while this loop pumps messages.
                        Application.Run(context);
                        forms.ForEach(form => form.Dispose());
                        timer.Dispose();
                    }
                }
                catch (Exception ex)
                {
                    // The exception is caught so a failure is logged rather than left unhandled on
                    // this thread, and the task below still completes.
                    LoggingServices.Instance.WriteLine<SystrayAppContext>("ShowMonitorAsync. Exception:" + ex.Message + ex.InnerException, LogLevel.Error, null);
                }
                shown.SetResult(true);
            });
            // Windows Forms windows need a single-threaded apartment thread.
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            return shown.Task;
        }
    }
}

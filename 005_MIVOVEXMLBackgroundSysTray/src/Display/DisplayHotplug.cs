/*
 * Debounces display change signals: the settings-change handler and NotifyHotplugEvent both
 * restart one shared 500 ms one-shot timer, and only when it elapses without another restart is an
 * "UpdateDisplay"/"DisplayChange" message sent to the app. For example, events at 0, 200 and 400
 * ms produce a single message at about 900 ms. The timer's Elapsed handler is detached after each
 * firing and attached again on the next restart.
 */
using ML.CommonLibrary.Logging;
using System;
using System.Timers;

namespace MIVOVEX.ML.BackgroundSysTray.Display
{
    public static class DisplayHotplug
    {
        private const UInt32 DisplayEventTimerInterval = 500;
        /// <summary>
        /// Shared static timer whose Elapsed subscription is added and removed only in
        /// UpdateDisplayChangeTimer.
        /// </summary>
        private static readonly System.Timers.Timer DisplayChangeEventTimer = new System.Timers.Timer(DisplayEventTimerInterval);

        public static void DisplaySettingsChangeEvent(object sender, EventArgs eArg)
        {
            try
            {
                // Pixel scaling is notified before the timer restarts; if that call throws, the
                // timer is not restarted for this event.
                PixelScaling.PixelScalingEnabledNotification();
                UpdateDisplayChangeTimer(true);
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<SystrayAppContext>("DisplaySettingsChangeEvent. Exception:" + ex.Message + ex.InnerException, LogLevel.Error, null);
            }
        }

        public static void NotifyHotplugEvent()
        {
            UpdateDisplayChangeTimer(true);
        }

        private static void UpdateDisplayChangeTimer(bool bEnable)
        {
            try
            {
                if (bEnable)
                {
                    // A running countdown is stopped and its handler removed first, so re-adding
                    // below does not leave two subscriptions and the 500 ms wait starts over.
                    if (DisplayChangeEventTimer.Enabled == true)
                    {
                        DisplayChangeEventTimer.Enabled = false;
                        DisplayChangeEventTimer.Elapsed -= new System.Timers.ElapsedEventHandler(DisplayChangeTimerEvent);
                        DisplayChangeEventTimer.Stop();
                    }
                    DisplayChangeEventTimer.Interval = DisplayEventTimerInterval;
                    DisplayChangeEventTimer.Elapsed += new System.Timers.ElapsedEventHandler(DisplayChangeTimerEvent);
                    // AutoReset false makes the timer fire once per restart rather than every 500
                    // ms.
                    DisplayChangeEventTimer.AutoReset = false;
                    DisplayChangeEventTimer.Enabled = true;
                }
                else
                {
                    DisplayChangeEventTimer.Enabled = false;
                    DisplayChangeEventTimer.Stop();
                    DisplayChangeEventTimer.Elapsed -= new System.Timers.ElapsedEventHandler(DisplayChangeTimerEvent);
                }
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<SystrayAppContext>("UpdateDisplayChangeTimer. Exception:" + ex.Message + ex.InnerException, LogLevel.Error, null);
            }
        }


        private static void DisplayChangeTimerEvent(object source, ElapsedEventArgs eArg)
        {
            try
            {
                //Disable the timer first, when we refresh the menu that may trigger more events and we might missout
                UpdateDisplayChangeTimer(false);

                // ProcessDisplayChange is async void, so failures from its send surface only in
                // its own try block; this catch does not see them after its first await.
                ProcessDisplayChange();
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<SystrayAppContext>("DisplayChangeTimerEvent. Exception:" + ex.Message + ex.InnerException, LogLevel.Error, null);
            }
        }

        private static async void ProcessDisplayChange()
        {
            try
            {
                await SystrayAppContext.Instance.SendDataToMIVOVEXApp("UpdateDisplay", "DisplayChange");
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<SystrayAppContext>("ProcessDisplayChange. Exception:" + ex.Message + ex.InnerException, LogLevel.Error, null);
            }
        }

    }

}

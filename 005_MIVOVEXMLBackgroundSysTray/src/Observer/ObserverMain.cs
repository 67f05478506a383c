/*
 * Runs a DispatcherTimer that ticks every five seconds into _timer_Tick and stops it through the
 * standard dispose pattern. An explicit Dispose stops and drops the timer and suppresses
 * finalization. The finalizer only marks the object as disposed.
 */
using ML.CommonLibrary.Logging;
using System;
using System.Windows.Threading;

namespace MIVOVEX.ML.BackgroundSysTray.Observer
{
    public class ObserverMain : IDisposable
    {
        #region Private Members
       
        private bool disposed = false;
        #endregion

        #region Timers
        private DispatcherTimer _dispatcherTimerMain=null;
        #endregion
        public ObserverMain()
        {
            // The parameterless DispatcherTimer binds to the constructing thread's dispatcher, so
            // ticks arrive only while that thread runs a dispatcher loop.
            _dispatcherTimerMain = new DispatcherTimer();
            // refresh every 5 seconds
            _dispatcherTimerMain.Interval = TimeSpan.FromSeconds(5);
            _dispatcherTimerMain.Tick += _timer_Tick;
            _dispatcherTimerMain.IsEnabled = true;
        }


        ~ObserverMain()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            try
            {
                if (!disposed)
                {
                    if (disposing)
                    {
                        // Only an enabled timer is stopped and released; a timer already stopped
                        // elsewhere stays referenced.
                        if (_dispatcherTimerMain != null && _dispatcherTimerMain.IsEnabled)
                        {
                            _dispatcherTimerMain.Stop();
                            _dispatcherTimerMain = null;
                        }
                    }

                    disposed = true;
                }
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<ObserverMain>("Dispose. Exception:" + ex.Message + ex.InnerException, LogLevel.Error);

                // After an exception the timer is stopped again, and disposed may remain false, so
                // a later call can run the whole sequence again.
                if (_dispatcherTimerMain != null && _dispatcherTimerMain.IsEnabled)
                {
                    _dispatcherTimerMain.Stop();
                    _dispatcherTimerMain = null;
                }
            }
        }

        private void _timer_Tick(object sender, EventArgs e)
        {

        }
    }
}

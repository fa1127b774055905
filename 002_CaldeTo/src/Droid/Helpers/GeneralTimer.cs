using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AppCenter.Crashes;

namespace CaldeTo.Droid.Helpers
{
    /// <summary>
    /// A one-shot countdown: Finish is raised once the total time has passed, on the thread that
    /// called Start when that thread has a dispatcher (the UI thread).
    /// </summary>
    public class GeneralTimer
    {
        readonly int _total;

        /// <summary>
        /// Raised when the countdown ends; handlers return true once they are done.
        /// </summary>
        public event Func<bool> Finish;

        /// <summary>
        /// interval and total are in milliseconds; the countdown ends after total. No event is
        /// raised per interval, so only total matters.
        /// </summary>
        public GeneralTimer(int interval, int total)
        {
            _total = total;
        }

        /// <summary>
        /// Starts the countdown.
        /// </summary>
        public void Start()
        {
            var context = SynchronizationContext.Current;

            Task.Delay(_total).ContinueWith(_ =>
            {
                if (context != null)
                {
                    context.Post(state => OnFinish(), null);
                }
                else
                {
                    OnFinish();
                }
            });
        }

        void OnFinish()
        {
            try
            {
                Finish?.Invoke();
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }
    }
}

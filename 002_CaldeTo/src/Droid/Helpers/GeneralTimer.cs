using System;
using Android.OS;
using Microsoft.AppCenter.Crashes;

namespace CaldeTo.Droid.Helpers
{
    /// <summary>
    /// A one-shot countdown on Android's CountDownTimer: Finish is raised on the UI thread once the
    /// total time has passed.
    /// </summary>
    public class GeneralTimer : CountDownTimer
    {
        /// <summary>
        /// Raised when the countdown ends; handlers return true once they are done.
        /// </summary>
        public event Func<bool> Finish;

        /// <summary>
        /// interval and total are in milliseconds; the countdown ends after total.
        /// </summary>
        public GeneralTimer(int interval, int total) : base(total, interval)
        {
        }

        public override void OnTick(long millisUntilFinished)
        {
        }

        public override void OnFinish()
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

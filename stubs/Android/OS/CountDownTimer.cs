// Stand-in for Android.OS.CountDownTimer: counts down on the UI thread's clock and calls OnFinish on
// the UI thread. While it runs it counts as work the app is waiting for, so the host waits for it.
using System;
using System.Threading.Tasks;
using AndroidStandIn;

namespace Android.OS
{
    public abstract class CountDownTimer : Java.Lang.Object
    {
        readonly long _millisInFuture;

        protected CountDownTimer(long millisInFuture, long countDownInterval)
        {
            _millisInFuture = millisInFuture;
        }

        public abstract void OnFinish();

        public abstract void OnTick(long millisUntilFinished);

        public CountDownTimer Start()
        {
            var loop = Device.Loop;
            loop.OperationStarted();
            Task.Delay(TimeSpan.FromMilliseconds(_millisInFuture)).ContinueWith(_ => loop.Post(() =>
            {
                try
                {
                    OnFinish();
                }
                finally
                {
                    loop.OperationCompleted();
                }
            }));
            return this;
        }
    }
}

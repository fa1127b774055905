// Device side of the Android stand-in (no Android counterpart): counts the app's HTTP requests in
// flight, so the host can tell when the app is waiting for the network.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;

namespace AndroidStandIn
{
    sealed class NetworkActivity : IObserver<DiagnosticListener>, IObserver<KeyValuePair<string, object>>
    {
        static int _inFlight;
        static readonly NetworkActivity Observer = new NetworkActivity();
        static IDisposable _subscription;

        /// <summary>
        /// HTTP requests sent and not yet answered.
        /// </summary>
        public static int InFlight => Volatile.Read(ref _inFlight);

        public static void Start()
        {
            _subscription ??= DiagnosticListener.AllListeners.Subscribe(Observer);
        }

        public void OnNext(DiagnosticListener listener)
        {
            if (listener.Name == "HttpHandlerDiagnosticListener")
            {
                listener.Subscribe(this, name => name.StartsWith("System.Net.Http.HttpRequestOut", StringComparison.Ordinal));
            }
        }

        public void OnNext(KeyValuePair<string, object> value)
        {
            if (value.Key == "System.Net.Http.HttpRequestOut.Start")
            {
                Interlocked.Increment(ref _inFlight);
            }
            else if (value.Key == "System.Net.Http.HttpRequestOut.Stop")
            {
                Interlocked.Decrement(ref _inFlight);
            }
        }

        public void OnCompleted()
        {
        }

        public void OnError(Exception error)
        {
        }
    }
}

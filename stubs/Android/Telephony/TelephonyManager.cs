// Stands in for Android.Telephony.TelephonyManager (Mono.Android): the phone's mobile network. The stand-in
// phone has no SIM card.
namespace Android.Telephony
{
    /// <summary>
    /// Information about the mobile network.
    /// </summary>
    public class TelephonyManager : Java.Lang.Object
    {
        internal TelephonyManager()
        {
        }

        /// <summary>
        /// The name of the network operator; empty with no SIM card, as on Android.
        /// </summary>
        public string NetworkOperatorName => "";
    }
}

using Android.App;

namespace CaldeTo.Droid.Activities.User
{
    /// <summary>
    /// Store and service picker.
    /// </summary>
    [Activity(Label = "Syvator ToGo")]
    public class ServicePickerActivity : SyvatorActivity
    {
        /// <summary>
        /// How the picker was last left; the scan's store finder sets Success when a store is
        /// chosen.
        /// </summary>
        public static Core.Client.Enums.ServicePickerResult ServicePickerResult;
    }
}

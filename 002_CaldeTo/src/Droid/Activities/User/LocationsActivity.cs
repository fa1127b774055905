using Android.App;

namespace CaldeTo.Droid.Activities.User
{
    /// <summary>
    /// The user's delivery locations. The "Redirect" extra says where choosing a location leads,
    /// and "PartOfOrder" says whether it is chosen for the order being placed.
    /// </summary>
    [Activity(Label = "Syvator ToGo")]
    public class LocationsActivity : SyvatorActivity
    {
        /// <summary>
        /// True while a screen waits for a location to be chosen; AddLocationActivity then makes
        /// the address it saves the selected delivery location and clears the flag.
        /// </summary>
        public static bool IsSelectingLocation;

        /// <summary>
        /// Where choosing a location leads, passed by name in the "Redirect" extra. Change is the
        /// default: it goes back to the cart with the new location.
        /// </summary>
        public enum Redirect
        {
            Change,
            Stores,
            Store,
            Payments
        }
    }
}

using System;
using Android.App;

namespace CaldeTo.Droid.Activities.User
{
    /// <summary>
    /// The user's payment methods (VerifiedCardsAdapter). Extras: "PartOfOrder", "StoreLocationId"
    /// and "ReturnToParent".
    /// </summary>
    [Activity(Label = "Syvator ToGo")]
    public class PaymentMethodsActivity : SyvatorActivity
    {
        /// <summary>
        /// Called by VerifiedCardsAdapter to ask for the EBT balance, then run onComplete. The
        /// screen has no balance popup yet, so nothing is shown.
        /// </summary>
        public void ShowEbtBalancePopup(Action onComplete)
        {
        }
    }
}

/*
 * Shows the delivery in Helper.LastSelectedDelivery: its store, confirmation code, customer name
 * and requested time. They are read once, when the screen is created.
 */
using Android.App;
using Android.OS;
using Android.Widget;
using CaldeTo.Core.Helpers;

namespace CaldeTo.Droid.Activities.User
{
    /// <summary>
    /// Detail of Helper.LastSelectedDelivery, opened from a delivery entry: store, confirmation
    /// code, customer and requested time.
    /// </summary>
    [Activity(Label = "Syvator ToGo")]
    public class DeliveryDetailsActivity : SyvatorActivity
    {
        public DeliveryDetailsActivity()
        {
            ShowTopBar = true;
            ShowProfile = false;
            ShowBackButton = true;
            BarTitleResource = Resource.String.title_deliveries;
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            var view = LayoutInflater.Inflate(Resource.Layout.activity_delivery_details, null, false);
            ContentView.AddView(view);

            // A delivery must be selected before this screen starts, because nothing here catches
            // a failed read.
            var delivery = Helper.LastSelectedDelivery;
            FindViewById<TextView>(Resource.Id.deliveryStore).Text = delivery.BusinessName;
            FindViewById<TextView>(Resource.Id.deliveryCode).Text = delivery.ConfirmationCode;
            FindViewById<TextView>(Resource.Id.deliveryCustomer).Text = delivery.CustomerName;
            // With no requested time the label gets null. Otherwise it gets the current culture's
            // short date and short time ("g").
            FindViewById<TextView>(Resource.Id.deliveryTime).Text = delivery.DesiredDateTime?.ToString("g");
        }
    }
}

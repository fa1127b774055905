/*
 * Renders the icon and caption for one store service as a small fragment. The constructor keeps
 * the service in a field and also writes it into the Arguments bundle under "service".
 * OnCreateView reads it back from there, so the choice survives when the system rebuilds the
 * fragment through the parameterless constructor. A switch then picks a drawable and a caption for
 * each known service: Pickup and Delivery use fixed English text, and the others read string
 * resources through the host SyvatorActivity.
 */
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using CaldeTo.Core.Client.Enums;
using CaldeTo.Droid.Activities;
using CaldeTo.Droid.Helpers;

namespace CaldeTo.Droid.Fragments
{
    public class ServiceIconFragment : Fragment
    {
        #region Declaration

        private StoreService _service;
        private SyvatorActivity _context;

        #endregion

        /// <summary>
        /// On this path, if there are no Arguments, the service keeps its default enum value, and
        /// _context comes only from the attached activity.
        /// </summary>
        public ServiceIconFragment()
        {
        }

        public ServiceIconFragment(StoreService service, SyvatorActivity context)
        {
            _service = service;
            _context = context;
            var args = new Bundle();
            // The enum is stored as its int value and cast back in OnCreateView.
            args.PutInt("service", (int)service);
            Arguments = args;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            if (Arguments != null)
                _service = (StoreService)Arguments.GetInt("service");
            // The attached activity is preferred over the one passed in, since the passed
            // reference is not restored on recreation; if the host is not a SyvatorActivity, the
            // stored reference is kept.
            _context = Activity as SyvatorActivity ?? _context;
            var view = inflater.Inflate(Resource.Layout.serviceIconFragment, null);
            var iconView = view.FindViewById<CustomImageView>(Resource.Id.serviceIcon);
            var serviceLabel = view.FindViewById<TextView>(Resource.Id.serviceDescription);

            // A service with no case here leaves the icon and caption exactly as inflated from
            // serviceIconFragment.
            switch (_service)
            {
                // The Pickup and Delivery captions are literal strings, so these two cases never
                // touch _context.
                case StoreService.Pickup:
                    iconView.SetImageResource(Resource.Drawable.servicePickup);
                    serviceLabel.Text = "Pickup";
                    break;
                case StoreService.Delivery:
                    iconView.SetImageResource(Resource.Drawable.serviceDelivery);
                    serviceLabel.Text = "Delivery";
                    break;
                case StoreService.DriveThru:
                    iconView.SetImageResource(Resource.Drawable.serviceDriveThru);
                    // The host activity is used for resources, so it must
                    // still be usable when the view is created.
                    serviceLabel.Text = _context.Resources.GetString(Resource.String.driveThru);
                    break;
                case StoreService.Dinein:
                    iconView.SetImageResource(Resource.Drawable.serviceDineIn);
                    serviceLabel.Text = _context.Resources.GetString(Resource.String.dinein);
                    break;
                case StoreService.Wifi:
                    iconView.SetImageResource(Resource.Drawable.serviceWifi);
                    serviceLabel.Text = _context.Resources.GetString(Resource.String.wifi);
                    break;
                case StoreService.TableService:
                    iconView.SetImageResource(Resource.Drawable.serviceTableService);
                    serviceLabel.Text = _context.Resources.GetString(Resource.String.tableService);
                    break;
                case StoreService.Lockers:
                    iconView.SetImageResource(Resource.Drawable.serviceLocker);
                    serviceLabel.Text = _context.Resources.GetString(Resource.String.lockers);
                    break;
                case StoreService.Vended:
                    iconView.SetImageResource(Resource.Drawable.serviceMachine);
                    serviceLabel.Text = _context.Resources.GetString(Resource.String.vend);
                    break;
                case StoreService.Smoothie:
                    iconView.SetImageResource(Resource.Drawable.serviceSmoothie);
                    serviceLabel.Text = _context.Resources.GetString(Resource.String.smoothie);
                    break;
                case StoreService.Coffee:
                    iconView.SetImageResource(Resource.Drawable.serviceCoffee);
                    serviceLabel.Text = _context.Resources.GetString(Resource.String.coffee);
                    break;
                case StoreService.ATM:
                    iconView.SetImageResource(Resource.Drawable.serviceAtm);
                    serviceLabel.Text = _context.Resources.GetString(Resource.String.atm);
                    break;
            }

            return view;
        }
    }
}

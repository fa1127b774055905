/*
 * Shows one requirement option of a menu item as a tappable card with its name, description and an
 * optional image, with the price line hidden. A tap appends the option name to the shared
 * special-instruction text in Helper and advances the requirement counter. Once every requirement
 * of Helper.LastSelectedMenuItem has been answered, the tap copies that text onto
 * Helper.OrderItem, then closes the host activity and opens ProcessExtrasActivity.
 */
using System;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using CaldeTo.Core.Client;
using CaldeTo.Core.Helpers;
using CaldeTo.Droid.Activities.User;
using CaldeTo.Droid.Helpers;
using FFImageLoading;

namespace CaldeTo.Droid.Fragments
{
    public class RequirementOptionFragement : Fragment
    {
        #region Declaration

        private Core.Client.Models.MenuItem.Option _option;

        private Android.Content.Context _context;

        #endregion

        /// <summary>
        /// With this constructor _option stays null, so OnCreateView returns no view; the option
        /// and context are kept only in fields, not in Arguments.
        /// </summary>
        public RequirementOptionFragement()
        {
        }

        public RequirementOptionFragement(Core.Client.Models.MenuItem.Option option, Android.Content.Context context)
        {
            _option = option;
            _context = context;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            if (_option == null)
                return null;
            var view = inflater.Inflate(Resource.Layout.optionRequirementFragment, null);
            var nameLbl = view.FindViewById<TextView>(Resource.Id.name);
            var descriptionLbl = view.FindViewById<TextView>(Resource.Id.description);
            var priceLbl = view.FindViewById<TextView>(Resource.Id.price);
            priceLbl.Visibility = ViewStates.Gone;
            var imageView = view.FindViewById<CustomImageViewAsync>(Resource.Id.imageExtra);

            nameLbl.Text = _option.Name;
            descriptionLbl.Text = _option.Description;
            // A null or empty ImageUrl hides the image view instead of loading anything.
            if (string.IsNullOrEmpty(_option.ImageUrl))
            {
                imageView.Visibility = ViewStates.Gone;
            }
            else
            {
                imageView.DataLocationUri = _option.ImageUrl;
                ImageService.Instance.LoadUrl(_option.ImageUrl).Into(imageView);
            }

            view.Clickable = true;
            view.Click += (sender, e) =>
            {
                try
                {
                    // Options are joined with a comma and a space: with "Rare" already stored,
                    // tapping "No salt" gives "Rare, No salt".
                    if (!string.IsNullOrEmpty(Helper.SpecialInstructions))
                        Helper.SpecialInstructions += ", ";
                    Helper.SpecialInstructions += _option.Name;
                    Helper.CurReq++;
                    // With two requirements, the second tap raises CurReq to 2, and 2 <= 2 copies
                    // the joined text onto the order item; earlier taps leave it only in Helper.
                    if (Helper.LastSelectedMenuItem.Requirements.Count <= Helper.CurReq)
                        Helper.OrderItem.SpecialInstruction = Helper.SpecialInstructions;
                    // The host is finished first and the next screen is then started from the
                    // context passed in.
                    Activity.Finish();
                    var i = new Android.Content.Intent(_context, typeof(ProcessExtrasActivity));
                    StartActivity(i);
                }
                catch (Exception)
                {
                }
            };

            return view;
        }
    }
}

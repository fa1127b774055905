/*
 * Binds a list of PlainBusiness entries to RecyclerView rows, serving either the stores screen or
 * the favorite-store picker. The constructor that is called decides which host activity the
 * adapter serves. OnCreateViewHolder wires the phone and row clicks once per holder, and those
 * handlers read the business from the holder when clicked, so rebinding in OnBindViewHolder keeps
 * them acting on the row's current item. Binding sizes the banner from the screen width, loads the
 * background image, and shows today's hours taken from the first location.
 */
using System;
using Android.Content;
using AndroidX.RecyclerView.Widget;
using Android.Views;
using Android.Widget;
using CaldeTo.Droid.Activities.User;
using System.Collections.ObjectModel;
using CaldeTo.Core.Client.Models;
using System.Linq;
using CaldeTo.Droid.Helpers;
using FFImageLoading;
using CaldeTo.Core.Data;
using CaldeTo.Droid.Activities;
using Microsoft.AppCenter.Crashes;
using Android.Net;
using CaldeTo.Core.Helpers;
using CaldeTo.Core.Client.Enums;

namespace CaldeTo.Droid.Fragments
{
    public class BusinessesAdapter : AndroidX.RecyclerView.Widget.RecyclerView.Adapter
    {
        /// <summary>
        /// The host as a SyvatorActivity, used for starting activities, the icon font and
        /// resources; exactly one of the two typed fields below is set, depending on the
        /// constructor called.
        /// </summary>
        SyvatorActivity _context;
        StoresActivity storesContext;
        FavoriteStorePickerActivity storePickerContext;

        /// <summary>
        /// Read by position when binding; ItemCount follows its Count.
        /// </summary>
        public ObservableCollection<PlainBusiness> Businesses;

        public BusinessesAdapter(StoresActivity context, ObservableCollection<PlainBusiness> stores)
        {
            _context = context;
            storesContext = context;
            Businesses = stores;
        }
        public BusinessesAdapter(FavoriteStorePickerActivity context, ObservableCollection<PlainBusiness> stores)
        {
            _context = context;
            storePickerContext = context;
            Businesses = stores;
        }
        public override AndroidX.RecyclerView.Widget.RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            var v = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.single_business_item_layout, parent, false);

            BusinessViewHolder vh = new BusinessViewHolder(v);

            // Opens the dialer with the first location's phone number rather than placing a call;
            // the number is read from vh._business at tap time. Any exception, for example from a
            // business with no locations, is reported to App Center and not rethrown.
            vh.phoneIcon.Click += (object sender, EventArgs e) =>
            {
                try
                {
                    var uri = Android.Net.Uri.Parse(string.Format("tel:{0}", vh._business.Locations[0].Phone));
                    var call = new Intent(Intent.ActionDial, uri);
                    _context.StartActivity(call);
                }
                catch (Exception e1)
                {
                    Crashes.TrackError(e1);
                }

            };

            // The tap goes to ShowStore when built with a StoresActivity, and otherwise to the
            // picker's SelectStore.
            vh.view.Click += async (object sender, EventArgs e) =>
           {
               if (storesContext != null)
               {
                   storesContext.ShowStore(vh._business);
               }
               else
               {
                   storePickerContext.SelectStore(vh._business);
               }
           };

            return vh;
        }

        public override void OnBindViewHolder(AndroidX.RecyclerView.Widget.RecyclerView.ViewHolder holder, int position)
        {
            var vh = holder as BusinessViewHolder;

            // A holder of any other type is left unbound.
            if (vh == null)
                return;

            var business = Businesses[position];

            // Storing the business on the holder lets the handlers wired in OnCreateViewHolder act
            // on whatever row the holder now shows.
            vh._business = business;

            vh.phoneIcon.Typeface = _context.FontAwesomeFont;
            vh.phoneIcon.Text = FontAwesome.FAPhone;

            // The banner height is the width divided by 3.5, so a 1080-pixel-wide screen gives
            // (int)308.57 = 308 pixels; the mask is kept the same size as the image.
            vh.imageView.LayoutParameters.Height = (int)(MainApplication.ScreenWidth / 3.5);
            vh.imageView.LayoutParameters.Width = MainApplication.ScreenWidth;
            vh.mask.LayoutParameters.Height = (int)(MainApplication.ScreenWidth / 3.5);
            vh.mask.LayoutParameters.Width = MainApplication.ScreenWidth;
            vh.nameLbl.Text = vh._business.Name;

            ImageService.Instance.LoadUrl(vh._business.BackgroundImage).Into(vh.imageView);
            vh.imageView.DataLocationUri = vh._business.BackgroundImage;

            // Only the first location is checked, for an hours entry matching today's DayOfWeek on
            // the device clock; if there is no entry, the row shows as closed.
            var hours = vh._business.Locations[0].Hours.FirstOrDefault(h => h.WeekDay == DateTime.Now.DayOfWeek);
            var message = _context.Resources.GetString(Resource.String.closed);
            if (hours != null)
            {
                // When today has hours, this also sets the location's IsAcceptingOrders on the
                // shared model object from delivery or pick-up availability.
                vh._business.Locations[0].IsAcceptingOrders = vh._business.Locations[0].IsDeliveryAvailable || vh._business.Locations[0].IsPickUpAvailable;

                // The open and close times are offsets from today's midnight, so 9h and 17h30m
                // format as "09:00 AM" and "05:30 PM".
                message = string.Format(_context.Resources.GetString(Resource.String.open_hours_format), DateTime.Today.Add(hours.OpenHour).ToString("hh:mm tt"), DateTime.Today.Add(hours.CloseHour).ToString("hh:mm tt"));
            }

            // Beta businesses get the primary colour on their status label.
            if (vh._business.IsBeta)
            {
                vh.statusLbl.SetTextColor(_context.Resources.GetColor(Resource.Color.primaryColor));
            }
            // The status reads begin-order whenever today has an hours entry, whether or not the
            // current time falls inside it.
            vh.statusLbl.Text = hours != null
                                       ? _context.Resources.GetString(Resource.String.begin_order)
                                       : _context.Resources.GetString(Resource.String.closed);

            vh.hoursLbl.Text = message;
            vh.view.Clickable = true;
        }
        public override int ItemCount => Businesses.Count;
    }
}

using System;
using System.Collections.Generic;
using Android.Content;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using CaldeTo.Core.Client.Models;
using CaldeTo.Core.Helpers;
using CaldeTo.Droid.Helpers;
using Microsoft.AppCenter.Crashes;

namespace CaldeTo.Droid.Activities.User
{
    /// <summary>
    /// Holds one order row (cell_order). A tap on the row opens the details of the order at the
    /// row's position in the adapter's list.
    /// </summary>
    public class OrderViewHolder : RecyclerView.ViewHolder
    {
        public RelativeLayout orderContainer;
        public CustomImageViewAsync serviceImage;
        public CustomImageViewAsync paymentImage;
        public TextView orderNameLbl;
        public TextView storeNameLbl;
        public TextView orderStatusLbl;
        public TextView orderDateLbl;
        public TextView priceLbl;
        public TextView friendIcon;

        /// <summary>
        /// Set by the adapter on every bind; read at tap time.
        /// </summary>
        public int position;

        /// <summary>
        /// The screen that shows the list; set by the adapter on bind.
        /// </summary>
        public SyvatorActivity _context;

        /// <summary>
        /// The adapter's list of orders; set by the adapter on bind.
        /// </summary>
        public IList<Order> orders;

        public OrderViewHolder(View view) : base(view)
        {
            orderContainer = view.FindViewById<RelativeLayout>(Resource.Id.orderContainer);
            serviceImage = view.FindViewById<CustomImageViewAsync>(Resource.Id.serviceImage);
            paymentImage = view.FindViewById<CustomImageViewAsync>(Resource.Id.paymentImage);
            orderNameLbl = view.FindViewById<TextView>(Resource.Id.orderNameLbl);
            storeNameLbl = view.FindViewById<TextView>(Resource.Id.storeNameLbl);
            orderStatusLbl = view.FindViewById<TextView>(Resource.Id.orderStatusLbl);
            orderDateLbl = view.FindViewById<TextView>(Resource.Id.orderDateLbl);
            priceLbl = view.FindViewById<TextView>(Resource.Id.priceLbl);
            friendIcon = view.FindViewById<TextView>(Resource.Id.friendIcon);

            // The handler is attached once per holder, so a recycled row opens the order it is
            // bound to now.
            orderContainer.Click += (sender, e) =>
            {
                try
                {
                    if (_context == null || orders == null || position >= orders.Count)
                        return;

                    // The details screen reads the order from this static.
                    Helper.LastSelectedOrder = orders[position];
                    _context.StartActivity(new Intent(_context, typeof(OrderDetailsActivity)));
                }
                catch (Exception ex)
                {
                    Crashes.TrackError(ex);
                }
            };
        }
    }
}

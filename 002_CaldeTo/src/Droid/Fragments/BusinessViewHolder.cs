/*
 * Holds the child views of a business list row so a RecyclerView adapter can bind them without
 * repeated FindViewById calls. The constructor looks up each view once, and the adapter fills them
 * in and keeps the bound business in _business.
 */
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using CaldeTo.Core.Client.Models;
using CaldeTo.Droid.Helpers;

namespace CaldeTo.Droid.Fragments
{
    public class BusinessViewHolder : RecyclerView.ViewHolder
    {

        /// <summary>
        /// Nothing in this class sets this field; whatever binds the row is expected to assign it.
        /// </summary>
        public PlainBusiness _business;
        public TextView nameLbl { get; set; }
        public TextView statusLbl { get; set; }
        public TextView hoursLbl { get; set; }
        public CustomImageViewAsync imageView { get; set; }
        public RelativeLayout mask { get; set; }
        public TextView phoneIcon { get; set; }
        public TextView mapIcon { get; set; }
        public View view { get; set; }

        /// <summary>
        /// Unlike AddOnHolder, there is no null check here, so a null view throws on the first
        /// lookup.
        /// </summary>
        public BusinessViewHolder(View view) : base(view)
        {
            this.nameLbl = view.FindViewById<TextView>(Resource.Id.nameLbll);
            this.statusLbl = view.FindViewById<TextView>(Resource.Id.statusLbl);
            this.hoursLbl = view.FindViewById<TextView>(Resource.Id.hoursLbl);
            this.imageView = view.FindViewById<CustomImageViewAsync>(Resource.Id.imageView);
            this.mask = view.FindViewById<RelativeLayout>(Resource.Id.mask);
            this.phoneIcon = view.FindViewById<TextView>(Resource.Id.phoneIcon);
            this.mapIcon = view.FindViewById<TextView>(Resource.Id.mapIcon);

            this.view = view;
        }
    }
}

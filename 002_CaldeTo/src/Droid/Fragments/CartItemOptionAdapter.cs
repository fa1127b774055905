/*
 * Lists a cart item's options in a RecyclerView, where each option is a tuple of name, price and
 * image URL. The view holder looks up the three views once per inflated row. The adapter then
 * fills them by position, hiding the price and the image when there is nothing to show.
 */
using System;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using CaldeTo.Core.Client.Enums;
using CaldeTo.Core.Data;
using CaldeTo.Droid.Activities;
using CaldeTo.Droid.Activities.User;
using CaldeTo.Droid.Helpers;
using FFImageLoading;
using Microsoft.AppCenter.Crashes;
using AndroidX.RecyclerView.Widget;
using System.Collections.ObjectModel;

namespace CaldeTo.Droid.Fragments
{
    /// <summary>
    /// Holds the name, price and image views of one single_cart_item_option_layout row.
    /// </summary>
    public class CartItemOptionViewHolder
        : RecyclerView.ViewHolder
    {
        public TextView nameLbl;
        public TextView priceLbl;
        public CustomImageViewAsync image;

        public CartItemOptionViewHolder(View view) : base(view)
        {
            nameLbl = view.FindViewById<TextView>(Resource.Id.nameLbl);
            priceLbl = view.FindViewById<TextView>(Resource.Id.priceLbl);
            image = view.FindViewById<CustomImageViewAsync>(Resource.Id.image);
        }
    }

    public class CartItemOptionAdapter
        : RecyclerView.Adapter
    {
        SyvatorActivity _context;
        /// <summary>
        /// Item1 is the option name, Item2 its price and Item3 an image URL; the list is read by
        /// position and its Count is ItemCount.
        /// </summary>
        public ObservableCollection<(string, decimal, string)> Options;

        public CartItemOptionAdapter(
            SyvatorActivity context,
            ObservableCollection<(string, decimal, string)> options
        )
        {
            _context = context;
            Options = options;
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            var v = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.single_cart_item_option_layout, parent, false);

            CartItemOptionViewHolder vh = new CartItemOptionViewHolder(v);

            return vh;
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            try
            {
                // A holder of another type yields null, and the next access throws; the catch
                // below reports that to App Center.
                var vh = holder as CartItemOptionViewHolder;
                var option = Options[position];

                vh.nameLbl.Text = option.Item1;
                // The price is shown only when above zero, formatted as currency in the current
                // culture (1.5 shows as "$1.50" under en-US). Otherwise the label is set to Gone
                // so it takes no space; both branches set visibility so a recycled holder does not
                // keep the previous row's state.
                if (option.Item2 > 0)
                {
                    vh.priceLbl.Text = option.Item2.ToString("C");
                    vh.priceLbl.Visibility = ViewStates.Visible;
                }
                else
                {
                    vh.priceLbl.Visibility = ViewStates.Gone;
                }

                if (!string.IsNullOrEmpty(option.Item3))
                {
                    // A placeholder shows while the URL loads, and DataLocationUri is given the
                    // same URL; an empty URL hides the image instead.
                    ImageService.Instance.LoadUrl(option.Item3).LoadingPlaceholder("fork_and_spoon_dark").Into(vh.image);
                    vh.image.DataLocationUri = option.Item3;
                    vh.image.Visibility = ViewStates.Visible;
                }
                else
                {
                    vh.image.Visibility = ViewStates.Gone;
                }
            }
            catch (Exception e1)
            {
                Crashes.TrackError(e1);
            }
        }

        public override int ItemCount => Options.Count;
    }
}

using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using CaldeTo.Core.Client.Models;
using CaldeTo.Droid.Fragments;
using CaldeTo.Droid.Helpers;

namespace CaldeTo.Droid.Activities
{
    /// <summary>
    /// Holds one cart row (cartItemRow): the item's labels and picture, the quantity buttons, the
    /// note button and the nested list of the item's options.
    /// </summary>
    public class CartItemViewHolder : RecyclerView.ViewHolder
    {
        /// <summary>
        /// Set while a quantity tap is being handled; the adapter clears it after a short delay.
        /// </summary>
        public bool Clicked;

        /// <summary>
        /// The cart item this row was first bound to; set by the adapter, not here.
        /// </summary>
        public OrderItemModel _item;

        /// <summary>
        /// Holds the item id, which the quantity handlers use to find the item in the cart.
        /// </summary>
        public TextView id;
        public TextView nameLbl;
        public TextView descriptionLbl;
        public TextView priceLbl;
        public TextView amountLbl;
        public CustomImageViewAsync imageView;
        public TextView plusButton;
        public TextView minusButton;
        public TextView noteBtn;
        public RecyclerView optionsLayout;

        /// <summary>
        /// Built by the adapter on every bind.
        /// </summary>
        public CartItemOptionAdapter optionsAdapter;

        public CartItemViewHolder(View view) : base(view)
        {
            id = view.FindViewById<TextView>(Resource.Id.id);
            nameLbl = view.FindViewById<TextView>(Resource.Id.nameLbl);
            descriptionLbl = view.FindViewById<TextView>(Resource.Id.descriptionLbl);
            priceLbl = view.FindViewById<TextView>(Resource.Id.priceLbl);
            amountLbl = view.FindViewById<TextView>(Resource.Id.amountLbl);
            imageView = view.FindViewById<CustomImageViewAsync>(Resource.Id.imageView);
            plusButton = view.FindViewById<TextView>(Resource.Id.plusButton);
            minusButton = view.FindViewById<TextView>(Resource.Id.minusButton);
            noteBtn = view.FindViewById<TextView>(Resource.Id.noteBtn);
            optionsLayout = view.FindViewById<RecyclerView>(Resource.Id.optionsLayout);
        }
    }
}

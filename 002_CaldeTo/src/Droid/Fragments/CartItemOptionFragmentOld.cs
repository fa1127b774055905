/*
 * Renders one cart option as a fragment: a name and an optional currency price, both passed
 * through the constructor.
 */
using System;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;

namespace CaldeTo.Droid.Fragments
{
    public class CartItemOptionFragmentOld
        : Fragment
    {
        /// <summary>
        /// These are set only by the two-argument constructor; with the parameterless one the name
        /// is null and the price 0, so the price label is hidden.
        /// </summary>
        String _text;
        decimal _price;

        public CartItemOptionFragmentOld()
        {
        }

        public CartItemOptionFragmentOld(String text, decimal price)
        {
            _text = text;
            _price = price;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.single_cart_item_option_layout, null);

            var nameLbl = view.FindViewById<TextView>(Resource.Id.nameLbl);
            var priceLbl = view.FindViewById<TextView>(Resource.Id.priceLbl);
			
            nameLbl.Text = _text;
            // The price is shown as currency only when above zero; otherwise the label is set to
            // Gone.
            if (_price > 0)
            {
                priceLbl.Text = _price.ToString("C");
            }
            else
            {
                priceLbl.Visibility = ViewStates.Gone;
            }

            return view;
        }
    }
}

/*
 * Builds one line of an order's item list from an OrderItemModel, showing the name, description,
 * currency price, quantity with an optional weight unit, and an image loaded from a URL with the
 * "basket" placeholder. Each built line's layout receives the current value of the shared counter
 * Helpers.General.IdOffset as its id, and the counter is then advanced. Nothing is shown when no
 * item was supplied.
 */
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using CaldeTo.Core.Client.Models;

namespace CaldeTo.Droid.Fragments
{
    public class OrderItemFragment : Fragment
    {
        OrderItemModel _item;
        Android.Content.Context _context;

        public OrderItemFragment()
        {
        }

        public OrderItemFragment(OrderItemModel item, Android.Content.Context context)
        {
            _item = item;
            _context = context;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle? savedInstanceState)
        {
            if (_item == null)
                return null;
            var view = inflater.Inflate(Resource.Layout.order_item_list_item, null);
            var title = view.FindViewById<TextView>(Resource.Id.productTitle_lbl);
            var descrip = view.FindViewById<TextView>(Resource.Id.productDescrip_lbl);
            var price = view.FindViewById<TextView>(Resource.Id.productPrice_lbl);
            var qtty = view.FindViewById<TextView>(Resource.Id.productQuantity_lbl);
            var itemImg = view.FindViewById<Helpers.CustomImageViewAsync>(Resource.Id.itemImg_img);
            title.Text = _item.Name;
            descrip.Text = _item.Description;
            // "C" formats with the current culture's currency symbol and decimals.
            price.Text = _item.Price.ToString("C");
            // Up to five decimals with trailing zeros dropped: 2.50 shows as "2.5", 3 shows as
            // "3", and 1.234567 rounds to "1.23457".
            qtty.Text = _item.Amount.ToString("0.#####");

            if (_item.HasRandomWeight)
            {
                qtty.Text = $"{qtty.Text} {_item.WeightType.ToString()}";
            }


            FFImageLoading.ImageService.Instance.LoadUrl(_item.ItemImage).LoadingPlaceholder("basket").Into(itemImg);
            itemImg.DataLocationUri = _item.ItemImage;

            var lReceipt = view.FindViewById<LinearLayout>(Resource.Id.orderLine_layout);
            // Assigning and then incrementing gives each inflated line a different id. For
            // example, an offset of 7 gives id 7 and leaves the counter at 8.
            lReceipt.Id = Helpers.General.IdOffset;
            Helpers.General.IdOffset++;

            return view;
        }
    }
}

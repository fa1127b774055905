/*
 * Fills one top-product card of the analytics screen from a TopProduct: its picture, name, units
 * sold and sales total. The picture loads through FFImageLoading with the basket placeholder.
 */
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using CaldeTo.Core.Client.Models;
using CaldeTo.Droid.Activities;
using CaldeTo.Droid.Helpers;
using FFImageLoading;
using FFImageLoading.Work;

namespace CaldeTo.Droid.Fragments
{
    /// <summary>
    /// One card of the analytics screen's top products (cell_top_product): picture, name, how
    /// many were sold and the sales total.
    /// </summary>
    public class TopProductFragement : Fragment
    {
        TopProduct _product;
        SyvatorActivity _context;

        /// <summary>
        /// For Android's re-creation; with no product the card is left empty.
        /// </summary>
        public TopProductFragement()
        {
        }

        public TopProductFragement(TopProduct product, SyvatorActivity context)
        {
            _product = product;
            _context = context;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // Without a product, no view is created.
            if (_product == null)
                return null;
            var view = inflater.Inflate(Resource.Layout.cell_top_product, null);

            var productImage = view.FindViewById<CustomImageViewAsync>(Resource.Id.productImage);
            var productNameLbl = view.FindViewById<TextView>(Resource.Id.productNameLbl);
            var productCountLbl = view.FindViewById<TextView>(Resource.Id.productCountLbl);
            var productSalesLbl = view.FindViewById<TextView>(Resource.Id.productSalesLbl);

            // Brand, name and description joined by spaces; Trim drops the outer space when the
            // brand or description is empty.
            productNameLbl.Text = (_product.Brand + " " + _product.Name + " " + _product.Description).Trim();
            // The count, then the localized "sold" text.
            productCountLbl.Text = _product.count + " " + _context.Resources.GetString(Resource.String.text_sold);
            // Sales shown as currency in the current culture.
            productSalesLbl.Text = _product.Sales.ToString("C");
            productImage.DataLocationUri = _product.ImageUrl;
            ImageService.Instance.LoadUrl(_product.ImageUrl).LoadingPlaceholder("basket", ImageSource.Filepath).Into(productImage);

            return view;
        }
    }
}

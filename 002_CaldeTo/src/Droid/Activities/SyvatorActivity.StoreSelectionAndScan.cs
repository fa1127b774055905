/*
 * Handles a store picked from a dialog of grouped menu items, and a QR scan that fills in a friend
 * code. OnStoreSelected finds the chosen store's items and checks whether the cart already holds
 * items from another business. If it does, a confirm dialog offers to clear the local and cloud
 * carts before switching. In every path where navigation happens, a group with several items opens
 * MenuActivity with the items serialized, and a single item opens MenuItemActivity through
 * Helper.LastSelectedMenuItem. ScanClicked asks for camera permission, runs a QR-only scanner with
 * a custom overlay, and shows the scanned code in groups of four.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Locations;
using Android.OS;
using Android.Util;
using Android.Widget;
using CaldeTo.Core.Client.Models;
using CaldeTo.Core.Helpers;
using CaldeTo.Droid.Activities.User;
using System.Threading.Tasks;
using Android.App;
using Android.Views;
using CaldeTo.Core.Client.Requests;
using CaldeTo.Droid.Helpers;
using Newtonsoft.Json;
using ZXing.Mobile;
using Exception = System.Exception;
using MenuItem = CaldeTo.Core.Client.Models.MenuItem;

namespace CaldeTo.Droid.Activities
{
    public partial class SyvatorActivity : BaseActivity
    {
        private sealed partial class StoreChoice
        {
            internal async void OnStoreSelected(object sender2, DialogClickEventArgs e2)
            {
                alertDialog.Dismiss();
                alertDialog.Cancel();
                // The cart count is recomputed here because the check below reads
                // Helper.ItemsInCart.
                Helper.CalcItemsInCart();

                // storeNames is indexed by the tapped position, and the group is found by its
                // first item's BusinessName. First() throws if no group matches that name.
                IGrouping<string, MenuItem> group = itemsGrouped.Where(g => g.First().BusinessName == storeNames[e2.Which]).First();
                Context context = activity;

                // The confirm dialog appears only when a different business is already selected
                // and the cart is not empty. Otherwise navigation happens at once.
                if (Helper.LastSelectedBusiness != null && Helper.LastSelectedBusiness.Id != group.First().BusinessId && Helper.ItemsInCart > 0)
                {
                    AlertDialog.Builder builder = new AlertDialog.Builder(context);
                    TextView title = new TextView(context);
                    title.SetTypeface(title.Typeface, TypefaceStyle.Bold);
                    title.SetTextSize(ComplexUnitType.Sp, 18f);
                    title.SetPadding(10, 10, 10, 10);
                    title.Text = string.Format(context.Resources.GetString(2131755084), Helper.LastSelectedBusiness.Name);
                    builder.SetCustomTitle(title);
                    builder.SetItems(new[] { context.Resources.GetString(2131755268), context.Resources.GetString(2131755596) }, (sender3, e3) =>
                    {
                        // Only the second option (index 1) acts. Picking the first option just
                        // closes the dialog, leaving the cart and the current business as they
                        // were.
                        if (e3.Which == 1)
                        {
                            // The group's Key is matched against business Id, so the key holds the
                            // business id while the lookup at 38 uses the display name.
                            Helper.LastSelectedBusiness = Helper.globalBusinessList.FirstOrDefault(s => s.Id == group.Key);
                            General.ClearCart();
                            // The cloud cart is cleared in the background without awaiting, so
                            // navigation below does not wait for the request.
                            Task.Run(async () =>
                            {
                                await Helper._fenvolixService.SendAsync(new ClearCloudCartRequest());
                            });

                            if (group.Count() > 1)
                            {
                                Intent menuIntent = new Intent(context, typeof(MenuActivity));
                                // The whole group travels to MenuActivity as a JSON string in the
                                // "Items" extra.
                                menuIntent.PutExtra("Items", JsonConvert.SerializeObject(new ObservableCollection<MenuItem>(group.ToList())));
                                context.StartActivity(menuIntent);
                            }
                            else
                            {
                                // MenuItemActivity gets its item through this shared static rather
                                // than an intent extra, so it must be set before the activity
                                // starts.
                                Helper.LastSelectedMenuItem = group.First();
                                Intent itemIntent = new Intent(context, typeof(MenuItemActivity));
                                itemIntent.AddFlags(ActivityFlags.SingleTop);
                                context.StartActivity(itemIntent);
                            }
                        }
                    });
                    builder.Create().Show();
                }
                else if (group.Count() > 1)
                {
                    // The chosen store becomes the current one, as in the cart prompt's switch.
                    Helper.LastSelectedBusiness = Helper.globalBusinessList.FirstOrDefault(s => s.Id == group.Key);
                    Intent menuIntent = new Intent(context, typeof(MenuActivity));
                    menuIntent.PutExtra("Items", JsonConvert.SerializeObject(new ObservableCollection<MenuItem>(group.ToList())));
                    context.StartActivity(menuIntent);
                }
                else
                {
                    Helper.LastSelectedBusiness = Helper.globalBusinessList.FirstOrDefault(s => s.Id == group.Key);
                    Helper.LastSelectedMenuItem = group.First();
                    Intent itemIntent = new Intent(context, typeof(MenuItemActivity));
                    itemIntent.AddFlags(ActivityFlags.SingleTop);
                    context.StartActivity(itemIntent);
                }
            }
        }

        private async void ScanClicked()
        {
            try
            {
                // Any exception from the permission check or request is swallowed, and the scanner
                // starts whatever the outcome.
                Xamarin.Essentials.PermissionStatus status = await Xamarin.Essentials.Permissions.CheckStatusAsync<Xamarin.Essentials.Permissions.Camera>();
                if (status != Xamarin.Essentials.PermissionStatus.Granted)
                {
                    await Xamarin.Essentials.Permissions.RequestAsync<Xamarin.Essentials.Permissions.Camera>();
                }
            }
            catch (Exception)
            {
            }

            MobileBarcodeScanner.Initialize(Application);

            MobileBarcodeScanningOptions options = new MobileBarcodeScanningOptions();
            // The scanner calls this delegate to pick the camera resolution.
            MobileBarcodeScanningOptions.CameraResolutionSelectorDelegate lowestResolution = SelectLowestResolutionMatchingDisplayAspectRatio;
            options.TryHarder = true;
            options.CameraResolutionSelector = lowestResolution;
            // Only QR codes are decoded, and TryHarder trades speed for a more thorough search.
            options.PossibleFormats = new
                List<ZXing.BarcodeFormat> { ZXing.BarcodeFormat.QR_CODE };

            var scanner = new MobileBarcodeScanner();

            scanner.UseCustomOverlay = true;

            View myView = LayoutInflater.Inflate(Resource.Layout.picture_overlay, null);
            var returnText = myView.FindViewById<TextView>(Resource.Id.tvTopReturn);
            returnText.Text = Resources.GetString(Resource.String.ScanClose);
            var returnImage = myView.FindViewById<CustomImageView>(Resource.Id.ivCloseButton);
            // Tapping the overlay's close image cancels the scan in progress.
            returnImage.Click += (sender, args) => scanner.Cancel();

            //Now we can set the view.
            scanner.CustomOverlay = myView;

            ZXing.Result result = await scanner.Scan(options);

            // Only a non-null result is processed; when no result comes back, nothing changes.
            if (result != null)
            {
                try
                {
                    // Text without the expected prefix is rejected with an error toast.
                    if (!result.Text.Contains("e2g-fc-"))
                    {
                        Toast(Resource.String.WarningErrorReadingQRCode, ToastType.Error);
                        return;
                    }

                    // Replace removes every occurrence of the prefix, not just the leading one.
                    string friendCode = result.Text.Replace("e2g-fc-", "");
                    string displayCode = "";
                    int counter = 1;
                    for (int i = 0; i < friendCode.Length; i++)
                    {
                        char ch = friendCode[i];
                        // A dash follows every fourth character unless that character is the last
                        // one. For example, "ABCDEFGHI" becomes "ABCD-EFGH-I", and "ABCDEFGH"
                        // becomes "ABCD-EFGH" with no trailing dash.
                        if (counter == 4 && i != friendCode.Length - 1)
                        {
                            displayCode = displayCode + ch.ToString() + "-";
                            counter = 1;
                        }
                        else
                        {
                            displayCode = displayCode + ch.ToString();
                            counter++;
                        }
                    }

                    // This sets a view from the scan's continuation, which runs after the await on
                    // the calling context.
                    friendCodeText.Text = displayCode;
                }
                catch (Exception)
                {
                }
            }
        }
    }
}

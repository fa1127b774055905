using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Widget;
using CaldeTo.Core.Client.Models;
using CaldeTo.Core.Client.Requests;
using CaldeTo.Core.Helpers;
using CaldeTo.Droid.Fragments;
using CaldeTo.Droid.Helpers;
using Microsoft.AppCenter.Crashes;
using Newtonsoft.Json;

namespace CaldeTo.Droid.Activities.User
{
    /// <summary>
    /// The cart's items the store reported out of stock (the "outsIds" extra: the JSON list the
    /// server gave, an item's name or id each), each in an OutItemFragment that can remove it.
    /// Continuing leaves the remaining ones out of the cart, here and in the cloud cart, and goes
    /// on to the overview.
    /// </summary>
    [Activity(Label = "Syvator ToGo")]
    public class OutsActivity : SyvatorActivity
    {
        /// <summary>
        /// Amount of the items still out; OutItemFragment takes a removed item's amount off.
        /// </summary>
        public decimal _outCount;

        /// <summary>
        /// The out-of-stock items; OutItemFragment removes an item the user takes out.
        /// </summary>
        public List<OrderItemModel> _items;

        LinearLayout _outsLayout;
        TextView _message;

        public OutsActivity()
        {
            ShowTopBar = true;
            ShowProfile = false;
            ShowBottomBar = false;
            ShowBackButton = true;
            ShouldHideCart = true;
            BarTitleResource = Resource.String.title_outs;
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            var view = LayoutInflater.Inflate(Resource.Layout.activity_outs, null, false);
            ContentView.AddView(view);

            _outsLayout = FindViewById<LinearLayout>(Resource.Id.outsLayout);
            _message = FindViewById<TextView>(Resource.Id.outsMessage);

            var outs = JsonConvert.DeserializeObject<List<string>>(Intent.GetStringExtra("outsIds") ?? "[]");
            _items = Helper.globalCartItemsList.Where(i => outs.Contains(i.Name) || outs.Contains(i.ItemId)).ToList();
            _outCount = _items.Sum(i => i.Amount);
            // Every item reported out, also those an OutItemFragment takes out of the cart before
            // Continue.
            var outItems = _items.ToList();

            var continueButton = FindViewById<Button>(Resource.Id.outsContinueButton);
            continueButton.Text = Resources.GetString(Resource.String.outs_continue);
            continueButton.Click += (sender, e) =>
            {
                foreach (var item in _items)
                {
                    Helper.globalCartItemsList.Remove(item);
                }
                General.SaveCart();
                // The cloud cart loses them too, as the cart's own remove does, so the next
                // sign-in does not offer them again.
                Task.Run(async () =>
                {
                    try
                    {
                        if (Helper.HasInternetConnectivity)
                        {
                            foreach (var item in outItems)
                            {
                                await Helper._fenvolixService.SendAsync(new RemoveCloudCartItemRequest(item.ItemId, true));
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Crashes.TrackError(ex);
                    }
                });

                if (Helper.globalCartItemsList.Count == 0)
                {
                    Toast(Resource.String.EmptyCart, ToastType.Error);
                    return;
                }
                StartActivity(new Intent(this, typeof(OverviewActivity)));
            };

            Draw();
        }

        /// <summary>
        /// Lists the items still out, and how many; OutItemFragment calls it after it removed one.
        /// </summary>
        public void Draw()
        {
            _message.Text = string.Format(Resources.GetString(Resource.String.outs_message), _outCount.ToString("0.#####"));
            _outsLayout.RemoveAllViews();

            var transaction = SupportFragmentManager.BeginTransaction();
            foreach (var item in _items)
            {
                transaction.Add(_outsLayout.Id, new OutItemFragment(item, this));
            }
            transaction.Commit();
        }
    }
}

/*
 * Lists the shared global cart's items, one row per distinct item id, and a button opens the
 * service-time screen. The activity copies the deduplicated items into a list for the row adapter,
 * and the view holder looks up each row's image, title, description and switch.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.OS;
using Android.Views;
using Android.App;
using Android.Content;
using Acr.UserDialogs;
using Android.Widget;
using CaldeTo.Core.Client.Models;
using CaldeTo.Core.Helpers;
using AndroidX.RecyclerView.Widget;
using Android.Util;
using CaldeTo.Droid.Helpers;

namespace CaldeTo.Droid.Activities.User
{
    [Activity(Label = "Syvator ToGo")]
    public class SubstitutesActivity : SyvatorActivity
    {
        public SubstitutesActivity()
        {
            ShowTopBar = true;
            ShowProfile = false;
            ShowBottomBar = false;
            ShowBackButton = true;
            ShouldHideCart = true;
            BarTitleResource = Resource.String.substitutes;
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            // The inflated layout is added into ContentView after base.OnCreate has run.
            base.OnCreate(savedInstanceState);

            var view = LayoutInflater.Inflate(Resource.Layout.activity_substitutes, null, false);
            ContentView.AddView(view);

            var items = new List<OrderItemModel>();
            try
            {
                foreach (var item in Helper.globalCartItemsList)
                {
                    try
                    {
                        // Only the first item per ItemId is kept: cart ids 5, 5, 7 give rows for 5
                        // and 7.
                        if (items.FirstOrDefault(i => i.ItemId == item.ItemId) == null)
                            items.Add(item);
                    }
                    catch { }
                }
            }
            catch { }

            var rv = FindViewById<RecyclerView>(Resource.Id.recyclerView);
            var adapter = new SubstituteItemsAdapter(items);
            rv.SetAdapter(adapter);
            var llm = new LinearLayoutManager(this, LinearLayoutManager.Vertical, false);
            rv.SetLayoutManager(llm);
            var nextBtn = FindViewById<Button>(Resource.Id.substitutesBtn);
            nextBtn.Click += (sender, e) =>
            {
                // This activity is not finished, so Back returns here.
                var i = new Intent(this, typeof(ServiceTimeActivityV2));
                StartActivity(i);
            };
        }
    }

    public class SubstituteItemViewHolder : RecyclerView.ViewHolder
    {
        public Switch yesSwitch;
        public TextView nameLbl, descriptionLbl;
        public CustomImageViewAsync imageView;
        /// <summary>
        /// The constructor leaves this unset.
        /// </summary>
        public OrderItemModel _item;

        public SubstituteItemViewHolder(View view) : base(view)
        {
            imageView = view.FindViewById<CustomImageViewAsync>(Resource.Id.itemIcon);
            nameLbl = view.FindViewById<TextView>(Resource.Id.titleText);
            descriptionLbl = view.FindViewById<TextView>(Resource.Id.descriptionText);
            yesSwitch = view.FindViewById<Switch>(Resource.Id.yesSwitch);
        }
    }
}

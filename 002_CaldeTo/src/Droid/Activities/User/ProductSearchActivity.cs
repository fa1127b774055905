using System;
using System.Collections.ObjectModel;
using Android.App;
using Android.Graphics;
using Android.OS;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using CaldeTo.Core.Client.Models;
using CaldeTo.Core.Helpers;
using CaldeTo.Droid.Helpers;
using Microsoft.AppCenter.Crashes;
using Newtonsoft.Json;

namespace CaldeTo.Droid.Activities.User
{
    /// <summary>
    /// The items a product scan found in the store. With "fromProductScan" it shows the scanned
    /// code and the results the scan left in the shared preferences ("ArticleToSearch",
    /// "SearchResults"); a tap on one opens it.
    /// </summary>
    [Activity(Label = "Syvator ToGo")]
    public class ProductSearchActivity : SyvatorActivity
    {
        public ProductSearchActivity()
        {
            ShowBackButton = true;
            ShowTopBar = true;
            ShowProfile = false;
            try
            {
                // With no business selected this throws. The title is then left unset and the
                // screen still opens. This runs before OnCreate.
                BarTitleString = Helper.LastSelectedBusiness.ShortName;
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            try
            {
                base.OnCreate(savedInstanceState);

                var contentView = LayoutInflater.Inflate(Resource.Layout.product_search, null, false);
                ContentView.AddView(contentView);

                // Opened without the flag, the screen shows only the empty layout.
                if (!Intent.GetBooleanExtra("fromProductScan", false))
                {
                    return;
                }

                FindViewById<TextView>(Resource.Id.searchedCodeLbl).Text = SimpleObjectSharedPreference.GetObject("ArticleToSearch");
                // No stored results give "[]", so the list is empty rather than null.
                var items = JsonConvert.DeserializeObject<ObservableCollection<MenuItem>>(SimpleObjectSharedPreference.GetObject("SearchResults") ?? "[]");

                var itemList = FindViewById<RecyclerView>(Resource.Id.itemList);
                itemList.SetLayoutManager(new LinearLayoutManager(this));
                itemList.SetAdapter(new MenuItemMenuItemAdapter(items, Typeface.CreateFromAsset(Application.Assets, "FontAwesome.otf"), false, this));
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }
    }
}

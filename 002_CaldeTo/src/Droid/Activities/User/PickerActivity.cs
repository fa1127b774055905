using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Android.App;
using Android.OS;
using AndroidX.RecyclerView.Widget;
using CaldeTo.Core.Client.Models;
using CaldeTo.Core.Data;
using CaldeTo.Core.Helpers;
using Microsoft.AppCenter.Crashes;

namespace CaldeTo.Droid.Activities.User
{
    /// <summary>
    /// Staff picking screen for the store in the "StoreId" extra: the store's orders waiting to be
    /// picked, as OrdersAdapter rows, with the next page loaded when the list is scrolled to its end.
    /// </summary>
    [Activity(Label = "Syvator ToGo")]
    public class PickerActivity : SyvatorActivity
    {
        RecyclerView _ordersList;
        OrdersAdapter _ordersAdapter;
        /// <summary>
        /// Every page loaded so far: FetchPickerOrders keeps only the last page in
        /// Helper.globalPickerOrdersList.
        /// </summary>
        ObservableCollection<Order> _orders = new ObservableCollection<Order>();
        string _storeId;
        int _page;
        bool _loadingItems;
        /// <summary>
        /// Cleared by an empty or failed page, after which scrolling loads nothing more.
        /// </summary>
        bool _loadMore = true;

        public PickerActivity()
        {
            ShowTopBar = true;
            ShowProfile = false;
            ShowBackButton = true;
            BarTitleResource = Resource.String.title_picker;
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            var view = LayoutInflater.Inflate(Resource.Layout.activity_picker, null, false);
            ContentView.AddView(view);
            _storeId = Intent.GetStringExtra("StoreId");

            _ordersList = FindViewById<RecyclerView>(Resource.Id.pickerOrdersList);
            _ordersAdapter = new OrdersAdapter(this, _orders);
            _ordersList.SetLayoutManager(new LinearLayoutManager(this, LinearLayoutManager.Vertical, false));
            _ordersList.SetAdapter(_ordersAdapter);
            _ordersList.ScrollChange += async (sender, e) =>
            {
                if (!_ordersList.CanScrollVertically(1) && _loadMore && !_loadingItems)
                {
                    _page++;
                    await LoadOrders();
                }
            };

            RunOnUiThread(async () => await LoadOrders());
        }

        /// <summary>
        /// Fetches the page at _page and appends it.
        /// </summary>
        async Task LoadOrders()
        {
            _loadingItems = true;
            try
            {
                StartLoading();
                _loadMore = await DataServices.FetchPickerOrders(_storeId, _page) && Helper.globalPickerOrdersList.Count > 0;
                StopLoading();

                if (_loadMore)
                {
                    foreach (var order in Helper.globalPickerOrdersList)
                    {
                        _orders.Add(order);
                    }
                    _ordersAdapter.NotifyDataSetChanged();
                }
            }
            catch (Exception ex)
            {
                StopLoading();
                Crashes.TrackError(ex);
            }
            _loadingItems = false;
        }
    }
}

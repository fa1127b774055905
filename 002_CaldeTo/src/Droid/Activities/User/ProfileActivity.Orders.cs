using System;
using System.Linq;
using System.Threading.Tasks;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using CaldeTo.Core.Client.Enums;
using CaldeTo.Core.Data;
using CaldeTo.Core.Helpers;
using CaldeTo.Droid.Fragments;
using Microsoft.AppCenter.Crashes;

namespace CaldeTo.Droid.Activities.User
{
    /// <summary>
    /// The user's orders on the profile: the orders still in progress as OrderFragement rows, and
    /// the whole history through OrdersAdapter over Helper.globalOrdersList. A row opens
    /// OrderDetailsActivity; when a screen changed an order (Helper.RedrawOrder or
    /// Helper.RedrawOneOrder), the orders load again on return.
    /// </summary>
    public partial class ProfileActivity
    {
        /// <summary>
        /// Statuses after which an order is no longer in progress.
        /// </summary>
        static readonly OrderStatus[] FinishedStatuses =
        {
            OrderStatus.CustomerPickedUp, OrderStatus.Delivered, OrderStatus.Completed, OrderStatus.BusinessCancelled,
            OrderStatus.UserCancelled, OrderStatus.Cancelled, OrderStatus.RejectedByCustomer, OrderStatus.OrderRejected,
            OrderStatus.PaymentDeclined, OrderStatus.Voided, OrderStatus.Return
        };

        TextView _ordersInProgressTitle;
        LinearLayout _ordersInProgressLayout;
        OrdersAdapter _ordersAdapter;
        bool _ordersLoaded;

        /// <summary>
        /// Joins the order views of the profile layout: the in-progress container and the history
        /// list with its adapter.
        /// </summary>
        void SetUpOrders(View view)
        {
            _ordersInProgressTitle = view.FindViewById<TextView>(Resource.Id.ordersInProgressTitle);
            _ordersInProgressLayout = view.FindViewById<LinearLayout>(Resource.Id.ordersInProgressLayout);
            var ordersList = view.FindViewById<RecyclerView>(Resource.Id.ordersList);
            _ordersAdapter = new OrdersAdapter(this);
            ordersList.SetLayoutManager(new LinearLayoutManager(this, LinearLayoutManager.Vertical, false));
            ordersList.SetAdapter(_ordersAdapter);
        }

        /// <summary>
        /// Loads the orders the first time, and again after another screen changed one.
        /// </summary>
        protected override async void OnResume()
        {
            base.OnResume();
            if (_ordersLoaded && !Helper.RedrawOrder && string.IsNullOrEmpty(Helper.RedrawOneOrder))
            {
                return;
            }

            Helper.RedrawOrder = false;
            Helper.RedrawOneOrder = null;
            await LoadOrders();
        }

        async Task LoadOrders()
        {
            try
            {
                StartLoading();
                // FetchOrders replaces the list only when it is empty, so it is cleared first.
                Helper.globalOrdersList.Clear();
                await DataServices.FetchOrders();
                _ordersLoaded = true;
                _ordersAdapter.NotifyDataSetChanged();

                var inProgress = Helper.globalOrdersList.Where(o => !FinishedStatuses.Contains(o.Status)).ToList();
                _ordersInProgressTitle.Visibility = inProgress.Count > 0 ? ViewStates.Visible : ViewStates.Gone;
                if (inProgress.Count == 0)
                {
                    _ordersInProgressLayout.RemoveAllViews();
                }
                else
                {
                    // The first row replaces the rows of an earlier load.
                    var transaction = SupportFragmentManager.BeginTransaction();
                    for (var i = 0; i < inProgress.Count; i++)
                    {
                        var fragment = new OrderFragement(inProgress[i], this);
                        if (i == 0)
                        {
                            transaction.Replace(_ordersInProgressLayout.Id, fragment);
                        }
                        else
                        {
                            transaction.Add(_ordersInProgressLayout.Id, fragment);
                        }
                    }

                    transaction.Commit();
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
            finally
            {
                StopLoading();
            }
        }
    }
}

using System;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using CaldeTo.Core.Helpers;
using Microsoft.AppCenter.Crashes;

namespace CaldeTo.Droid.Activities.User
{
    /// <summary>
    /// The user's friends on the profile: the friend requests received (accept, reject) and the
    /// accepted friends (remove) through FriendsAdapter over Helper's friend lists, and the
    /// add-friend button that opens the add-friend popup of SyvatorActivity.
    /// </summary>
    public partial class ProfileActivity
    {
        FriendsAdapter _friendsAdapter;
        FriendsAdapter _friendRequestsAdapter;

        /// <summary>
        /// Joins the friend views of the profile layout and loads the friends.
        /// </summary>
        void SetUpFriends(View view)
        {
            _friendsAdapter = new FriendsAdapter(this, FriendsAdapter.FriendsAdapterType.accepted);
            _friendRequestsAdapter = new FriendsAdapter(this, FriendsAdapter.FriendsAdapterType.received);

            var friendsList = view.FindViewById<RecyclerView>(Resource.Id.friendsList);
            friendsList.SetLayoutManager(new LinearLayoutManager(this, LinearLayoutManager.Vertical, false));
            friendsList.SetAdapter(_friendsAdapter);

            var friendRequestsList = view.FindViewById<RecyclerView>(Resource.Id.friendRequestsList);
            friendRequestsList.SetLayoutManager(new LinearLayoutManager(this, LinearLayoutManager.Vertical, false));
            friendRequestsList.SetAdapter(_friendRequestsAdapter);

            // The popup calls back once the request is answered; the lists load again and the
            // loading indicator it started stops.
            var addFriendButton = view.FindViewById<TextView>(Resource.Id.addFriendButton);
            addFriendButton.Click += (sender, e) =>
            {
                ShowAddFriendPopup(async () =>
                {
                    await RefeshFriends();
                    StopLoading();
                });
            };

            RunOnUiThread(async () =>
            {
                try
                {
                    StartLoading();
                    await RefeshFriends();
                }
                catch (Exception ex)
                {
                    Crashes.TrackError(ex);
                }

                StopLoading();
            });
        }

        /// <summary>
        /// Shows Helper's friends and friend requests in the two lists.
        /// </summary>
        void ShowFriends()
        {
            _friendsAdapter.List = Helper.globalFriendsList;
            _friendsAdapter.NotifyDataSetChanged();
            _friendRequestsAdapter.List = Helper.globalFriendRequestsList;
            _friendRequestsAdapter.NotifyDataSetChanged();
        }
    }
}

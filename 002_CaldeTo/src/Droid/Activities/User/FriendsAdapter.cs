/*
 * Shows a list of friends in a RecyclerView, in one of three layouts picked by the adapter's
 * FriendsAdapterType: accepted friends, sent requests or received requests. The owning
 * ProfileActivity fills the public List, and the adapter reads it at bind time. OnCreateViewHolder
 * inflates the layout for the type, and OnBindViewHolder fills the name and picture and wires the
 * row's buttons. Each button opens a dialog; picking its second item calls DataServices, shows the
 * server's message as a toast, and on success awaits RefeshFriends on the activity, all between
 * StartLoading and StopLoading. The handlers are kept on the holder so that a later bind can
 * detach them.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Text;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using CaldeTo.Core.Client.Enums;
using CaldeTo.Core.Client.Models;
using CaldeTo.Core.Data;
using CaldeTo.Core.Helpers;
using CaldeTo.Droid.Helpers;
using FFImageLoading;
using FFImageLoading.Transformations;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;

namespace CaldeTo.Droid.Activities.User
{
    /// <summary>
    /// Holds the views of one friend row and the click handlers now attached to them. FindViewById
    /// returns null for an id the inflated layout lacks. Only RemoveButton is wired for the
    /// accepted and sent types, and only AcceptButton and DelcineButton for the received type.
    /// </summary>
    public class FriendViewHolder : RecyclerView.ViewHolder
    {
        public CustomImageViewAsync ProfilePicture;
        public TextView CompleteName;
        public TextView RemoveButton;
        public TextView DelcineButton;
        public TextView AcceptButton;

        /// <summary>
        /// The delegate last attached to each button, kept so the next bind of a recycled holder
        /// can remove it with -= before attaching a new one. Each is null until its first bind.
        /// </summary>
        public EventHandler RemoveHandler;
        public EventHandler DeclineHandler;
        public EventHandler AcceptHandler;

        public int position;

        public ProfileActivity _context;


        public FriendViewHolder(View view) : base(view)
        {
            RemoveButton = view.FindViewById<TextView>(Resource.Id.remove);
            DelcineButton = view.FindViewById<TextView>(Resource.Id.decline);
            AcceptButton = view.FindViewById<TextView>(Resource.Id.accept);
            CompleteName = view.FindViewById<TextView>(Resource.Id.name);
            ProfilePicture = view.FindViewById<CustomImageViewAsync>(Resource.Id.thumbnail);
        }

    }

    public class FriendsAdapter : RecyclerView.Adapter
    {
        /// <summary>
        /// The activity that supplies dialogs, string resources, the FontAwesome typeface, the
        /// loading indicator, toasts and the friend reload.
        /// </summary>
        ProfileActivity _context;

        /// <summary>
        /// Set once in the constructor; it decides both which layout is inflated and which buttons
        /// get handlers, so each list needs its own adapter.
        /// </summary>
        FriendsAdapterType _type;

        /// <summary>
        /// Starts empty and is read on every bind and for ItemCount; the owner must notify the
        /// adapter after changing it, or the row count and the rows will disagree.
        /// </summary>
        public ObservableCollection<Friend> List;

        public FriendsAdapter(ProfileActivity context, FriendsAdapterType type)
        {
            this._context = context;
            this._type = type;
            this.List = new ObservableCollection<Friend>();
        }

        /// <summary>
        /// viewType is ignored, since every row of one adapter uses the same layout. The final else
        /// catches sent, and any other value than accepted or received. attachToRoot is false
        /// because the RecyclerView attaches the row itself.
        /// </summary>
        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            View view = null;
            if (_type == FriendsAdapterType.accepted)
            {
                view = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.cell_friend, parent, false);
            }
            else if (_type == FriendsAdapterType.received)
            {
                view = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.cell_friend_request_received, parent, false);
            }
            else
            {
                view = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.cell_friend_request_sent, parent, false);
            }

            FriendViewHolder vh = new FriendViewHolder(view);

            return vh;
        }

        /// <summary>
        /// The whole bind sits in a try, so any exception, such as a position outside List, is
        /// reported to App Center and the holder keeps whatever it showed before.
        /// </summary>
        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            try
            {
                // as gives null for a holder of another class; the first member access then throws
                // and lands in the catch below.
                var productHolder = holder as FriendViewHolder;
                var friend = List[position];

                productHolder.CompleteName.Text = friend.CompleteName;

                // With no avatar, the picture is cleared so a recycled holder does not keep the
                // previous friend's picture.
                if (!string.IsNullOrEmpty(friend.Avatar))
                {
                    productHolder.ProfilePicture.DataLocationUri = Helper._fenvolixService.CurrentState.Profile.Avatar;
                    // Loads the friend's avatar asynchronously, with a placeholder while it loads
                    // and cropped to a circle by CircleTransformation.
                    ImageService.Instance.LoadUrl(friend.Avatar).LoadingPlaceholder("profile_placehodler", FFImageLoading.Work.ImageSource.Url).Transform(new CircleTransformation()).Into(productHolder.ProfilePicture);
                }
                else
                {
                    productHolder.ProfilePicture.SetImageDrawable(null);
                }

                if(_type == FriendsAdapterType.accepted)
                {
                    // The handler from the previous bind is removed before the new one is added,
                    // so a tap opens one dialog, acting on the friend captured at the latest bind.
                    productHolder.RemoveButton.Click -= productHolder.RemoveHandler;
                    // The lambda captures friend from this bind, so the request goes to the friend
                    // shown at the latest bind. Its dialog lists cancel at index 0 and accept at
                    // index 1.
                    productHolder.RemoveHandler = async (sender, e) => {
                        var builder = new AlertDialog.Builder(_context);

                        var titleView = new TextView(_context);

                        titleView.SetTypeface(titleView.Typeface, TypefaceStyle.Bold);
                        titleView.SetTextSize(Android.Util.ComplexUnitType.Sp, 18);
                        titleView.SetPadding(10, 10, 10, 10);
                        titleView.Text = _context.Resources.GetString(Resource.String.app_name);

                        builder.SetCustomTitle(titleView);
                        builder.SetItems(new string[] { _context.Resources.GetString(Resource.String.cancel), _context.Resources.GetString(Resource.String.accept) }, async (object sender, DialogClickEventArgs e) =>
                        {
                            // Only the second item (index 1) acts; picking cancel just closes the
                            // dialog.
                            if (e.Which == 1)
                            {
                                // The interaction is logged before the request is sent, whatever
                                // the request's result turns out to be.
                                DataServices.RegisterInteraction(InteractionType.RemovedFriend);
                                _context.StartLoading();
                                try
                                {
                                    var response = await DataServices.RemoveFriend(friend.Id);

                                    if (response.IsSuccess)
                                    {
                                        _context.Toast(response.Message, ToastType.Success);
                                        // RefeshFriends is awaited before StopLoading, so the
                                        // loading indicator stays up until the lists are reloaded.
                                        await _context.RefeshFriends();
                                    }
                                    else
                                    {
                                        _context.Toast(response.Message, ToastType.Error);
                                    }

                                }
                                catch (Exception error)
                                {
                                    // Exceptions from the request are reported but not shown to
                                    // the user; no toast appears in that case.
                                    Crashes.TrackError(error);
                                }

                                // Runs after success, a failed response or a caught exception, so
                                // the loading indicator is cleared in each of these outcomes.
                                _context.StopLoading();
                            }
                        });

                        builder.Create().Show();
                    };
                    productHolder.RemoveButton.Click += productHolder.RemoveHandler;
                }
                else if(_type == FriendsAdapterType.received)
                {
                    // The typeface and glyphs are set on every bind, so the check and cross icons
                    // render from the FontAwesome font that the activity supplies.
                    productHolder.DelcineButton.Typeface = _context.FontAwesomeFont;
                    productHolder.AcceptButton.Typeface = _context.FontAwesomeFont;
                    productHolder.AcceptButton.Text = FontAwesome.FACheck;
                    productHolder.DelcineButton.Text = FontAwesome.FATimes;

                    productHolder.AcceptButton.Click -= productHolder.AcceptHandler;
                    // Accepting sends UpdateFriendRequest with FriendStatus.Accepted for the
                    // friend captured at this bind.
                    productHolder.AcceptHandler = async (sender, e) => {
                        var builder = new AlertDialog.Builder(_context);

                        var titleView = new TextView(_context);

                        titleView.SetTypeface(titleView.Typeface, TypefaceStyle.Bold);
                        titleView.SetTextSize(Android.Util.ComplexUnitType.Sp, 18);
                        titleView.SetPadding(10, 10, 10, 10);
                        titleView.Text = _context.Resources.GetString(Resource.String.accept_friend_request);

                        builder.SetCustomTitle(titleView);
                        builder.SetItems(new string[] { _context.Resources.GetString(Resource.String.cancel), _context.Resources.GetString(Resource.String.accept) }, async (object sender, DialogClickEventArgs e) =>
                        {
                            if (e.Which == 1)
                            {
                                _context.StartLoading();
                                try
                                {
                                    DataServices.RegisterInteraction(InteractionType.AcceptedFriendRequest);
                                    var response = await DataServices.UpdateFriendRequest(friend.Id, FriendStatus.Accepted);

                                    if (response.IsSuccess)
                                    {
                                        _context.Toast(response.Message, ToastType.Success);
                                        await _context.RefeshFriends();
                                    }
                                    else
                                    {
                                        _context.Toast(response.Message, ToastType.Error);
                                    }

                                }
                                catch (Exception error)
                                {
                                    Crashes.TrackError(error);
                                }

                                _context.StopLoading();
                            }
                        });

                        builder.Create().Show();
                    };
                    productHolder.AcceptButton.Click += productHolder.AcceptHandler;

                    productHolder.DelcineButton.Click -= productHolder.DeclineHandler;
                    // Declining uses the same UpdateFriendRequest call as accepting, but with
                    // FriendStatus.Denied and a reject title. Its confirming item is still the
                    // accept string at index 1.
                    productHolder.DeclineHandler = async (sender, e) => {
                        var builder = new AlertDialog.Builder(_context);

                        var titleView = new TextView(_context);

                        titleView.SetTypeface(titleView.Typeface, TypefaceStyle.Bold);
                        titleView.SetTextSize(Android.Util.ComplexUnitType.Sp, 18);
                        titleView.SetPadding(10, 10, 10, 10);
                        titleView.Text = _context.Resources.GetString(Resource.String.reject_friend_request);

                        builder.SetCustomTitle(titleView);
                        builder.SetItems(new string[] { _context.Resources.GetString(Resource.String.cancel), _context.Resources.GetString(Resource.String.accept) }, async (object sender, DialogClickEventArgs e) =>
                        {
                            if (e.Which == 1)
                            {
                                DataServices.RegisterInteraction(InteractionType.DeniedFriendRequest);
                                _context.StartLoading();
                                try
                                {
                                    var response = await DataServices.UpdateFriendRequest(friend.Id, FriendStatus.Denied);

                                    if (response.IsSuccess)
                                    {
                                        _context.Toast(response.Message, ToastType.Success);
                                        await _context.RefeshFriends();
                                    }
                                    else
                                    {
                                        _context.Toast(response.Message, ToastType.Error);
                                    }

                                }
                                catch (Exception error)
                                {
                                    Crashes.TrackError(error);
                                }

                                _context.StopLoading();
                            }
                        });

                        builder.Create().Show();
                    };
                    productHolder.DelcineButton.Click += productHolder.DeclineHandler;
                }
                else
                {
                    productHolder.RemoveButton.Click -= productHolder.RemoveHandler;
                    // For a sent request, cancelling calls RemoveFriend, the same call the
                    // accepted list uses to remove a friend; only the title and the logged
                    // interaction differ.
                    productHolder.RemoveHandler = async (sender, e) => {
                        var builder = new AlertDialog.Builder(_context);

                        var titleView = new TextView(_context);

                        titleView.SetTypeface(titleView.Typeface, TypefaceStyle.Bold);
                        titleView.SetTextSize(Android.Util.ComplexUnitType.Sp, 18);
                        titleView.SetPadding(10, 10, 10, 10);
                        titleView.Text = _context.Resources.GetString(Resource.String.cancel_friend_request);

                        builder.SetCustomTitle(titleView);
                        builder.SetItems(new string[] { _context.Resources.GetString(Resource.String.cancel), _context.Resources.GetString(Resource.String.accept) }, async (object sender, DialogClickEventArgs e) =>
                        {
                            if (e.Which == 1)
                            {
                                _context.StartLoading();
                                try
                                {
                                    DataServices.RegisterInteraction(InteractionType.CanceledFriendRequest);
                                    var response = await DataServices.RemoveFriend(friend.Id);

                                    if (response.IsSuccess)
                                    {
                                        _context.Toast(response.Message, ToastType.Success);
                                        await _context.RefeshFriends();
                                    }
                                    else
                                    {
                                        _context.Toast(response.Message, ToastType.Error);
                                    }

                                }
                                catch (Exception error)
                                {
                                    Crashes.TrackError(error);
                                }

                                _context.StopLoading();
                            }
                        });

                        builder.Create().Show();
                    };
                    productHolder.RemoveButton.Click += productHolder.RemoveHandler;
                }

                // Stores the row index and activity on the holder at the end of each bind.
                productHolder.position = position;
                productHolder._context = _context;
            }
            catch (Exception e)
            {
                Crashes.TrackError(e);
            }

        }

        /// <summary>
        /// Follows List.Count, so an empty List shows no rows.
        /// </summary>
        public override int ItemCount { get { return List.Count; } }

        /// <summary>
        /// Nested in the adapter, so other code names it FriendsAdapter.FriendsAdapterType.
        /// </summary>
        public enum FriendsAdapterType
        {
            accepted,
            sent,
            received
        }
    }
}

/*
 * Feeds a RecyclerView with rows of friends from a publicly writable collection and passes a
 * tapped friend back to the owning OrderDetailsActivity. Each view holder gets its click handler
 * once, when it is created. That handler looks up the friend by the position that the latest bind
 * stored on the holder, so a tap resolves to whatever row was bound there last.
 */
using System;
using FFImageLoading;
using FFImageLoading.Transformations;
using FFImageLoading.Work;
using Android.Views;
using CaldeTo.Core.Client.Models;
using CaldeTo.Core.Helpers;
using AndroidX.RecyclerView.Widget;
using System.Collections.ObjectModel;

namespace CaldeTo.Droid.Activities.User
{
    public class ChooseFriendForOrderShareAdapter : RecyclerView.Adapter
    {
        /// <summary>
        /// Owning activity; it receives the chosen friend and supplies the icon font for the choose
        /// button.
        /// </summary>
        OrderDetailsActivity _context;

        public ChooseFriendForOrderShareAdapter(OrderDetailsActivity context)
        {
            _context = context;
            // The list starts empty, and the adapter does not subscribe to its change events, so
            // whoever edits it must call a Notify method before the RecyclerView shows the change.
            List = new ObservableCollection<Friend>();
        }

        public ObservableCollection<Friend> List;

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            View itemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.item_choose_friend, parent, false);
            ChooseFriendViewHolder vh = new ChooseFriendViewHolder(itemView);
            // The handler is attached here rather than in OnBindViewHolder, so recycled holders
            // never stack handlers; the friend is read from List at tap time through vh.position.
            vh.friendContainer.Click += (sender, e) =>
            {
                var item2 = List[vh.position];
                _context.ChooseFriend(item2);
            };
            return vh;
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            try
            {
                ChooseFriendViewHolder vh = holder as ChooseFriendViewHolder;
                var item = List[position];
                vh.CompleteName.Text = item.CompleteName;

                // The avatar is loaded only when there is a URL; otherwise the recycled row's
                // picture is cleared.
                if (!String.IsNullOrEmpty(item.Avatar))
                {
                    vh.ProfilePicture.DataLocationUri = Helper._fenvolixService.CurrentState.Profile.Avatar;
                    ImageService.Instance.LoadUrl(item.Avatar)
                        .LoadingPlaceholder("profile_placehodler", ImageSource.Url)
                        .Transform(new CircleTransformation())
                        .Into(vh.ProfilePicture);
                }
                else
                {
                    vh.ProfilePicture.SetImageDrawable(null);
                }
                vh.ChooseButton.Typeface = _context.FontAwesomeFont;
                vh.ChooseButton.Text = "";

                // The click handler depends on this index; without it, a tap on a recycled row
                // would pick the friend that was bound to it before.
                vh.position = position;
            }
            catch (Exception e)
            {
                // A failure is reported to App Center Crashes and the row is left as far as it
                // got, for example with a name but an old picture.
                Microsoft.AppCenter.Crashes.Crashes.TrackError(e);
            }
        }

        public override int ItemCount
        {
            get
            {
                return List.Count;
            }
        }
    }
}

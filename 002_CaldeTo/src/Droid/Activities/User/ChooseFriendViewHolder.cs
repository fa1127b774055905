using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using CaldeTo.Droid.Helpers;

namespace CaldeTo.Droid.Activities.User
{
    /// <summary>
    /// Holds one row of the friend picker (item_choose_friend): picture, name and choose button.
    /// The adapter handles the tap on the row.
    /// </summary>
    public class ChooseFriendViewHolder : RecyclerView.ViewHolder
    {
        public LinearLayout friendContainer;
        public CustomImageViewAsync ProfilePicture;
        public TextView CompleteName;
        public TextView ChooseButton;

        /// <summary>
        /// Set by the adapter on every bind; read at tap time.
        /// </summary>
        public int position;

        public ChooseFriendViewHolder(View view) : base(view)
        {
            friendContainer = view.FindViewById<LinearLayout>(Resource.Id.friendContainer);
            ProfilePicture = view.FindViewById<CustomImageViewAsync>(Resource.Id.thumbnail);
            CompleteName = view.FindViewById<TextView>(Resource.Id.name);
            ChooseButton = view.FindViewById<TextView>(Resource.Id.chooseButton);
        }
    }
}

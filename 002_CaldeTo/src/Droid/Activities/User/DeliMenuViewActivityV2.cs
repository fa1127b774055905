using Android.App;
using Android.Graphics;
using AndroidX.RecyclerView.Widget;

namespace CaldeTo.Droid.Activities.User
{
    /// <summary>
    /// The deli menu the app opens (after DataServices.LoadDeliMenu): the same model as
    /// DeliMenuViewActivity, drawn as the DeliAdapter list, featured (wide) items first, then each
    /// section with its items.
    /// </summary>
    [Activity(Label = "Syvator ToGo")]
    public class DeliMenuViewActivityV2 : DeliMenuViewActivity
    {
        DeliAdapter _adapter;

        /// <summary>
        /// Binds the list to the model on the first call and refreshes it on later ones.
        /// </summary>
        public override void InvalidateLayout()
        {
            if (Model == null)
            {
                return;
            }

            if (_adapter == null)
            {
                var menuList = FindViewById<RecyclerView>(Resource.Id.DeliMenuList);
                menuList.SetLayoutManager(new LinearLayoutManager(this));
                _adapter = new DeliAdapter(Model, Typeface.CreateFromAsset(Application.Assets, "FontAwesome.otf"), false, this);
                menuList.SetAdapter(_adapter);
            }

            _adapter.NotifyDataSetChanged();
        }
    }
}

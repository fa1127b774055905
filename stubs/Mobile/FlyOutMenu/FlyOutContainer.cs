// Stand-in for FlyOutMenu's FlyOutContainer: a view holding a side menu (its first child) under the
// content (its second child). Opening shows the menu beside the content; the slide ends at once.
using Android.Content;
using Android.Views;

namespace FlyOutMenu
{
    /// <summary>
    /// A container whose first child is a menu that slides out from under the second.
    /// </summary>
    public class FlyOutContainer : ViewGroup
    {
        bool opened;

        public FlyOutContainer(Context context) : base(context)
        {
        }

        /// <summary>
        /// Whether the menu is out. Setting it slides the menu out or in; the slide has ended when
        /// the setter returns.
        /// </summary>
        public bool AnimatedOpened
        {
            get => opened;
            set
            {
                opened = value;
                ShowMenu();
            }
        }

        public override void AddView(View child, int index)
        {
            base.AddView(child, index);
            ShowMenu();
        }

        /// <summary>
        /// The menu is drawn only while it is out.
        /// </summary>
        void ShowMenu()
        {
            var menu = GetChildAt(0);
            if (menu != null)
            {
                menu.Visibility = opened ? ViewStates.Visible : ViewStates.Invisible;
            }
        }
    }
}

/*
 * Shows one menu department as a card: its name, a button with its item count, and previews of up
 * to ten items as MenuItemFragments. Tapping either the name or the button stores the group in
 * Helper.LastSelectedGroup, shows the host's progress bar and opens MenuActivity with the group
 * serialized as JSON. The previews container gets a fresh id from General.IdOffset before the
 * children are added to it by that id.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.CardView.Widget;
using AndroidX.Fragment.App;
using CaldeTo.Core.Client.Models;
using CaldeTo.Droid.Activities;
using CaldeTo.Droid.Activities.User;
using CaldeTo.Droid.Helpers;
using FFImageLoading;
using Newtonsoft.Json;

namespace CaldeTo.Droid.Fragments
{
    public class DepartmentFragment
        : Fragment
    {
        MenuViewViewModel.Grouping<string, MenuItem> _group;
        SyvatorActivity _context;
        /// <summary>
        /// Passed on to every MenuItemFragment; it also makes taps show an update-required error
        /// toast.
        /// </summary>
        bool _versionIsBehind;
        /// <summary>
        /// Owned by the host; this fragment only ever sets it to visible.
        /// </summary>
        RelativeLayout _progressBar;

        public DepartmentFragment()
        {
        }

        public DepartmentFragment(MenuViewViewModel.Grouping<string, MenuItem> group, SyvatorActivity context, bool versionIsBehind, RelativeLayout progressBar)
        {
            _group = group;
            _context = context;
            _versionIsBehind = versionIsBehind;
            _progressBar = progressBar;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            if (_group == null)
                return null;
            var view = inflater.Inflate(Resource.Layout.menu_department_layout, null);

            var sectionLbl = view.FindViewById<TextView>(Resource.Id.sectionLbl);

            sectionLbl.Text = _group.Key;

            var goBtn = view.FindViewById<TextView>(Resource.Id.begin_order_button);
            // The FontAwesome typeface is loaded from assets on each OnCreateView so the chevron
            // glyph renders on the button.
            Typeface fontAwesome = Typeface.CreateFromAsset(Activity.Application.Assets, "FontAwesome.otf");
            goBtn.Typeface = fontAwesome;
            // The "#,#" format with the invariant culture turns 1234 into "1,234", but turns 0
            // into an empty string, so an empty group shows just " items" followed by the chevron.
            goBtn.Text = _group.Count.ToString("#,#", System.Globalization.CultureInfo.InvariantCulture) + " " + Resources.GetString(Resource.String.items) + " " + FontAwesome.FAChevronRight;
            goBtn.Clickable = true;

            sectionLbl.Click += (object sender, EventArgs e) =>
            {
                // When the version is behind, the error toast is shown, but the navigation below
                // still runs.
                if (_versionIsBehind)
                {
                    var noInternetWidget = inflater.Inflate(Resource.Layout.no_internet_widget_layout, null);
                    _context.Toast(Resources.GetString(Resource.String.update_device_message), ToastType.Error);
                }

                // MenuActivity lists the group's items, handed over in the "Items" extra.
                Core.Helpers.Helper.LastSelectedGroup = _group;
                _progressBar.Visibility = ViewStates.Visible;
                Intent intent = new Intent(Activity, typeof(MenuActivity));
                intent.PutExtra("Items", JsonConvert.SerializeObject(_group));
                StartActivity(intent);
            };

            // The button does exactly what tapping the name does.
            goBtn.Click += (object sender, EventArgs e) =>
            {
                if (_versionIsBehind)
                {
                    var noInternetWidget = inflater.Inflate(Resource.Layout.no_internet_widget_layout, null);
                    _context.Toast(Resources.GetString(Resource.String.update_device_message), ToastType.Error);
                }

                Core.Helpers.Helper.LastSelectedGroup = _group;
                _progressBar.Visibility = ViewStates.Visible;
                Intent intent = new Intent(Activity, typeof(MenuActivity));
                intent.PutExtra("Items", JsonConvert.SerializeObject(_group));
                StartActivity(intent);
            };

            General.IdOffset++;

            var categoriesLayout = view.FindViewById<LinearLayout>(Resource.Id.categoriesLayout);
            categoriesLayout.Id = General.IdOffset;

            // The loop runs ten times and adds a preview only for indices below Count, so a group
            // of 4 adds items 0 to 3. Each preview is given its index i.
            for (int i = 0; i < 10; i++)
            {
                if (i < _group.Count)
                {
                    var item = _group[i];
                    FragmentTransaction transaction = FragmentManager.BeginTransaction();
                    MenuItemFragment f = new MenuItemFragment(item, _context, _versionIsBehind, i);
                    transaction.Add(categoriesLayout.Id, f);
                    transaction.Commit();
                }
            }
            
            return view;
        }
    }
}

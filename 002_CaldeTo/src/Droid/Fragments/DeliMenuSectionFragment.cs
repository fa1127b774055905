/*
 * Renders one grouped section of a deli menu: a header showing the group key, with one
 * RegularItemFragment beneath it for each item that has at least one pricing. The container gets a
 * fresh id from the shared General.IdOffset counter before the child fragments are added to it by
 * that id.
 */
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using CaldeTo.Core.Client.Models;
using CaldeTo.Droid.Activities;
using CaldeTo.Droid.Activities.User;
using CaldeTo.Droid.Helpers;
using static CaldeTo.Droid.Activities.User.DeliMenuViewViewModel;

namespace CaldeTo.Droid.Fragments
{
    public class DeliMenuSectionFragment
        : Fragment
    {
        /// <summary>
        /// This is null when the fragment was made through the parameterless constructor;
        /// OnCreateView then returns no view.
        /// </summary>
        Grouping<string, MenuItem> _group;
        SyvatorActivity _context;

        public DeliMenuSectionFragment()
        {
        }

        public DeliMenuSectionFragment(Grouping<string, MenuItem> group, SyvatorActivity context)
        {
            _group = group;
            _context = context;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            if (_group == null)
                return null;
            var view = inflater.Inflate(Resource.Layout.deli_menu_section_layout, null);

            var sectionLbl = view.FindViewById<TextView>(Resource.Id.sectionLbl);

            sectionLbl.Text = _group.Key;

            var mainLayout = view.FindViewById<LinearLayout>(Resource.Id.mainLayout);
            // Each section's layout gets an id of its own, so its items go into it and not into the
            // first section's.
            General.IdOffset++;
            mainLayout.Id = General.IdOffset;

            foreach (var item in _group)
            {
                // Items with no ItemPricings are left out of the section.
                if (item.ItemPricings.Count > 0)
                {
                    RegularMenuItem(item, mainLayout.Id);
                }
            }
            
            return view;
        }

        /// <summary>
        /// Each item gets its own transaction, committed at once. The fragment manager finds the
        /// container by id, so the id must be assigned before this call.
        /// </summary>
        void RegularMenuItem(MenuItem item, int id)
        {
            FragmentTransaction transaction = FragmentManager.BeginTransaction();
            RegularItemFragment f = new RegularItemFragment(item, _context);
            transaction.Add(id, f);
            transaction.Commit();
        }
    }
}

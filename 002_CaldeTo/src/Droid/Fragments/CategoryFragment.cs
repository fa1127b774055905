/*
 * Shows a menu section's name as a fragment for MenuActivity. The section and department are kept
 * in fields and also in the Arguments bundle, so a fragment re-created through the parameterless
 * constructor can read them back.
 */
using System;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using CaldeTo.Core.Client.Models;
using CaldeTo.Droid.Activities.User;

namespace CaldeTo.Droid.Fragments
{
    public class CategoryFragment
        : Fragment
    {
        MenuActivity _context;

        string _section;
        string _department;

        public CategoryFragment()
        {
        }

        public CategoryFragment(string section, string department, MenuActivity context)
        {
            _section = section;
            _department = department;

            var args = new Bundle();
            args.PutString("section", section);
            args.PutString("department", department);
            // Arguments is what remains after re-creation; _context is set only in this
            // constructor.
            Arguments = args;
            
            _context = context;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.menu_category_layout, null);

            // Values are restored from Arguments only when the fields are empty, which is the case
            // after re-creation through the parameterless constructor.
            if (_section == null && Arguments != null)
            {
                _section = Arguments.GetString("section");
                _department = Arguments.GetString("department");
            }

            var sectionLbl = view.FindViewById<TextView>(Resource.Id.categoryLbl);

            sectionLbl.Text = _section;

            sectionLbl.Clickable = true;
            // The label is clickable, but its handler is empty, so a tap does nothing.
            sectionLbl.Click += (object sender, EventArgs e) =>
            {
            };

            return view;
        }
    }
}

/*
 * Shows one search tag as a tappable chip for StoresActivity. The tap removes the tag from the
 * activity's _tags, then calls SetUp to filter the list again.
 */
using System;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using CaldeTo.Droid.Activities.User;
using Microsoft.AppCenter.Crashes;

namespace CaldeTo.Droid.Fragments
{
    /// <summary>
    /// One search-tag chip on the store list (item_pill). A tap drops the tag from the screen's
    /// tags and filters the list again.
    /// </summary>
    public class TagFragment : Fragment
    {
        string _tag;
        StoresActivity _context;

        /// <summary>
        /// For Android's re-creation; the tag and screen are then null.
        /// </summary>
        public TagFragment()
        {
        }

        public TagFragment(string tag, StoresActivity context)
        {
            _tag = tag;
            _context = context;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.item_pill, null);
            var text = view.FindViewById<TextView>(Resource.Id.Text);
            text.Text = _tag;
            text.Click += (sender, e) =>
            {
                try
                {
                    // Removed before SetUp, so the refilter no longer uses this tag; a failure in
                    // either call is only reported.
                    _context._tags.Remove(_tag);
                    _context.SetUp();
                }
                catch (Exception ex)
                {
                    Crashes.TrackError(ex);
                }
            };
            return view;
        }
    }
}

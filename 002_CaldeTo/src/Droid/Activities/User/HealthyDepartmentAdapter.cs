/*
 * Lists the string tags of an ObservableCollection in a RecyclerView, with one square_department
 * row per tag whose text goes into txtTag. Tapping a row calls EnterSection on the owning
 * HealthyDepartmentsActivity with the row's current adapter position.
 */
using System;
using Android.Widget;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using AndroidX.AppCompat.App;
using CaldeTo.Core;
using AndroidX.RecyclerView.Widget;
using System.Collections.ObjectModel;
using Microsoft.AppCenter.Crashes;
using Android.Graphics;
using CaldeTo.Core.Helpers;
using Plugin.CurrentActivity;
using Android.Graphics.Drawables;

namespace CaldeTo.Droid.Activities.User
{
    public class HealthyDepartmentTagViewHolder : RecyclerView.ViewHolder
    {
        public TextView text;

        public HealthyDepartmentTagViewHolder(View view) : base(view)
        {
            // With a null view, text stays null.
            if (view == null)
            {
                return;
            }
            else
            {
                text = view.FindViewById<TextView>(Resource.Id.txtTag);
            }
        }
    }
    public class HealthyDepartmentTagAdapter : RecyclerView.Adapter
    {
        /// <summary>
        /// ItemCount reads Tags.Count on each call, so the list length follows the collection as it
        /// is now.
        /// </summary>
        public ObservableCollection<string> Tags;
        private HealthyDepartmentsActivity _context;

        public HealthyDepartmentTagAdapter(ObservableCollection<string> tags, HealthyDepartmentsActivity context)
        {
            Tags = tags;
            _context = context;
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            View itemView = LayoutInflater.From(parent.Context).
                        Inflate(Resource.Layout.square_department, parent, false);

            HealthyDepartmentTagViewHolder vh = new HealthyDepartmentTagViewHolder(itemView);

            // One handler per holder; it opens the position the holder is currently bound to.
            vh.text.Click += (sender, e) =>
            {
                // AdapterPosition is NoPosition while the holder is detached or its position is
                // pending, and the tap is ignored then.
                if (vh.AdapterPosition != RecyclerView.NoPosition)
                {
                    _context.EnterSection(vh.AdapterPosition);
                }
            };
            return vh;
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            // A null holder or tag skips binding. Any exception is reported through
            // Crashes.TrackError and not rethrown.
            try
            {
                var vh = holder as HealthyDepartmentTagViewHolder;

                var item = Tags[position];
                
                if (vh == null || item == null)
                {
                    return;
                }

                vh.text.Text = item;
            }
            catch (Exception e)
            {
                Crashes.TrackError(e);
            }
        }

        public override int ItemCount => Tags.Count;
    }
}

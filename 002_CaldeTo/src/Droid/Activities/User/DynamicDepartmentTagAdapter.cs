/*
 * Shows a list of tag labels and, when one is tapped, tells DynamicDepartmentsActivity to enter
 * the section at that tag's position. Each tag's click handler is attached once, when its holder
 * is created, and binding only sets the text.
 */
using Android.Views;
using System;
using AndroidX.RecyclerView.Widget;
using System.Collections.ObjectModel;
using Android.Widget;
using Microsoft.AppCenter.Crashes;

namespace CaldeTo.Droid.Activities.User
{
    public class DynamicDepartmentTagViewHolder : RecyclerView.ViewHolder
    {
        /// <summary>
        /// Stays null when the holder is built with a null view; OnCreateViewHolder then attaches
        /// no click handler.
        /// </summary>
        public TextView text;

        public DynamicDepartmentTagViewHolder(View view) : base(view)
        {
            // Locate and cache view references:
            if (view != null)
            {
                text = view.FindViewById<TextView>(Resource.Id.departmentsListItem_tag_Tv);
            }
        }
    }

    public class DynamicDepartmentTagAdapter : RecyclerView.Adapter
    {
        public ObservableCollection<string> Tags;
        private DynamicDepartmentsActivity _context;

        public DynamicDepartmentTagAdapter(ObservableCollection<string> tags, DynamicDepartmentsActivity context)
        {
            Tags = tags;
            _context = context;
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            View itemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.dynamic_departments_tag_item, parent, false);

            var vh = new DynamicDepartmentTagViewHolder(itemView);
            // The position is read when the tag is tapped, so the tag at index n enters
            // section n. The tag order must match the section order in the activity.
            if (vh.text != null)
            {
                vh.text.Click += delegate
                {
                    // AdapterPosition is read at click time rather than captured at creation,
                    // because the holder is rebound to other positions as it is recycled.
                    var position = vh.AdapterPosition;
                    // NoPosition occurs when the holder is no longer tied to an item, and such
                    // taps are ignored.
                    if (position != RecyclerView.NoPosition)
                    {
                        _context.EnterSection(position);
                    }
                };
            }

            return vh;
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            try
            {
                var viewHolder = holder as DynamicDepartmentTagViewHolder;
                var tag = Tags[position];

                // A null tag leaves the holder's previous text in place.
                if (viewHolder == null || tag == null)
                {
                    return;
                }

                viewHolder.text.Text = tag;
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        public override int ItemCount
        {
            get { return Tags.Count; }
        }
    }
}

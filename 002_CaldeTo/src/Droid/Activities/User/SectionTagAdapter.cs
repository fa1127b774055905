/*
 * Shows one text chip per string in the shared Tags collection and turns a tap on a chip into a
 * call to the host screen's EnterSection with that chip's position. The holder looks up its label
 * once. The adapter wires the click when the holder is created and only sets the text on each
 * bind, so a recycled holder keeps a single click handler that reads its current position when
 * tapped.
 */
namespace CaldeTo.Droid.Activities.User 
{
    using System;
    using System.Collections.ObjectModel;
    using Android.Content;
    using Android.Content.Res;
    using Android.Graphics;
    using Android.Graphics.Drawables;
    using Android.Views;
    using Android.App;
    using CaldeTo.Core.Client.Models;
    using CaldeTo.Core.Client.Enums;
    using CaldeTo.Core.Client.Requests;
    using CaldeTo.Core.Data;
    using CaldeTo.Core.Helpers;
    using CaldeTo.Droid.Helpers;
    using FFImageLoading;
    using FFImageLoading.Transformations;
    using FFImageLoading.Views;
    using global::Android.Widget;
    using Microsoft.AppCenter.Crashes;
    using Newtonsoft.Json;
    using FFImageLoading.Work;
    using Acr.UserDialogs;
    using Plugin.CurrentActivity;
    using AndroidX.RecyclerView.Widget;

    public class SectionTagViewHolder : RecyclerView.ViewHolder
    {
        public TextView text;

        public SectionTagViewHolder(View view) : base(view)
        {
            if (view != null)
            {
                // If view is null, text stays null and the Click wiring in OnCreateViewHolder
                // cannot attach to it.
                text = view.FindViewById<TextView>(Resource.Id.w_category_tag_label);
            }
        }
    }

    public class SectionTagAdapter : RecyclerView.Adapter
    {
        /// <summary>
        /// The caller's collection is stored by reference, so ItemCount and each bind read its
        /// current contents.
        /// </summary>
        public ObservableCollection<string> Tags;

        SectionsActivity _context;
        public SectionTagAdapter(ObservableCollection<string> tags, SectionsActivity context)
        {
            Tags = tags;
            _context = context;
        }
        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            View itemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.item_category_tag_holder_view, parent, false);
            SectionTagViewHolder vh = new SectionTagViewHolder(itemView);
            // The handler is attached once per holder here, not in OnBindViewHolder, so rebinding
            // a recycled holder never stacks handlers.
            vh.text.Click += (sender, e) =>
            {
                // The holder's current position is passed, so chip order must match the order
                // of sections on the host screen.
                int position = vh.AdapterPosition;
                // NoPosition is reported while the holder is being removed or is not yet laid out,
                // so such a tap is dropped instead of passing -1.
                if (position != RecyclerView.NoPosition)
                    _context.EnterSection(position);
            };
            return vh;
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            SectionTagViewHolder vh;
            string tag;
            try
            {
                vh = holder as SectionTagViewHolder;
                tag = Tags[position];
                // A null tag returns early, so a recycled chip keeps whatever text it showed
                // before.
                if (vh == null || tag == null)
                    return;

                vh.text.Text = tag;

            }
            catch (Exception x)
            {
                Crashes.TrackError(x);
            }
        }

        public override int ItemCount => Tags.Count;

    }
}

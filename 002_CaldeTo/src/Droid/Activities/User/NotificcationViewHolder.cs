/*
 * Holds the views of one notification row: the container, the preview and time labels, and the
 * type image, each found by id in the row's view. ContainerHandler lets the binding code keep the
 * click handler it attached, so it can detach it when the row is rebound.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using CaldeTo.Core.Client.Models;
using CaldeTo.Droid.Helpers;
using static Xamarin.Essentials.Permissions;


namespace CaldeTo.Droid.Activities.User {
    public class NotificcationViewHolder : RecyclerView.ViewHolder
    {
        public LinearLayout container;
        public EventHandler ContainerHandler;
        public TextView previewLbl;
        public TextView timeLbl;
        public CustomImageView typeImage;

        public NotificcationViewHolder(View view) : base(view)
        {

            this.container = view.FindViewById<LinearLayout>(Resource.Id.NoticationContainer);
            this.previewLbl = view.FindViewById<TextView>(Resource.Id.message);
            this.timeLbl = view.FindViewById<TextView>(Resource.Id.timeLbl);
            this.typeImage = view.FindViewById<CustomImageView>(Resource.Id.typeImage);
        }
    }

}

/*
 * Shows the shared Helper.LastSelectedMenuItem's thumbnail on its own screen, with the back button
 * and top bar shown and the cart hidden. OnCreate inflates content_menuitem_image into the base
 * ContentView and loads the thumbnail URL with FFImageLoading into a ScaleImageView, showing
 * "placeholder_item" while it loads.
 */
using System;
using Android.Content;
using Android.Gms.Maps;
using Android.Gms.Maps.Model;
using Android.OS;
using Android.App;
using Android.Provider;
using Android.Text;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using Microsoft.AppCenter.Crashes;
using CaldeTo.Droid.Helpers;
using static Android.Provider.MediaStore;
using Android.Runtime;
using Java.IO;
using CaldeTo.Core;
using Java.Lang;
using Android.Locations;
using CaldeTo.Core.Data;
using Xamarin.Essentials;
using CaldeTo.Core.Client.Enums;
using Exception = System.Exception;
using Android.Graphics.Drawables;
using FFImageLoading.Transformations;
using CaldeTo.Droid.Fragments.Customer;
using RoundedCornersTransformation = FFImageLoading.Transformations.RoundedCornersTransformation;
using FFImageLoading;
using FFImageLoading.Work;
using Debug = System.Diagnostics.Debug;
using ViewStates = Android.Views.ViewStates;

namespace CaldeTo.Droid.Activities.User {
    [Activity(Label = "Syvator ToGo")]
    public class MenuItemImageActivity : SyvatorActivity {
        public MenuItemImageActivity() {
            this.ShowBackButton = true;
            this.ShowTopBar = true;
            this.ShowProfile = false;
            // Unlike MenuItemActivity, this screen also hides the cart.
            this.ShouldHideCart = true;
        }

        ScaleGestureDetector scaleGesture;
        protected override void OnCreate(Bundle savedInstanceState) {
            base.OnCreate(savedInstanceState);
                        
            View test = this.LayoutInflater.Inflate(Resource.Layout.content_menuitem_image, null, false);

            ContentView.AddView(test);

            ScaleImageView holder = FindViewById<ScaleImageView>(Resource.Id.itemImage);
            // Uses the same ImageThumbnail URL as the detail screen's image. The empty Finish
            // callback does nothing when loading ends.
            FFImageLoading.ImageService.Instance.LoadUrl(CaldeTo.Core.Helpers.Helper.LastSelectedMenuItem.ImageThumbnail)
                    .LoadingPlaceholder("placeholder_item")
                    .Finish(work => {
                    })
                    .Into(holder);
        }
        /// <summary>
        /// Touches are passed to scaleGesture when it is not null. Returning true reports every
        /// touch as handled at the activity level.
        /// </summary>
        public override bool OnTouchEvent(MotionEvent e) {
            scaleGesture?.OnTouchEvent(e);
            return true;
        }
        
    }
}

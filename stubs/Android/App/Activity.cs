// Stands in for Android.App.Activity (Mono.Android): a screen. The stand-in device
// (AndroidStandIn.Device) creates it from an Intent and drives its lifecycle on the UI thread.
using System;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidStandIn;

namespace Android.App
{
    /// <summary>
    /// A single screen the user interacts with.
    /// </summary>
    public partial class Activity : Context
    {
        LayoutInflater _inflater;
        FragmentManager _fragmentManager;

        public Activity()
        {
            Decor = new FrameLayout(this) { Id = Android.Resource.Id.Content };
        }

        /// <summary>
        /// The window's root: the view set by SetContentView goes into it.
        /// </summary>
        internal FrameLayout Decor { get; }

        /// <summary>
        /// The screen that started this one for a result, and the code it asked with (-1: no result asked).
        /// </summary>
        internal Activity Caller { get; set; }

        internal int RequestCode { get; set; } = -1;

        internal Result ResultCode { get; private set; } = Result.Canceled;

        internal Intent ResultData { get; private set; }

        internal bool NoHistory { get; set; }

        internal bool Resumed { get; set; }

        internal bool Stopped { get; set; }

        internal View Focus { get; set; }

        /// <summary>
        /// The intent that started this screen (or the last one delivered to OnNewIntent).
        /// </summary>
        public Intent Intent { get; set; }

        public Application Application => Device.Application;

        public LayoutInflater LayoutInflater => _inflater ?? (_inflater = new LayoutInflater(this));

        public FragmentManager FragmentManager => _fragmentManager ?? (_fragmentManager = new FragmentManager(this));

        public bool IsFinishing { get; private set; }

        public bool IsDestroyed { get; internal set; }

        public View CurrentFocus => Focus;

        public ScreenOrientation RequestedOrientation { get; set; } = ScreenOrientation.Unspecified;

        /// <summary>
        /// Inflates the layout into the window.
        /// </summary>
        public virtual void SetContentView(int layoutResID)
        {
            Decor.RemoveAllViews();
            LayoutInflater.Inflate(layoutResID, Decor, true);
        }

        public virtual void SetContentView(View view)
        {
            Decor.RemoveAllViews();
            Decor.AddView(view);
        }

        public T FindViewById<T>(int id) where T : View
        {
            return Decor.FindViewById<T>(id);
        }

        public View FindViewById(int id)
        {
            return Decor.FindViewById(id);
        }

        /// <summary>
        /// Runs the action on the UI thread: now when called on it, otherwise posted.
        /// </summary>
        public void RunOnUiThread(Action action)
        {
            Device.Loop.RunOrPost(action);
        }

        public override void StartActivity(Intent intent)
        {
            Device.StartActivity(intent, this, -1);
        }

        public virtual void StartActivityForResult(Intent intent, int requestCode)
        {
            Device.StartActivity(intent, this, requestCode);
        }

        public virtual void StartActivityForResult(Type activityType, int requestCode)
        {
            StartActivityForResult(new Intent(this, activityType), requestCode);
        }

        public void SetResult(Result resultCode)
        {
            ResultCode = resultCode;
        }

        public void SetResult(Result resultCode, Intent data)
        {
            ResultCode = resultCode;
            ResultData = data;
        }

        /// <summary>
        /// Closes the screen: the device pauses and destroys it and returns its result to its caller.
        /// </summary>
        public virtual void Finish()
        {
            if (IsFinishing)
            {
                return;
            }

            IsFinishing = true;
            Device.Finish(this);
        }

        protected virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        protected virtual void OnResume()
        {
        }

        protected virtual void OnPause()
        {
        }

        protected virtual void OnStop()
        {
        }

        protected virtual void OnDestroy()
        {
        }

        protected virtual void OnNewIntent(Intent intent)
        {
        }

        protected virtual void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
        }

        /// <summary>
        /// The back key: by default closes the screen.
        /// </summary>
        public virtual void OnBackPressed()
        {
            Finish();
        }

        public virtual void OnTrimMemory([GeneratedEnum] TrimMemory level)
        {
        }

        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
        {
        }

        public virtual bool OnTouchEvent(MotionEvent e)
        {
            return false;
        }

        internal void PerformCreate(Bundle state) => OnCreate(state);

        internal void PerformResume() => OnResume();

        internal void PerformPause() => OnPause();

        internal void PerformStop() => OnStop();

        internal void PerformDestroy() => OnDestroy();

        internal void PerformNewIntent(Intent intent) => OnNewIntent(intent);

        internal void PerformActivityResult(int requestCode, Result resultCode, Intent data) => OnActivityResult(requestCode, resultCode, data);
    }

    /// <summary>
    /// The result a screen returns to the one that started it.
    /// </summary>
    public enum Result
    {
        Canceled = 0,
        Ok = -1,
        FirstUser = 1
    }
}

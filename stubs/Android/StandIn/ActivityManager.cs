// Part of the Android stand-in's device (no Android counterpart): Android's activity manager. Starting and
// finishing screens runs on the UI thread after the current work, as on Android, with the lifecycle calls
// in Android's order and results returned to the screen that asked for them.
using System;
using System.Linq;
using System.Reflection;
using Android.App;
using Android.Content;
using Android.Content.PM;

namespace AndroidStandIn
{
    public static partial class Device
    {
        /// <summary>
        /// Schedules the start of the screen an intent names. An intent with no screen class (a URL to view,
        /// a number to dial) is another app's: it is logged as "open ...".
        /// </summary>
        internal static void StartActivity(Intent intent, Activity from, int requestCode)
        {
            Loop.Post(() => Start(intent, from, requestCode));
        }

        internal static void Finish(Activity activity)
        {
            Loop.Post(() => Remove(activity));
        }

        static void Start(Intent intent, Activity from, int requestCode)
        {
            var type = intent.ComponentType;
            if (type == null)
            {
                AddEvent("open " + intent.Action + " " + intent.Data);
                KeepOtherAppIntent(intent);
                if (from != null && requestCode >= 0)
                {
                    Guard(() => from.PerformActivityResult(requestCode, Result.Canceled, null), from.GetType().Name + ".OnActivityResult");
                }

                return;
            }

            if (!typeof(Activity).IsAssignableFrom(type) || type.IsAbstract)
            {
                // Android throws ActivityNotFoundException from the startActivity call itself;
                // here the check runs later on the UI thread, so the caller gets no exception and
                // the error only goes to the event log and the console.
                ReportError(new InvalidOperationException("Unable to find explicit activity class " + type.FullName + "; it is not an activity."));
                return;
            }

            var attribute = type.GetCustomAttribute<ActivityAttribute>();
            var flags = intent.Flags;
            var singleTop = flags.HasFlag(ActivityFlags.SingleTop) || attribute?.LaunchMode == LaunchMode.SingleTop;
            if (flags.HasFlag(ActivityFlags.ClearTask) && flags.HasFlag(ActivityFlags.NewTask))
            {
                foreach (var old in Activities.Reverse())
                {
                    Remove(old);
                }
            }

            if (flags.HasFlag(ActivityFlags.ClearTop))
            {
                var existing = Activities.LastOrDefault(a => a.GetType() == type && !a.IsFinishing);
                if (existing != null)
                {
                    foreach (var above in Activities.SkipWhile(a => a != existing).Skip(1).Reverse())
                    {
                        Remove(above);
                    }

                    if (singleTop)
                    {
                        Deliver(existing, intent);
                        return;
                    }

                    Remove(existing);
                }
            }
            else if (singleTop && TopActivity is Activity top && top.GetType() == type && !top.IsFinishing)
            {
                Deliver(top, intent);
                return;
            }

            Activity activity;
            try
            {
                activity = (Activity)Activator.CreateInstance(type);
            }
            catch (Exception e)
            {
                ReportError(e is TargetInvocationException t ? t.InnerException : e, "new " + type.Name);
                return;
            }

            activity.Intent = intent;
            activity.Caller = requestCode >= 0 ? from : null;
            activity.RequestCode = requestCode;
            activity.NoHistory = flags.HasFlag(ActivityFlags.NoHistory) || attribute?.NoHistory == true;
            var previous = TopActivity;
            if (previous != null && previous.Resumed)
            {
                previous.Resumed = false;
                Guard(previous.PerformPause, previous.GetType().Name + ".OnPause");
            }

            lock (Lock)
            {
                Stack.Add(activity);
            }

            Guard(() => activity.PerformCreate(null), type.Name + ".OnCreate");
            if (!activity.IsFinishing)
            {
                activity.Resumed = true;
                Guard(activity.PerformResume, type.Name + ".OnResume");
            }

            if (previous != null && !previous.IsDestroyed && Activities.Contains(previous))
            {
                if (previous.NoHistory && !previous.IsFinishing)
                {
                    previous.Finish();
                }

                if (!previous.Stopped)
                {
                    previous.Stopped = true;
                    Guard(previous.PerformStop, previous.GetType().Name + ".OnStop");
                }
            }
        }

        /// <summary>
        /// A singleTop (or ClearTop|SingleTop) start of the screen already on top: it gets the intent in
        /// OnNewIntent between a pause and a resume.
        /// </summary>
        static void Deliver(Activity activity, Intent intent)
        {
            var name = activity.GetType().Name;
            if (activity.Resumed)
            {
                activity.Resumed = false;
                Guard(activity.PerformPause, name + ".OnPause");
            }

            activity.Intent = intent;
            Guard(() => activity.PerformNewIntent(intent), name + ".OnNewIntent");
            Resume(activity);
        }

        /// <summary>
        /// Takes a finished screen off the back stack: pause, the result to the screen that asked for it,
        /// the screen below resumes, then stop and destroy.
        /// </summary>
        static void Remove(Activity activity)
        {
            if (!Activities.Contains(activity))
            {
                return;
            }

            var name = activity.GetType().Name;
            var wasTop = TopActivity == activity;
            if (activity.Resumed)
            {
                activity.Resumed = false;
                Guard(activity.PerformPause, name + ".OnPause");
            }

            lock (Lock)
            {
                Stack.Remove(activity);
            }

            var caller = activity.Caller;
            if (caller != null && activity.RequestCode >= 0 && Activities.Contains(caller))
            {
                Guard(() => caller.PerformActivityResult(activity.RequestCode, activity.ResultCode, activity.ResultData), caller.GetType().Name + ".OnActivityResult");
            }

            if (wasTop && TopActivity is Activity next && !next.IsFinishing)
            {
                Resume(next);
            }

            Destroy(activity);
        }

        static void Resume(Activity activity)
        {
            var name = activity.GetType().Name;
            activity.Stopped = false;

            if (!activity.Resumed)
            {
                activity.Resumed = true;
                Guard(activity.PerformResume, name + ".OnResume");
            }
        }

        static void Destroy(Activity activity)
        {
            var name = activity.GetType().Name;
            if (activity.Resumed)
            {
                activity.Resumed = false;
                Guard(activity.PerformPause, name + ".OnPause");
            }

            if (!activity.Stopped)
            {
                activity.Stopped = true;
                Guard(activity.PerformStop, name + ".OnStop");
            }

            if (!activity.IsDestroyed)
            {
                activity.IsDestroyed = true;
                Guard(activity.PerformDestroy, name + ".OnDestroy");
            }

            lock (Lock)
            {
                Stack.Remove(activity);
                OpenDialogs.RemoveAll(d => d.Context == activity);
            }
        }
    }
}

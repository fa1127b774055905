// Stands in for AndroidX.Fragment.App.FragmentActivity, Fragment, FragmentManager and FragmentTransaction
// (Xamarin.AndroidX.Fragment): screens made of fragments. A committed transaction runs on the UI thread
// after the current work, as on Android: the fragment's OnCreateView runs and its view goes into the container.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Content.Res;
using Android.OS;
using Android.Views;
using AndroidStandIn;

namespace AndroidX.Fragment.App
{
    /// <summary>
    /// An activity that hosts AndroidX fragments.
    /// </summary>
    public class FragmentActivity : Android.App.Activity
    {
        FragmentManager _supportFragmentManager;

        public FragmentManager SupportFragmentManager => _supportFragmentManager ?? (_supportFragmentManager = new FragmentManager(this));
    }

    /// <summary>
    /// A part of a screen with its own view.
    /// </summary>
    public class Fragment : Java.Lang.Object
    {
        public FragmentActivity Activity { get; internal set; }

        public Context Context => Activity;

        public Resources Resources => Activity?.Resources ?? throw new InvalidOperationException("Fragment " + GetType().Name + " not attached to a context.");

        /// <summary>
        /// The manager that holds this fragment (its activity's).
        /// </summary>
        public FragmentManager FragmentManager { get; internal set; }

        public int Id { get; internal set; }

        /// <summary>
        /// The values the fragment was made with.
        /// </summary>
        public Bundle Arguments { get; set; }

        public View View { get; internal set; }

        public virtual View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            return null;
        }

        /// <summary>
        /// Starts a screen from the fragment's activity.
        /// </summary>
        public void StartActivity(Intent intent)
        {
            (Activity ?? throw new InvalidOperationException("Fragment " + GetType().Name + " not attached to Activity")).StartActivity(intent);
        }
    }

    /// <summary>
    /// The fragments of an activity.
    /// </summary>
    public class FragmentManager : Java.Lang.Object
    {
        readonly List<Fragment> _fragments = new List<Fragment>();

        internal FragmentManager(FragmentActivity activity)
        {
            Activity = activity;
        }

        internal FragmentActivity Activity { get; }

        public FragmentTransaction BeginTransaction()
        {
            return new FragmentTransaction(this);
        }

        public Fragment FindFragmentById(int id)
        {
            return _fragments.FindLast(f => f.Id == id);
        }

        /// <summary>
        /// Attaches the fragment, creates its view and puts it into the container (if any).
        /// </summary>
        internal void Attach(Fragment fragment, ViewGroup container)
        {
            fragment.Activity = Activity;
            fragment.FragmentManager = this;
            _fragments.Add(fragment);
            var view = fragment.OnCreateView(Activity.LayoutInflater, container, null);
            fragment.View = view;
            if (view != null && container != null)
            {
                container.AddView(view);
            }
        }

        internal void Detach(Fragment fragment)
        {
            _fragments.Remove(fragment);
            if (fragment.View?.Parent is ViewGroup parent)
            {
                parent.RemoveView(fragment.View);
            }
        }

        internal IEnumerable<Fragment> InContainer(int containerViewId)
        {
            return _fragments.FindAll(f => f.Id == containerViewId);
        }
    }

    /// <summary>
    /// A set of fragment changes, run by Commit.
    /// </summary>
    public class FragmentTransaction : Java.Lang.Object
    {
        readonly FragmentManager _manager;
        readonly List<(bool Replace, int ContainerId, Fragment Fragment)> _ops = new List<(bool, int, Fragment)>();
        bool _committed;

        internal FragmentTransaction(FragmentManager manager)
        {
            _manager = manager;
        }

        public FragmentTransaction Add(int containerViewId, Fragment fragment)
        {
            _ops.Add((false, containerViewId, fragment));
            return this;
        }

        public FragmentTransaction Replace(int containerViewId, Fragment fragment)
        {
            _ops.Add((true, containerViewId, fragment));
            return this;
        }

        /// <summary>
        /// Schedules the changes on the UI thread; a transaction commits once.
        /// </summary>
        public int Commit()
        {
            if (_committed)
            {
                throw new InvalidOperationException("commit already called");
            }

            _committed = true;
            Device.Loop.Post(Run);
            return 0;
        }

        /// <summary>
        /// The same as Commit: the stand-in saves no instance state that a late commit could lose.
        /// </summary>
        public int CommitAllowingStateLoss()
        {
            return Commit();
        }

        void Run()
        {
            var activity = _manager.Activity;
            if (activity.IsDestroyed)
            {
                return;
            }

            foreach (var op in _ops)
            {
                var container = activity.FindViewById(op.ContainerId) as ViewGroup;
                if (container == null)
                {
                    throw new ArgumentException("No view found for id 0x" + op.ContainerId.ToString("x") + " (" + Device.IdName(op.ContainerId) + ") for fragment " + op.Fragment.GetType().Name);
                }

                if (op.Replace)
                {
                    foreach (var old in new List<Fragment>(_manager.InContainer(op.ContainerId)))
                    {
                        _manager.Detach(old);
                    }
                }

                op.Fragment.Id = op.ContainerId;
                _manager.Attach(op.Fragment, container);
            }
        }
    }
}

// Stands in for Android.App.Fragment and Android.App.FragmentManager (Mono.Android): the framework
// fragments that a layout's <fragment> element creates (e.g. a map).
using System.Collections.Generic;
using Android.OS;
using Android.Views;

namespace Android.App
{
    /// <summary>
    /// A framework fragment: a part of a screen with its own view.
    /// </summary>
    public class Fragment : Java.Lang.Object
    {
        public Activity Activity { get; internal set; }

        public int Id { get; internal set; }

        public View View { get; internal set; }

        public virtual View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            return null;
        }
    }

    /// <summary>
    /// The framework fragments of a screen.
    /// </summary>
    public class FragmentManager : Java.Lang.Object
    {
        readonly List<Fragment> _fragments = new List<Fragment>();

        internal FragmentManager(Activity activity)
        {
            Activity = activity;
        }

        internal Activity Activity { get; }

        internal void Add(Fragment fragment)
        {
            fragment.Activity = Activity;
            _fragments.Add(fragment);
        }

        public Fragment FindFragmentById(int id)
        {
            return _fragments.FindLast(f => f.Id == id);
        }
    }
}

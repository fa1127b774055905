// Stands in for Android.Views.LayoutInflater (Mono.Android): turns a layout XML file of the app's res
// folder into a view tree (AndroidStandIn.Inflater does the reading).
using Android.Content;
using AndroidStandIn;

namespace Android.Views
{
    /// <summary>
    /// Instantiates layout XML files into views.
    /// </summary>
    public class LayoutInflater : Java.Lang.Object
    {
        internal LayoutInflater(Context context)
        {
            Context = context;
        }

        public Context Context { get; }

        public static LayoutInflater From(Context context)
        {
            return context is Android.App.Activity activity ? activity.LayoutInflater : new LayoutInflater(context);
        }

        public View Inflate(int resource, ViewGroup root)
        {
            return Inflate(resource, root, root != null);
        }

        /// <summary>
        /// Inflates the layout; with attachToRoot the tree is added to root and root is returned.
        /// </summary>
        public View Inflate(int resource, ViewGroup root, bool attachToRoot)
        {
            return Inflater.Inflate(Context, resource, root, attachToRoot);
        }
    }
}

// Part of the Android stand-in's device (no Android counterpart): reads a layout XML file of the app's
// res folder into a view tree, as Android's LayoutInflater does with the compiled layout. An element name
// is a stand-in view (TextView, androidx.recyclerview.widget.RecyclerView, ...) or an app view by its full
// class name; android:id="@+id/x" becomes the id R holds for x.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.Content;
using Android.Views;
using Android.Widget;

namespace AndroidStandIn
{
    /// <summary>
    /// Inflates layouts.
    /// </summary>
    internal static class Inflater
    {
        /// <summary>
        /// Builds a view tree from a layout's XML file. Inflate loads and caches the document,
        /// Create finds the class through FindType and builds it with Construct, and AddChildren
        /// walks the child elements, inflating an include into the parent and handing a fragment to
        /// AddFragment. Parsed documents, found types and the class table stay cached until Reset
        /// clears them. Of the XML, only ids, sizes, margins, weight, visibility and the attributes
        /// Apply lists are used.
        /// </summary>
        static readonly XNamespace AndroidNs = "http://schemas.android.com/apk/res/android";
        static readonly ConcurrentDictionary<string, XDocument> Documents = new ConcurrentDictionary<string, XDocument>();
        static readonly ConcurrentDictionary<string, Type> Types = new ConcurrentDictionary<string, Type>();
        static Dictionary<string, Type> _classes;

        /// <summary>
        /// Forgets the layouts and classes read for the previous app (a new boot).
        /// </summary>
        public static void Reset()
        {
            Documents.Clear();
            Types.Clear();
            _classes = null;
        }

        /// <summary>
        /// Inflates a layout; with a root and attach, the tree is added to the root and the root returned.
        /// </summary>
        public static View Inflate(Context context, int layoutId, ViewGroup root, bool attach)
        {
            View view;
            if (layoutId == Android.Resource.Layout.SimpleListItem1)
            {
                view = new TextView(context) { Id = Android.Resource.Id.Text1 };
                if (root != null)
                {
                    view.LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
                }
            }
            else
            {
                var file = Device.Table.LayoutFile(layoutId);
                var element = Documents.GetOrAdd(file, f => XDocument.Load(f)).Root;
                if (element.Name.LocalName == "merge")
                {
                    if (root == null || !attach)
                    {
                        throw new InflateException("<merge /> can be used only with a valid ViewGroup root and attachToRoot=true");
                    }

                    AddChildren(context, element, root);
                    return root;
                }

                try
                {
                    view = Create(context, element, root);
                    if (root == null)
                    {
                        view.LayoutParameters = null;
                    }

                    if (view is ViewGroup group)
                    {
                        AddChildren(context, element, group);
                    }
                }
                catch (Exception e) when (!(e is InflateException))
                {
                    throw new InflateException("Binary XML file " + System.IO.Path.GetFileName(file) + ": Error inflating class " + element.Name.LocalName, e);
                }
            }

            if (root != null && attach)
            {
                root.AddView(view);
                return root;
            }

            return view;
        }

        static void AddChildren(Context context, XElement element, ViewGroup parent)
        {
            foreach (var child in element.Elements())
            {
                switch (child.Name.LocalName)
                {
                    case "requestFocus":
                        break;
                    case "include":
                        var layout = (string)child.Attribute("layout") ?? throw new InflateException("<include /> needs a layout attribute");
                        var before = parent.ChildCount;
                        Inflate(context, Device.Table.Find("layout", layout.Substring(layout.IndexOf('/') + 1)), parent, true);
                        if (parent.ChildCount == before + 1)
                        {
                            var included = parent.GetChildAt(before);
                            ApplyCommon(child, included, parent);
                        }

                        break;
                    case "fragment":
                        AddFragment(context, child, parent);
                        break;
                    default:
                        var view = Create(context, child, parent);
                        parent.AddView(view);
                        if (view is ViewGroup group)
                        {
                            AddChildren(context, child, group);
                        }

                        break;
                }
            }
        }

        /// <summary>
        /// A &lt;fragment&gt; element: the fragment class is created, registered with the screen's
        /// fragment manager, and its view (an empty frame when it makes none) takes the element's place.
        /// </summary>
        static void AddFragment(Context context, XElement element, ViewGroup parent)
        {
            var className = (string)element.Attribute(AndroidNs + "name") ?? (string)element.Attribute("class");
            var type = FindType(className) ?? throw new InflateException("Error inflating class fragment: no class " + className);
            var fragment = Activator.CreateInstance(type);
            var id = ParseId((string)element.Attribute(AndroidNs + "id"));
            var activity = context as Android.App.Activity ?? throw new InflateException("A <fragment> needs an activity");
            View view = null;
            if (fragment is Android.App.Fragment appFragment)
            {
                appFragment.Id = id;
                activity.FragmentManager.Add(appFragment);
                view = appFragment.OnCreateView(activity.LayoutInflater, parent, null);
                appFragment.View = view;
            }
            else if (fragment is AndroidX.Fragment.App.Fragment supportFragment && activity is AndroidX.Fragment.App.FragmentActivity fragmentActivity)
            {
                supportFragment.Id = id;
                fragmentActivity.SupportFragmentManager.Attach(supportFragment, null);
                view = supportFragment.View;
            }
            else
            {
                throw new InflateException(className + " is not a fragment of this screen");
            }

            // Android fails when the fragment of a fragment element makes no view, but here an
            // empty FrameLayout takes its place.
            view = view ?? new FrameLayout(context);
            if (view.Id == View.NoId)
            {
                view.Id = id;
            }

            ApplyCommon(element, view, parent);
            parent.AddView(view);
        }

        /// <summary>
        /// Creates the view an element names and applies its attributes.
        /// </summary>
        static View Create(Context context, XElement element, ViewGroup parent)
        {
            var name = element.Name.LocalName == "view" ? (string)element.Attribute("class") : element.Name.LocalName;
            var type = FindType(name);
            if (type == null || !typeof(View).IsAssignableFrom(type))
            {
                throw new InflateException("Error inflating class " + name + ": no such view class");
            }

            var view = Construct(type, context);
            ApplyCommon(element, view, parent);
            foreach (var attribute in element.Attributes().Where(a => a.Name.Namespace == AndroidNs))
            {
                Apply(view, attribute.Name.LocalName, attribute.Value);
            }

            return view;
        }

        /// <summary>
        /// Id, layout parameters and visibility, which an &lt;include&gt; may override.
        /// </summary>
        static void ApplyCommon(XElement element, View view, ViewGroup parent)
        {
            var id = (string)element.Attribute(AndroidNs + "id");
            if (id != null)
            {
                view.Id = ParseId(id);
            }

            var width = (string)element.Attribute(AndroidNs + "layout_width");
            var height = (string)element.Attribute(AndroidNs + "layout_height");
            if (width != null || height != null)
            {
                // When an include gives only one of width and height, the other becomes
                // wrap_content here. Android instead keeps the included view's own parameters
                // unless the include gives both.
                var layoutParams = NewLayoutParams(parent, Size(width ?? "wrap_content"), Size(height ?? "wrap_content"));
                if (layoutParams is ViewGroup.MarginLayoutParams margins)
                {
                    var all = Dimension(element, "layout_margin");
                    margins.SetMargins(
                        Dimension(element, "layout_marginLeft") ?? Dimension(element, "layout_marginStart") ?? all ?? 0,
                        Dimension(element, "layout_marginTop") ?? all ?? 0,
                        Dimension(element, "layout_marginRight") ?? Dimension(element, "layout_marginEnd") ?? all ?? 0,
                        Dimension(element, "layout_marginBottom") ?? all ?? 0);
                }

                if (layoutParams is LinearLayout.LayoutParams linear && element.Attribute(AndroidNs + "layout_weight") is XAttribute weight)
                {
                    linear.Weight = float.Parse(weight.Value, CultureInfo.InvariantCulture);
                }

                view.LayoutParameters = layoutParams;
            }

            var visibility = (string)element.Attribute(AndroidNs + "visibility");
            if (visibility != null)
            {
                view.Visibility = visibility == "gone" ? ViewStates.Gone : visibility == "invisible" ? ViewStates.Invisible : ViewStates.Visible;
            }
        }

        /// <summary>
        /// The other android: attributes the stand-in views keep.
        /// </summary>
        static void Apply(View view, string name, string value)
        {
            var table = Device.Table;
            // Any attribute outside this switch, such as padding, gravity or textSize, is ignored
            // here, whereas Android's views read it from the attribute set.
            switch (name)
            {
                case "text" when view is TextView textView:
                    textView.Text = table.ResolveText(value);
                    break;
                case "hint" when view is TextView hinted:
                    hinted.Hint = table.ResolveText(value);
                    break;
                case "enabled":
                    view.Enabled = value != "false";
                    break;
                case "clickable":
                    view.Clickable = value == "true";
                    break;
                case "focusable":
                    view.Focusable = value == "true";
                    break;
                case "alpha":
                    view.Alpha = float.Parse(value, CultureInfo.InvariantCulture);
                    break;
                case "orientation" when view is LinearLayout linear:
                    linear.Orientation = value == "vertical" ? Orientation.Vertical : Orientation.Horizontal;
                    break;
                case "checked" when view is CompoundButton compound:
                    compound.Checked = value == "true";
                    break;
                case "src" when view is ImageView image:
                    image.ImageSource = value;
                    break;
                case "background":
                    var id = value.StartsWith("@", StringComparison.Ordinal) ? table.Find(value.Substring(1, value.IndexOf('/') - 1), value.Substring(value.IndexOf('/') + 1)) : 0;
                    if (id != 0)
                    {
                        view.SetBackgroundResource(id);
                    }
                    else if (value.StartsWith("#", StringComparison.Ordinal))
                    {
                        view.SetBackgroundColor(new Android.Graphics.Color(table.ParseColor(value)));
                    }

                    break;
            }
        }

        /// <summary>
        /// Only margins and weight are filled in, so RelativeLayout rules and layout_gravity in the
        /// XML have no effect, unlike on Android.
        /// </summary>
        static ViewGroup.LayoutParams NewLayoutParams(ViewGroup parent, int width, int height)
        {
            switch (parent)
            {
                case LinearLayout _:
                    return new LinearLayout.LayoutParams(width, height);
                case RelativeLayout _:
                    return new RelativeLayout.LayoutParams(width, height);
                case FrameLayout _:
                    return new FrameLayout.LayoutParams(width, height);
                default:
                    return new ViewGroup.MarginLayoutParams(width, height);
            }
        }

        static int Size(string value)
        {
            return value == "match_parent" || value == "fill_parent" ? ViewGroup.LayoutParams.MatchParent
                : value == "wrap_content" ? ViewGroup.LayoutParams.WrapContent
                : (int)Device.Table.ParseDimension(value);
        }

        static int? Dimension(XElement element, string name)
        {
            var value = (string)element.Attribute(AndroidNs + name);
            return value == null ? (int?)null : (int)Device.Table.ParseDimension(value);
        }

        /// <summary>
        /// The id of @+id/x, @id/x or @android:id/x; R must hold it, as aapt makes R from the layouts.
        /// </summary>
        static int ParseId(string value)
        {
            if (value == null)
            {
                return View.NoId;
            }

            if (value.StartsWith("@android:id/", StringComparison.Ordinal))
            {
                var framework = Device.Table.GetIdentifier(value.Substring(12), "id", "android");
                return framework != 0 ? framework : throw new InflateException("No framework id " + value);
            }

            var name = value.Substring(value.IndexOf('/') + 1);
            var id = Device.Table.Find("id", name);
            return id != 0 ? id : throw new InflateException("The app's Resource.Id has no " + name + " (" + value + ")");
        }

        static View Construct(Type type, Context context)
        {
            // Android builds an XML view through its (Context, IAttributeSet) constructor. Here
            // the constructor with the fewest parameters whose first accepts the context is used,
            // with null or default values for the rest, so no attribute set reaches the view.
            var ctor = type.GetConstructors()
                .Where(c => c.GetParameters().Length > 0 && c.GetParameters()[0].ParameterType.IsAssignableFrom(context.GetType()))
                .OrderBy(c => c.GetParameters().Length)
                .FirstOrDefault() ?? throw new InflateException(type.FullName + " has no constructor taking a Context");
            var args = ctor.GetParameters().Select((p, i) => i == 0 ? context : p.ParameterType.IsValueType ? Activator.CreateInstance(p.ParameterType) : null).ToArray();
            try
            {
                return (View)ctor.Invoke(args);
            }
            catch (TargetInvocationException e)
            {
                throw new InflateException("Error inflating class " + type.FullName, e.InnerException);
            }
        }

        /// <summary>
        /// The class an element names: a stand-in class by its Java name (android.widget.TextView,
        /// androidx.cardview.widget.CardView, com.google.android.gms.maps.MapFragment) or short name (TextView),
        /// or an app class by its .NET name.
        /// </summary>
        static Type FindType(string name)
        {
            return Types.GetOrAdd(name, n =>
            {
                var classes = Classes();
                var key = n.ToLowerInvariant().Replace('$', '+');
                if (key.StartsWith("com.google.", StringComparison.Ordinal))
                {
                    key = key.Substring(11);
                }

                if (!key.Contains('.'))
                {
                    foreach (var prefix in new[] { "android.widget.", "android.views.", "android.webkit." })
                    {
                        if (classes.TryGetValue(prefix + key, out var shortType))
                        {
                            return shortType;
                        }
                    }
                }

                if (key.StartsWith("android.view.", StringComparison.Ordinal))
                {
                    key = "android.views." + key.Substring(13);
                }

                return classes.TryGetValue(key, out var type) ? type : null;
            });
        }

        /// <summary>
        /// All public classes of the stand-in, the app and the libraries the app uses (those built on the
        /// stand-in), by their full name without case (a nested class as Outer+Inner).
        /// </summary>
        static Dictionary<string, Type> Classes()
        {
            if (_classes == null)
            {
                var classes = new Dictionary<string, Type>();
                var platform = typeof(View).Assembly;
                var libraries = Device.AppAssembly.GetReferencedAssemblies().Select(Load)
                    .Where(a => a != null && a.GetReferencedAssemblies().Any(r => r.Name == platform.GetName().Name));
                foreach (var assembly in new[] { platform, Device.AppAssembly }.Concat(libraries).Distinct())
                {
                    foreach (var type in assembly.GetExportedTypes().Where(t => t.IsClass && !t.IsAbstract))
                    {
                        classes[type.FullName.ToLowerInvariant()] = type;
                    }
                }

                _classes = classes;
            }

            return _classes;
        }

        static Assembly Load(AssemblyName name)
        {
            try
            {
                return Assembly.Load(name);
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}

// Stands in for Android.Content.Res.Resources, Configuration and AssetManager (Mono.Android): the app's
// resources, read from its res folder (values*/strings.xml, colors.xml, dimens.xml, ...) by the ids of
// its generated Resource class.
using System;
using System.IO;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Util;
using AndroidStandIn;

namespace Android.Content.Res
{
    /// <summary>
    /// Access to the app's resources by id.
    /// </summary>
    public class Resources : Java.Lang.Object
    {
        readonly ResourceTable _table;

        internal Resources(ResourceTable table)
        {
            _table = table;
        }

        public DisplayMetrics DisplayMetrics => _table.Metrics;

        public Configuration Configuration => _table.Configuration;

        /// <summary>
        /// Returns the string with this id, in the configured language where the res folder has it.
        /// </summary>
        public string GetString(int id)
        {
            return _table.GetString(id);
        }

        public Color GetColor(int id)
        {
            return new Color(_table.GetColor(id));
        }

        public Drawable GetDrawable(int id)
        {
            return _table.GetDrawable(id);
        }

        /// <summary>
        /// Returns a dimension in pixels for the device's density.
        /// </summary>
        public float GetDimension(int id)
        {
            return _table.GetDimension(id);
        }

        /// <summary>
        /// Returns the id of a named resource, or 0 when there is none.
        /// </summary>
        public int GetIdentifier(string name, string defType, string defPackage)
        {
            return _table.GetIdentifier(name, defType, defPackage);
        }

        public void UpdateConfiguration(Configuration config, DisplayMetrics metrics)
        {
            if (config != null && config != _table.Configuration)
            {
                _table.Configuration.Locale = config.Locale;
            }
        }

        /// <summary>
        /// Thrown for an id that names no resource of the asked kind.
        /// </summary>
        public class NotFoundException : Exception
        {
            public NotFoundException(string message) : base(message)
            {
            }
        }
    }

    /// <summary>
    /// The device configuration the resources are chosen for.
    /// </summary>
    public sealed class Configuration : Java.Lang.Object
    {
        public Java.Util.Locale Locale { get; set; }
    }

    /// <summary>
    /// Read access to the app's Assets folder.
    /// </summary>
    public sealed class AssetManager : Java.Lang.Object
    {
        internal AssetManager(string root)
        {
            Root = root;
        }

        internal string Root { get; }

        /// <summary>
        /// Opens an asset by its path in the Assets folder; throws Java's IOException kind (FileNotFoundException) when it is not there.
        /// </summary>
        public Stream Open(string fileName)
        {
            return File.OpenRead(System.IO.Path.Combine(Root ?? "", fileName));
        }
    }
}

// Stands in for Android.Gms.Maps.Model (Xamarin.GooglePlayServices.Maps): the shapes and camera of a map,
// kept as plain in-memory records.
using System.Collections.Generic;

namespace Android.Gms.Maps.Model
{
    /// <summary>
    /// A point on the earth in degrees.
    /// </summary>
    public sealed class LatLng : Java.Lang.Object
    {
        /// <summary>
        /// A point; the latitude is clamped to [-90, 90] and the longitude wrapped to [-180, 180).
        /// </summary>
        public LatLng(double latitude, double longitude)
        {
            Latitude = System.Math.Max(-90.0, System.Math.Min(90.0, latitude));
            Longitude = -180.0 <= longitude && longitude < 180.0 ? longitude : ((longitude - 180.0) % 360.0 + 360.0) % 360.0 - 180.0;
        }

        public double Latitude { get; }

        public double Longitude { get; }

        public override string ToString()
        {
            return "lat/lng: (" + Latitude.ToString(System.Globalization.CultureInfo.InvariantCulture) + "," + Longitude.ToString(System.Globalization.CultureInfo.InvariantCulture) + ")";
        }
    }

    /// <summary>
    /// Where a map's camera looks and how close.
    /// </summary>
    public sealed class CameraPosition : Java.Lang.Object
    {
        CameraPosition(LatLng target, float zoom)
        {
            TargetPoint = target;
            ZoomLevel = zoom;
        }

        internal LatLng TargetPoint { get; }

        internal float ZoomLevel { get; }

        public static Builder InvokeBuilder()
        {
            return new Builder();
        }

        /// <summary>
        /// Builds a CameraPosition.
        /// </summary>
        public sealed class Builder : Java.Lang.Object
        {
            LatLng _target;
            float _zoom;

            internal Builder()
            {
            }

            public Builder Target(LatLng location)
            {
                _target = location;
                return this;
            }

            public Builder Zoom(float zoom)
            {
                _zoom = zoom;
                return this;
            }

            public CameraPosition Build()
            {
                return new CameraPosition(_target, _zoom);
            }
        }
    }

    /// <summary>
    /// The options of a marker to add.
    /// </summary>
    public sealed class MarkerOptions : Java.Lang.Object
    {
        public MarkerOptions()
        {
        }

        internal LatLng Position { get; private set; }

        internal string Title { get; private set; }

        public MarkerOptions SetPosition(LatLng latlng)
        {
            Position = latlng;
            return this;
        }

        public MarkerOptions SetTitle(string title)
        {
            Title = title;
            return this;
        }
    }

    /// <summary>
    /// A marker on a map.
    /// </summary>
    public sealed class Marker : Java.Lang.Object
    {
        readonly ICollection<Java.Lang.Object> _shapes;

        internal Marker(MarkerOptions options, ICollection<Java.Lang.Object> shapes)
        {
            Position = options.Position;
            Title = options.Title;
            _shapes = shapes;
        }

        internal LatLng Position { get; }

        internal string Title { get; }

        /// <summary>
        /// Takes the marker off the map.
        /// </summary>
        public void Remove()
        {
            _shapes.Remove(this);
        }
    }

    /// <summary>
    /// The options of a circle to add.
    /// </summary>
    public sealed class CircleOptions : Java.Lang.Object
    {
        public CircleOptions()
        {
        }

        internal LatLng Center { get; private set; }

        public CircleOptions InvokeCenter(LatLng center)
        {
            Center = center;
            return this;
        }
    }

    /// <summary>
    /// A circle on a map.
    /// </summary>
    public sealed class Circle : Java.Lang.Object
    {
        readonly ICollection<Java.Lang.Object> _shapes;

        internal Circle(CircleOptions options, ICollection<Java.Lang.Object> shapes)
        {
            Center = options.Center;
            _shapes = shapes;
        }

        internal LatLng Center { get; }

        /// <summary>
        /// Takes the circle off the map.
        /// </summary>
        public void Remove()
        {
            _shapes.Remove(this);
        }
    }

    /// <summary>
    /// The options of a polygon to add: its outline points and colours.
    /// </summary>
    public sealed class PolygonOptions : Java.Lang.Object
    {
        readonly List<LatLng> _points = new List<LatLng>();

        public PolygonOptions()
        {
        }

        public IList<LatLng> Points => _points;

        internal int FillColor { get; private set; }

        internal int StrokeColor { get; private set; } = unchecked((int)0xFF000000);

        internal float StrokeWidth { get; private set; } = 10f;

        public PolygonOptions Add(LatLng point)
        {
            _points.Add(point);
            return this;
        }

        public PolygonOptions InvokeFillColor(int color)
        {
            FillColor = color;
            return this;
        }

        public PolygonOptions InvokeStrokeColor(int color)
        {
            StrokeColor = color;
            return this;
        }

        public PolygonOptions InvokeStrokeWidth(float width)
        {
            StrokeWidth = width;
            return this;
        }
    }

    /// <summary>
    /// A polygon on a map.
    /// </summary>
    public sealed class Polygon : Java.Lang.Object
    {
        internal Polygon(PolygonOptions options)
        {
            Points = new List<LatLng>(options.Points);
        }

        internal IList<LatLng> Points { get; }
    }
}

// Stands in for Android.Gms.Maps (Xamarin.GooglePlayServices.Maps): a map fragment whose GoogleMap keeps its
// markers, circles, polygons and camera as plain in-memory records. The map loads at once: OnMapReady runs in
// a later turn of the UI thread. The fragment's view takes taps, and a tap on the map is a MapClick at the
// point the camera looks at.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Gms.Maps.Model;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidStandIn;

namespace Android.Gms.Maps
{
    /// <summary>
    /// Receives the map when it is ready.
    /// </summary>
    public interface IOnMapReadyCallback : Android.Runtime.IJavaObject
    {
        void OnMapReady(GoogleMap googleMap);
    }

    /// <summary>
    /// A map with shapes on it and a camera.
    /// </summary>
    public sealed class GoogleMap : Java.Lang.Object
    {
        readonly List<Java.Lang.Object> _shapes = new List<Java.Lang.Object>();

        internal GoogleMap()
        {
        }

        public UiSettings UiSettings { get; } = new UiSettings();

        public event EventHandler<MapClickEventArgs> MapClick;

        /// <summary>
        /// Where the camera looks (the middle of the map: 0,0 at zoom 2 until moved).
        /// </summary>
        internal CameraPosition Camera { get; private set; }

        public Marker AddMarker(MarkerOptions options)
        {
            var marker = new Marker(options, _shapes);
            _shapes.Add(marker);
            return marker;
        }

        public Circle AddCircle(CircleOptions options)
        {
            var circle = new Circle(options, _shapes);
            _shapes.Add(circle);
            return circle;
        }

        public Polygon AddPolygon(PolygonOptions options)
        {
            var polygon = new Polygon(options);
            _shapes.Add(polygon);
            return polygon;
        }

        public void MoveCamera(CameraUpdate update)
        {
            Camera = update.Apply(Camera);
        }

        /// <summary>
        /// Moves the camera; with nothing drawn the animation is over at once.
        /// </summary>
        public void AnimateCamera(CameraUpdate update)
        {
            MoveCamera(update);
        }

        /// <summary>
        /// A tap on the map at the point the camera looks at.
        /// </summary>
        internal void Tap()
        {
            MapClick?.Invoke(this, new MapClickEventArgs(Camera?.TargetPoint ?? new LatLng(0, 0)));
        }

        public class MapClickEventArgs : EventArgs
        {
            public MapClickEventArgs(LatLng point)
            {
                Point = point;
            }

            public LatLng Point { get; }
        }
    }

    /// <summary>
    /// Which map controls and gestures are on.
    /// </summary>
    public sealed class UiSettings : Java.Lang.Object
    {
        internal UiSettings()
        {
        }

        public bool CompassEnabled { get; set; } = true;

        public bool MyLocationButtonEnabled { get; set; } = true;

        public bool MapToolbarEnabled { get; set; } = true;

        public bool ZoomControlsEnabled { get; set; }

        public bool ZoomGesturesEnabled { get; set; } = true;
    }

    /// <summary>
    /// A change of the camera.
    /// </summary>
    public sealed class CameraUpdate : Java.Lang.Object
    {
        readonly Func<CameraPosition, CameraPosition> _apply;

        internal CameraUpdate(Func<CameraPosition, CameraPosition> apply)
        {
            _apply = apply;
        }

        internal CameraPosition Apply(CameraPosition current)
        {
            return _apply(current);
        }
    }

    /// <summary>
    /// Makes camera changes.
    /// </summary>
    public static class CameraUpdateFactory
    {
        /// <summary>
        /// Looks at the point, keeping the zoom.
        /// </summary>
        public static CameraUpdate NewLatLng(LatLng latLng)
        {
            return new CameraUpdate(current => CameraPosition.InvokeBuilder().Target(latLng).Zoom(current?.ZoomLevel ?? 2f).Build());
        }

        public static CameraUpdate NewCameraPosition(CameraPosition cameraPosition)
        {
            return new CameraUpdate(current => cameraPosition);
        }
    }

    /// <summary>
    /// Prepares the maps library.
    /// </summary>
    public static class MapsInitializer
    {
        /// <summary>
        /// Returns 0 (success): the library needs nothing here.
        /// </summary>
        public static int Initialize(Context context)
        {
            return 0;
        }
    }

    /// <summary>
    /// A fragment (a layout's &lt;fragment&gt;) that shows a map.
    /// </summary>
    public class MapFragment : Android.App.Fragment
    {
        readonly GoogleMap _map = new GoogleMap();

        public MapFragment()
        {
        }

        /// <summary>
        /// The map's view: a frame that takes taps on the map.
        /// </summary>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = new FrameLayout(inflater.Context);
            view.Click += (sender, e) => _map.Tap();
            return view;
        }

        /// <summary>
        /// Hands the map to the callback in a later turn of the UI thread.
        /// </summary>
        public void GetMapAsync(IOnMapReadyCallback callback)
        {
            Device.Loop.Post(() => callback.OnMapReady(_map));
        }
    }
}

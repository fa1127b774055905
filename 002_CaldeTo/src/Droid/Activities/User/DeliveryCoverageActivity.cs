/*
 * Shows delivery zones on a Google map and tells the user whether a location they pick falls
 * inside any of them. When the map is ready, OnMapReady centres it on the device position and
 * loads the zones on a background task, either for one business or for all of them. It then draws
 * each zone's polygon and store marker on the UI thread and records the polygon in _polygons.
 * Later, OnActivityResult takes the location returned by the place picker and tests it against
 * every recorded polygon with a ray-casting check. It lists the matching zone names as pills and
 * sets the status text.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Newtonsoft.Json;
using Android.Content;
using Android.Gms.Maps;
using Android.Gms.Maps.Model;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using CaldeTo.Core.Client.Models;
using CaldeTo.Core.Data;
using CaldeTo.Core.Helpers;
using CaldeTo.Droid.Adapters;
using CaldeTo.Droid.Helpers;
using Microsoft.AppCenter.Crashes;
using Plugin.Geolocator;
using TimeSpan = System.TimeSpan;
using System.Collections.ObjectModel;

namespace CaldeTo.Droid.Activities.User
{
    /// <summary>
    /// View holder for one pill in the horizontal tags list; it holds only the TextView with id
    /// Text.
    /// </summary>
    public class PillViewHolder : AndroidX.RecyclerView.Widget.RecyclerView.ViewHolder
    {
        public TextView text;

        public PillViewHolder(View view)
            : base(view)
        {
            // A null view leaves text null instead of throwing on the lookup.
            if (view != null)
            {
                text = view.FindViewById<TextView>(Resource.Id.Text);
            }
        }
    }
    [Activity(Label = "Syvator ToGo")]
#pragma warning disable CA1711
    public class DeliveryCoverageActivity : SyvatorActivity, IOnMapReadyCallback
#pragma warning restore CA1711
    {
        /// <summary>
        /// Marker and circle for the location the user last picked; they are set together in
        /// OnActivityResult and removed together before the next pick is drawn.
        /// </summary>
        private Marker _marker;
        private Circle _meMarker;
        /// <summary>
        /// Filled on the UI thread as zones load; maps each drawn polygon's options to the name
        /// shown as a pill when a picked point lies inside it.
        /// </summary>
        private Dictionary<PolygonOptions, string> _polygons = new Dictionary<PolygonOptions, string>();
        public GoogleMap googleMap;
        private string _businessId;
        private TextView StatusLabel;
        private TextView ChooseLocationButton;

        private RecyclerView TagsRecycler;
        private RecyclerView.LayoutManager TagsRecyclerLayoutManager;
        private PillAdapter TagsAdapter;

        /// <summary>
        /// Names of the zones that contain the picked location; after each pick this same
        /// collection is handed to TagsAdapter as its Tags.
        /// </summary>
        private ObservableCollection<string> _coverageStores = new ObservableCollection<string>();

        public DeliveryCoverageActivity()
        {
            ShowTopBar = true;
            ShowProfile = false;
            ShowBottomBar = false;
            ShowBackButton = true;
            BarTitleResource = Resource.String.deliverycoverage;
            // The back button just closes this activity.
            BackButtonOverride = () =>
            {
                Finish();
            };
        }

#pragma warning disable CA1801
        /// <summary>
        /// Called by the map fragment after OnCreate's GetMapAsync(this) call. Map calls here and
        /// in the RunOnUiThread block must stay on the UI thread.
        /// </summary>
        public async void OnMapReady(GoogleMap googleMap)
        {
            MapsInitializer.Initialize(this);
            this.googleMap = googleMap;
            googleMap.UiSettings.CompassEnabled = false;
            googleMap.UiSettings.MyLocationButtonEnabled = false;
            googleMap.UiSettings.MapToolbarEnabled = false;
            googleMap.UiSettings.ZoomControlsEnabled = false;
            googleMap.UiSettings.ZoomGesturesEnabled = true;

            try
            {
                var locator = CrossGeolocator.Current;
                if (locator.IsGeolocationAvailable)
                {
                    if (locator.IsGeolocationAvailable)
                    {
                        // Waits at most two seconds for a fix. If it throws, the error is reported
                        // and Helper.currentLat and Helper.currentLon keep whatever values they
                        // already held.
                        var position = await locator.GetPositionAsync(TimeSpan.FromSeconds(2));
                        if (position != null)
                        {
                            Helper.currentLat = position.Latitude;
                            Helper.currentLon = position.Longitude;
                        }
                        else
                        {
                            // No position returned: fixed values are stored instead, different
                            // from the ones used when geolocation is unavailable.
                            Helper.currentLat = 2;
                            Helper.currentLon = 2;
                        }
                    }
                }
                else
                {
                    Helper.currentLat = 1;
                    Helper.currentLon = 1;
                }
            }

            catch (Exception exc)
            {
                Crashes.TrackError(exc);

            }

            LatLng coordinate = new LatLng(Helper.currentLat, Helper.currentLon);

            googleMap.MoveCamera(CameraUpdateFactory.NewLatLng(coordinate));
            var zoom = CameraPosition.InvokeBuilder();
            zoom.Target(coordinate);
            zoom.Zoom(15);

            var cp = zoom.Build();

            // The marker and circle added here are not kept in _marker or _meMarker, so picking a
            // location later does not remove them.
            var marker = new MarkerOptions();

            var circle = new CircleOptions();
            marker.SetTitle(Resources.GetString(Resource.String.location));
            marker.SetPosition(coordinate);
            circle.InvokeCenter(coordinate);

            googleMap.AddMarker(marker);
            googleMap.AddCircle(circle);
            googleMap.AnimateCamera(CameraUpdateFactory.NewCameraPosition(cp));

            // StopLoading is called at the end of the UI-thread block below, which runs even if
            // the fetch failed.
            StartLoading();

            Task.Run(async () =>
            {
                // Starts empty, so a failed fetch draws no zones and still reaches StopLoading.
                List<DeliveryCoverage> paths = new List<DeliveryCoverage>();

                try
                {
                    // OnCreate reads _businessId from the intent extra; when it is missing or
                    // empty, the coverages of every business are fetched.
                    if (!string.IsNullOrEmpty(_businessId))
                    {
                        paths = await DataServices.GetDeliveryCoverage(_businessId);
                    }
                    else
                    {
                        paths = await DataServices.GetDeliveryCoverages();
                    }
                }
                catch (Exception exc)
                {
                    Crashes.TrackError(exc);
                }

                RunOnUiThread(() =>
                {
                    foreach (DeliveryCoverage storePath in paths)
                    {
                        PolygonOptions polygonOptions = new PolygonOptions();
                        polygonOptions.InvokeFillColor(int.Parse("4ce81304", NumberStyles.HexNumber));
                        polygonOptions.InvokeStrokeColor(int.Parse("00e81304", NumberStyles.HexNumber));
                        polygonOptions.InvokeStrokeWidth(0);

                        // Each point is read as Item1 = latitude and Item2 = longitude, the same
                        // order isPointInPolygon later reads back from polygonOptions.Points.
                        foreach (Tuple<double, double> point in storePath.Points)
                        {
                            polygonOptions.Add(new LatLng(point.Item1, point.Item2));
                        }

                        // The key is the options instance, so two zones with the same name both
                        // stay in the map. The value drops the "Syvator " prefix and becomes the
                        // pill text.
                        _polygons.Add(polygonOptions, storePath.Name.Replace("Syvator ", "").Trim());

                        // Each zone also gets a marker titled with its full name and a circle at
                        // the store's own coordinates.
                        var storeMarker = new MarkerOptions();
                        storeMarker.SetTitle(storePath.Name);
                        storeMarker.SetPosition(new LatLng(storePath.Lat, storePath.Lon));
                        googleMap.AddMarker(storeMarker);

                        var storeCircle = new CircleOptions();
                        storeCircle.InvokeCenter(new LatLng(storePath.Lat, storePath.Lon));
                        googleMap.AddCircle(storeCircle);

                        googleMap.AddPolygon(polygonOptions);
                    }
                    StopLoading();
                });
            });
        }
#pragma warning restore CA1801

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            var view = LayoutInflater.Inflate(Resource.Layout.activity_delivery_coverage, null, false);

            ContentView.AddView(view);

            // May be null; OnMapReady then loads all coverages instead of one business's.
            _businessId = Intent.GetStringExtra("businessId");

            StatusLabel = FindViewById<TextView>(Resource.Id.statusLabel);
            ChooseLocationButton = FindViewById<TextView>(Resource.Id.chooseLocationButtons);
            ChooseLocationButton.Typeface = FontAwesomeFont;
            ChooseLocationButton.Text = $"{FontAwesome.FAMapMarker} {ChooseLocationButton.Text}";
            // Opens the place picker only when geolocation is both available and enabled on the
            // device; otherwise it shows an error toast. The picked result comes back through
            // OnActivityResult.
            ChooseLocationButton.Click += async (sender, e) =>
            {
                var locator = CrossGeolocator.Current;

                if (!(locator.IsGeolocationAvailable && locator.IsGeolocationEnabled))
                {
                    Toast(Resource.String.locationservicesunavailable, ToastType.Error);
                    return;
                }

                StartActivityForResult(typeof(PlacePickerActivity), 0);
            };

            StatusLabel.Text = Resources.GetString(Resource.String.searchyourlocation);
            var map = (MapFragment)FragmentManager.FindFragmentById(Resource.Id.googleMap);
            // Map setup continues asynchronously in OnMapReady.
            map.GetMapAsync(this);

            TagsRecycler = FindViewById<RecyclerView>(Resource.Id.tagsRecycler);

            // Starts with an empty list; OnActivityResult replaces Tags with _coverageStores after
            // each pick.
            TagsAdapter = new PillAdapter(new ObservableCollection<string>(), this);
            TagsRecycler.SetAdapter(TagsAdapter);


            // Pills scroll horizontally, in normal left-to-right order.
            TagsRecyclerLayoutManager = new LinearLayoutManager(this, LinearLayoutManager.Horizontal, false);
            TagsRecycler.SetLayoutManager(TagsRecyclerLayoutManager);
        }

        /// <summary>
        /// The request code is not checked, so any result with Result.Ok is treated as a picked
        /// location. The extra "Location" must hold UserLocation JSON with Lat and Lon strings.
        /// </summary>
        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);

            if (resultCode == Result.Ok)
            {
                var location = JsonConvert.DeserializeObject<UserLocation>(data.GetStringExtra("Location"));

                if (location != null)
                {


                    // Checking _marker is enough because it and _meMarker are always assigned
                    // together below.
                    if (_marker != null)
                    {
                        _marker.Remove();
                        _meMarker.Remove();
                    }

                    // Parsed with the invariant culture, so a decimal point reads the same in every
                    // device locale.
                    LatLng coordinate = new LatLng(double.Parse(location.Lat, CultureInfo.InvariantCulture), double.Parse(location.Lon, CultureInfo.InvariantCulture));
                    var marker = new MarkerOptions();

                    var circle = new CircleOptions();
                    marker.SetTitle(location.Name);
                    marker.SetPosition(coordinate);
                    circle.InvokeCenter(coordinate);

                    _marker = googleMap.AddMarker(marker);
                    _meMarker = googleMap.AddCircle(circle);

                    googleMap.MoveCamera(CameraUpdateFactory.NewLatLng(coordinate));

                    var zoom = CameraPosition.InvokeBuilder();
                    zoom.Target(coordinate);
                    zoom.Zoom(15);

                    var cp = zoom.Build();
                    googleMap.AnimateCamera(CameraUpdateFactory.NewCameraPosition(cp));

                    // Only zones already recorded by OnMapReady are tested, so a pick made before
                    // loading finishes matches nothing.
                    _coverageStores.Clear();

                    foreach (var polygon in _polygons)
                    {
                        if (isPointInPolygon(coordinate, polygon.Key.Points.ToList()))
                        {
                            _coverageStores.Add(polygon.Value);
                        }
                    }

                    if (_coverageStores.Count > 0)
                    {
                        StatusLabel.Text = Resources.GetString(Resource.String.willdeliver);
                    }
                    else
                    {
                        StatusLabel.Text = Resources.GetString(Resource.String.willnotdeliver);
                    }

                    TagsAdapter.Tags = _coverageStores;
                    TagsAdapter.NotifyDataSetChanged();
                }
            }
        }

        /// <summary>
        /// Counts how many edges between consecutive vertices in the list an eastward ray from tap
        /// crosses. For a list of n vertices that is n-1 edges, from vertices[0]-vertices[1] up to
        /// vertices[n-2]-vertices[n-1].
        /// </summary>
        private bool isPointInPolygon(LatLng tap, List<LatLng> vertices)
        {
            var intersectCount = 0;
            for (var j = 0; j < vertices.Count - 1; j++)
            {
                if (rayCastIntersect(tap, vertices[j], vertices[j + 1]))
                {
                    intersectCount++;
                }
            }

            return ((intersectCount % 2) == 1); // odd = inside, even = outside;
        }

        /// <summary>
        /// Returns whether the ray going east from tap, at tap's latitude, crosses segment A-B,
        /// treating latitude as y and longitude as x. Example: A(lat 0, lon 0), B(lat 2, lon 2),
        /// tap(lat 1, lon 0.5) gives m = 1, bee = 0, x = 1 &gt; 0.5, so true.
        /// </summary>
        private bool rayCastIntersect(LatLng tap, LatLng vertA, LatLng vertB)
        {
            double aY = vertA.Latitude;
            double bY = vertB.Latitude;
            double aX = vertA.Longitude;
            double bX = vertB.Longitude;
            double pY = tap.Latitude;
            double pX = tap.Longitude;

            if ((aY > pY && bY > pY) || (aY < pY && bY < pY)
                || (aX < pX && bX < pX))
            {
                return false; // a and b can't both be above or below pt.y, and a or
                              // b must be east of pt.x
            }

            // A vertical edge has no slope to divide by; it is crossed exactly when it lies east
            // of the point, e.g. aX = bX = 1 and pX = 0 gives true.
            if (aX == bX)
            {
                return aX > pX;
            }

            double m = (aY - bY) / (aX - bX); // Rise over run
            double bee = (-aX) * m + aY; // y = mx + b
            double x = (pY - bee) / m; // algebra is neat!

            // Here x is the longitude where the edge meets the point's latitude; it counts as a
            // crossing only if it lies strictly east of the point.
            return x > pX;
        }
    }
}

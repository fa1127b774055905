using System;
using System.Globalization;
using Android.App;
using Android.Content;
using Android.Gms.Maps;
using Android.Gms.Maps.Model;
using Android.OS;
using Android.Widget;
using CaldeTo.Core.Client.Models;
using CaldeTo.Core.Client.Requests;
using CaldeTo.Core.Helpers;
using Microsoft.AppCenter.Crashes;
using Newtonsoft.Json;
using Plugin.Geolocator;

namespace CaldeTo.Droid.Activities.User
{
    /// <summary>
    /// Picks a place on a map and returns it as a UserLocation (coordinates, street and city) in
    /// the "Location" extra. A tap on the map picks the point under it; typing a coordinate pair
    /// ("lat, lon") and searching moves the map there and picks it.
    /// </summary>
    [Activity(Label = "Syvator ToGo")]
    public class PlacePickerActivity : SyvatorActivity, IOnMapReadyCallback
    {
        GoogleMap _map;
        Marker _marker;
        UserLocation _place;
        TextView _placeName;

        public PlacePickerActivity()
        {
            ShowTopBar = true;
            ShowProfile = false;
            ShowBottomBar = false;
            ShowBackButton = true;
            ShouldHideCart = true;
            BarTitleResource = Resource.String.title_place_picker;
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            var view = LayoutInflater.Inflate(Resource.Layout.activity_place_picker, null, false);
            ContentView.AddView(view);

            _placeName = FindViewById<TextView>(Resource.Id.placeNameLbl);
            var search = FindViewById<EditText>(Resource.Id.placeSearchText);

            var searchButton = FindViewById<Button>(Resource.Id.placeSearchButton);
            searchButton.Text = Resources.GetString(Resource.String.place_picker_search);
            searchButton.Click += (sender, e) =>
            {
                var parts = search.Text.Split(',');
                // Exactly two comma-separated numbers, read with the invariant culture whatever
                // the device locale: "1.5, 2.5" passes, "1,5, 2,5" has four parts and fails.
                // Searching before the map is ready also fails here, since Pick needs _map.
                if (_map == null || parts.Length != 2 || !double.TryParse(parts[0].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out var lat) || !double.TryParse(parts[1].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out var lon))
                {
                    Toast(Resource.String.place_picker_invalid, ToastType.Error);
                    return;
                }
                var point = new LatLng(lat, lon);
                // The camera moves without a zoom change; Pick then puts the marker and resolves
                // the address.
                _map.MoveCamera(CameraUpdateFactory.NewLatLng(point));
                Pick(point);
            };

            var selectButton = FindViewById<Button>(Resource.Id.placeSelectButton);
            selectButton.Text = Resources.GetString(Resource.String.place_picker_select);
            selectButton.Click += (sender, e) =>
            {
                // Select before any tap or search has picked a point.
                if (_place == null)
                {
                    Toast(Resource.String.place_picker_invalid, ToastType.Error);
                    return;
                }
                var data = new Intent();
                // The pick goes back to the caller as JSON, which it has to deserialize as a
                // UserLocation.
                data.PutExtra("Location", JsonConvert.SerializeObject(_place));
                SetResult(Result.Ok, data);
                Finish();
            };

            var map = (MapFragment)FragmentManager.FindFragmentById(Resource.Id.placeMap);
            map.GetMapAsync(this);
        }

        /// <summary>
        /// Opens the map on the phone's position; a tap picks the point tapped.
        /// </summary>
        public async void OnMapReady(GoogleMap googleMap)
        {
            _map = googleMap;
            // Taps are hooked before the position lookup, so picking works while it is pending.
            _map.MapClick += (sender, e) =>
            {
                Pick(e.Point);
            };

            try
            {
                // Waits at most two seconds. On a timeout, error or null the camera opens on the
                // last Helper.currentLat/currentLon instead.
                var position = await CrossGeolocator.Current.GetPositionAsync(TimeSpan.FromSeconds(2));
                if (position != null)
                {
                    Helper.currentLat = position.Latitude;
                    Helper.currentLon = position.Longitude;
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }

            var builder = CameraPosition.InvokeBuilder();
            builder.Target(new LatLng(Helper.currentLat, Helper.currentLon));
            builder.Zoom(15);
            _map.MoveCamera(CameraUpdateFactory.NewCameraPosition(builder.Build()));
        }

        /// <summary>
        /// Marks the point and names it by its street and city.
        /// </summary>
        async void Pick(LatLng point)
        {
            try
            {
                // Only one marker is kept: the previous pick's is removed.
                _marker?.Remove();
                var options = new MarkerOptions();
                options.SetPosition(point);
                _marker = _map.AddMarker(options);

                // Invariant culture keeps a dot decimal point, so the geocode query "lat,lon" has
                // exactly one comma.
                var lat = point.Latitude.ToString(CultureInfo.InvariantCulture);
                var lon = point.Longitude.ToString(CultureInfo.InvariantCulture);

                StartLoading();
                var response = await Helper._fenvolixService.SendAsync<GeocodeLatLonRequest, GeoCodingObject>(new GeocodeLatLonRequest(lat + "," + lon));
                StopLoading();

                // A failed request or an Error in the body leaves geo null. The address line is
                // then the raw coordinates, and Name and City are null.
                var geo = response.IsSuccessStatusCode && string.IsNullOrEmpty(response.DeserializedResponse.Error) ? response.DeserializedResponse.Data : null;
                _place = new UserLocation
                {
                    Lat = lat,
                    Lon = lon,
                    Name = geo?.Street,
                    City = geo?.City,
                    AddressLine = geo == null ? lat + ", " + lon : geo.Street + ", " + geo.City
                };
                _placeName.Text = _place.AddressLine;
            }
            catch (Exception ex)
            {
                // An exception after StartLoading skips the StopLoading above.
                StopLoading();
                Crashes.TrackError(ex);
            }
        }
    }
}

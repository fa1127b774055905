/*
 * Shows one delivery location on a map with editable name, address and instruction fields, and
 * saves it to the back end as either a new or an edited location. OnCreate reads the location, an
 * edit flag and a redirect target from the intent, then asks for the map, and OnMapReady places a
 * marker at the location's coordinates. In add mode a map tap opens PlacePickerActivity, and
 * OnActivityResult copies the picked coordinates into the same _chosenLocation that the save
 * handler later sends. Edit mode shows update and delete buttons instead of save. After a
 * successful save or delete, the user location list is reloaded and the activity finishes.
 */
using System;
using Android.Content;
using Android.Gms.Maps;
using Android.Gms.Maps.Model;
using Android.Locations;
using Android.Views;
using static Android.Gms.Maps.GoogleMap;
using CaldeTo.Core.Client.Enums;
using CaldeTo.Core.Client.Models;
using CaldeTo.Core.Client.Requests;
using CaldeTo.Core.Client.Responses;
using Xamarin.Essentials;
using CaldeTo.Core.Helpers;
using static CaldeTo.Core.Helpers.Helper;
using CaldeTo.Core.Data;
using Android.Widget;
using System.Threading.Tasks;
using Newtonsoft.Json;
using static CaldeTo.Droid.Activities.User.LocationsActivity;
using Plugin.Geolocator;
using Plugin.Geolocator.Abstractions;
using Android.Graphics;

namespace CaldeTo.Droid.Activities.User
{
	/// <summary>
	/// Implements IOnMapReadyCallback so that GetMapAsync in OnCreate can hand the ready map back
	/// to OnMapReady.
	/// </summary>
	[Android.App.Activity(Label = "Syvator ToGo")]
	public class AddLocationActivity : SyvatorActivity, IOnMapReadyCallback
    {
		/// <summary>
		/// Declared as TextView but filled with EditText instances in OnCreate; the save handlers
		/// read their trimmed Text.
		/// </summary>
		private TextView _nameLbl;
		private TextView _addressLbl;
        private TextView _instrLbl;

        /// <summary>
        /// The location being shown and edited; it comes from the intent, the place picker
        /// overwrites its Lat and Lon, and the save handlers overwrite its text fields before it is
        /// sent.
        /// </summary>
        private UserLocation _chosenLocation;

        private LatLng PasschendaeleLatLng;
        private LatLng VimyRidgeLatLng;
        /// <summary>
        /// Kept from OnMapReady so OnActivityResult can redraw the marker; it stays null until the
        /// map callback has run.
        /// </summary>
        private GoogleMap googleMap;
        /// <summary>
        /// The single marker currently on the map, removed and replaced whenever a new place is
        /// picked.
        /// </summary>
        private Marker marker;

        /// <summary>
        /// True only when the intent's editLocation extra is exactly the string "1"; it chooses
        /// which buttons are shown and turns off map taps.
        /// </summary>
        private bool _isEdit;

        /// <summary>
        /// Parsed from the Redirect extra; only the Store value changes behaviour here, by scoping
        /// the location refresh to a store.
        /// </summary>
        private LocationsActivity.Redirect _redirect;

        /// <summary>
        /// Passed with _includeCost to every GetUserLocations refresh; set from the last selected
        /// business only for the Store redirect, otherwise null and false.
        /// </summary>
        private string _storeId;
        private bool _includeCost;

        /// <summary>
        /// Configures the shared activity chrome: a top bar with a back button and the locations
        /// title, without the profile or the bottom bar.
        /// </summary>
        public AddLocationActivity() : base()
        {
            ShowTopBar = true;
            ShowProfile = false;
            ShowBottomBar = false;
            ShowBackButton = true;

            BarTitleResource = Resource.String.Locations_Title;
        }

        /// <summary>
        /// Called once the map fragment has a map; centres it on _chosenLocation, which OnCreate
        /// fills before requesting the map.
        /// </summary>
        public async void OnMapReady(GoogleMap googleMap)
        {
            try
            {
                MapsInitializer.Initialize(this);
                this.googleMap = googleMap;

                // Disable some UI Buttons
                googleMap.UiSettings.CompassEnabled = false;
                googleMap.UiSettings.MyLocationButtonEnabled = false;
                googleMap.UiSettings.MapToolbarEnabled = false;
                googleMap.UiSettings.ZoomControlsEnabled = false;
                // Only pinch zoom stays on; the compass, my-location, toolbar and zoom buttons are
                // hidden.
                googleMap.UiSettings.ZoomGesturesEnabled = true;

                // Lat and Lon are stored as strings and parsed with the invariant culture; a
                // malformed value throws and the surrounding catch swallows that.
                LatLng latLang = new LatLng(double.Parse(_chosenLocation.Lat, System.Globalization.CultureInfo.InvariantCulture), double.Parse(_chosenLocation.Lon, System.Globalization.CultureInfo.InvariantCulture));
                // The instant move puts the camera on the point first, so the animation below only
                // has to zoom in to level 15.
                googleMap.MoveCamera(CameraUpdateFactory.NewLatLng(latLang));
                var markerOptions = new MarkerOptions();
                markerOptions.SetPosition(latLang);
                marker = googleMap.AddMarker(markerOptions);


                // Only the center is set, so every other circle property keeps its CircleOptions
                // default.
                var circleOptions = new CircleOptions();
                circleOptions.InvokeCenter(latLang);
                googleMap.AddCircle(circleOptions);

                CameraPosition.Builder builder = CameraPosition.InvokeBuilder();
                builder.Target(latLang);
                builder.Zoom(15);

                CameraPosition cameraPosition = builder.Build();
                googleMap.AnimateCamera(CameraUpdateFactory.NewCameraPosition(cameraPosition));

                // Subscribed last, so if an earlier step throws, for example on unparsable
                // coordinates, the handler is never attached and map taps do nothing.
                googleMap.MapClick += Map_MapClick;
            }
            catch (Exception)
            {
                // don't crash the app if google play services not installed
            }
        }

        /// <summary>
        /// In add mode a tap anywhere opens the place picker instead of moving the marker; the
        /// tapped coordinates in obj are not used. In edit mode taps are ignored, so an existing
        /// location keeps its coordinates.
        /// </summary>
        private void Map_MapClick(object sender, MapClickEventArgs obj)
        {
                if (!_isEdit)
                {
                    IGeolocator current = CrossGeolocator.Current;
                    // Both checks must pass: a device that has GPS but has it switched off still
                    // gets the error toast and no picker.
                    if (!current.IsGeolocationAvailable || !current.IsGeolocationEnabled)
                    {
                        Toast(Resource.String.Locations_GPSNotEnabled, ToastType.Error);
                        return;
                    }

                    // Uses request code 0. OnActivityResult does not check the code, so it treats
                    // any Ok result with a Location extra as a picked place.
                    StartActivityForResult(typeof(PlacePickerActivity), 0);
                }
        }

        /// <summary>
        /// Reads the place picker's result as a JSON UserLocation in the Location extra and moves
        /// _chosenLocation, the marker and the camera to it.
        /// </summary>
        protected override void OnActivityResult(int requestCode, [Android.Runtime.GeneratedEnum] Android.App.Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);

            // A cancelled pick has a result code other than Ok and leaves the location and map
            // unchanged.
            if (resultCode == Android.App.Result.Ok)
            {
                var place = Newtonsoft.Json.JsonConvert.DeserializeObject<UserLocation>(data.GetStringExtra("Location"));

                if (place != null)
                {
                    // Only Lat and Lon are copied, so the name the user typed is kept; the picked
                    // place's Name is used only as the marker title.
                    _chosenLocation.Lat = place.Lat;
                    _chosenLocation.Lon = place.Lon;

                    // marker is null when OnMapReady threw before adding its first marker; a new
                    // marker is still added below.
                    if (marker != null)
                    {
                        marker.Remove();
                    }

                    // Parses the same invariant-culture strings as OnMapReady, so "50.85" gives
                    // 50.85 whatever the device locale.
                    LatLng latLang = new LatLng(double.Parse(_chosenLocation.Lat, System.Globalization.CultureInfo.InvariantCulture), double.Parse(_chosenLocation.Lon, System.Globalization.CultureInfo.InvariantCulture));
                    MarkerOptions markerOptions = new MarkerOptions();
                    CircleOptions circleOptions = new CircleOptions();
                    markerOptions.SetTitle(place.Name);
                    markerOptions.SetPosition(latLang);

                    circleOptions.InvokeCenter(latLang);

                    marker = googleMap.AddMarker(markerOptions);
                    googleMap.MoveCamera(CameraUpdateFactory.NewLatLng(latLang));

                    CameraPosition.Builder builder = CameraPosition.InvokeBuilder();
                    builder.Target(latLang);
                    builder.Zoom(15);

                    CameraPosition cameraPosition = builder.Build();
                    googleMap.AnimateCamera(CameraUpdateFactory.NewCameraPosition(cameraPosition));
                }
            }
        }

        /// <summary>
        /// Order matters here: the content layout must be added before the map fragment and fields
        /// can be found, and _chosenLocation must be set before the map request and the field setup
        /// read it.
        /// </summary>
        protected override void OnCreate(Android.OS.Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);

			var view = LayoutInflater.Inflate(Resource.Layout.LocationContentView, null, false);
			((ViewGroup)ContentView).AddView(view);

            // The chosenLocation extra is required, because later steps use the deserialized
            // object without a null check.
            _chosenLocation = Newtonsoft.Json.JsonConvert.DeserializeObject<UserLocation>(Intent.GetStringExtra("chosenLocation"));
            _isEdit = Intent.GetStringExtra("editLocation") == "1";

            // The extra is compared with each enum name, and with no match _redirect keeps its
            // default value. The three names differ, so at most one branch assigns.
            var redirectValue = Intent.GetStringExtra("Redirect");
            if (redirectValue == LocationsActivity.Redirect.Payments.ToString())
            {
                _redirect = LocationsActivity.Redirect.Payments;
            }
            if (redirectValue == LocationsActivity.Redirect.Stores.ToString())
            {
                _redirect = LocationsActivity.Redirect.Stores;
            }
            if (redirectValue == LocationsActivity.Redirect.Store.ToString())
            {
                _redirect = LocationsActivity.Redirect.Store;
            }

            // Helper.LastSelectedBusiness must be set when redirecting to Store, since its Id is
            // read here.
            if (_redirect == LocationsActivity.Redirect.Store)
            {
                _storeId = Helper.LastSelectedBusiness.Id;
                _includeCost = true;
            }
            else
            {
                _storeId = null;
                _includeCost = false;
            }

            MapFragment mapFragment = (MapFragment)this.FragmentManager.FindFragmentById(Resource.Id.location_map);

            try
            {
                // The map arrives through the OnMapReady callback rather than as a return value.
                mapFragment.GetMapAsync(this);
            }
            catch (Exception)
            {
                // don't crash the app if google play services not installed
            }



            _nameLbl = FindViewById<EditText>(Resource.Id.location_name_value);
            _addressLbl = FindViewById<EditText>(Resource.Id.location_address_value);
            _instrLbl = FindViewById<EditText>(Resource.Id.location_instructions_value);

            _nameLbl.Text = _chosenLocation.Name;
            _addressLbl.Text = _chosenLocation.AddressLine;
            _instrLbl.Text = _chosenLocation.AdditionalInstructions;

            Button saveButton = FindViewById<Button>(Resource.Id.AddLocationSaveButton);
            Button saveEditButton = FindViewById<Button>(Resource.Id.AddLocationSaveEditButton);
            Button deleteButton = FindViewById<Button>(Resource.Id.AddLocationDeleteButton);

            TextView allFieldsMessageTV = FindViewById<TextView>(Resource.Id.all_fields_message);

            // Add mode wires only the save button; edit mode hides it and wires the update and
            // delete buttons instead.
            if (!_isEdit)
            {
                allFieldsMessageTV.Visibility = global::Android.Views.ViewStates.Visible;

                saveButton.Click += async (sender, e) =>
                {
                    // Checked before validation, so an offline user sees the connectivity toast
                    // even when the fields are empty.
                    if (!HasInternetConnectivity)
                    {
                        Toast(Resources.GetString(Resource.String.no_connectivity), ToastType.Error);
                        return;
                    }

                    // Trimming means a name or address made only of spaces counts as empty in
                    // Validate.
                    var name = _nameLbl.Text.Trim();
                    var address = _addressLbl.Text.Trim();
                    var instructions = _instrLbl.Text.Trim();

                    if (Validate(name, address))
                    {
                        // Recorded once validation passes and before the request, so the
                        // interaction is counted even if the save then fails.
                        DataServices.RegisterInteraction(InteractionType.AddedDeliveryLocation);

                        StartLoading();

                        // The typed values go into _chosenLocation, which already holds the
                        // coordinates from the intent or the place picker; the create request
                        // takes its fields from here.
                        _chosenLocation.Name = name;
                        _chosenLocation.AddressLine = address;
                        _chosenLocation.AdditionalInstructions = instructions;

                        // these fields aren't currently used in UI, but if they were serializing them with nulls could cause back end exceptions - hence define them as empty
                        if (_chosenLocation.Instructions == null)
                        {
                            _chosenLocation.Instructions = string.Empty;
                        }
                        if (_chosenLocation.AdditionalInstructions == null)
                        {
                            _chosenLocation.AdditionalInstructions = string.Empty;
                        }

                        var json = JsonConvert.SerializeObject(_chosenLocation);

                        // Builds the create request from separate fields, while the edit path
                        // sends the whole object, so _chosenLocation.Id is not sent here.
                        var saveLocationResult = await _fenvolixService.SendAsync<CreateUserLocationRequest, UserLocation>(new CreateUserLocationRequest(_chosenLocation.Name, _chosenLocation.AddressLine, _chosenLocation.Instructions, _chosenLocation.AdditionalInstructions, _chosenLocation.Lat, _chosenLocation.Lon));
                        // A success status code can still carry an error message in the response
                        // body, so that is checked first.
                        if (saveLocationResult.IsSuccessStatusCode)
                        {
                            if (!string.IsNullOrEmpty(saveLocationResult.DeserializedResponse.Error))
                            {
                                //error happened while saving delivery address. Notify user.
                                View vi1 = this.LayoutInflater.Inflate(Resource.Layout.ToastError, null);
                                Toast(saveLocationResult.DeserializedResponse.Error, ToastType.Error);
                            }
                            else
                            {
                                // When a location is being chosen, the saved one becomes the
                                // selection and the selecting flag is cleared.
                                if (IsSelectingLocation)
                                {
                                    SelectedDeliveryLocation = saveLocationResult.DeserializedResponse.Data;
                                    IsSelectingLocation = false;
                                }

                                //refresh delivery address list
                                globalUserLocationList.Add(saveLocationResult.DeserializedResponse.Data);

                                View vi = this.LayoutInflater.Inflate(Resource.Layout.ToastSuccess, null);
                                Toast(saveLocationResult.DeserializedResponse.Message, ToastType.Success);

                                // Awaited before Finish, so the reload, using the store scope set
                                // in OnCreate, completes while this screen is still open.
                                await DataServices.GetUserLocations(_includeCost, _storeId);

                                Finish();
                            }
                        }
                        else
                        {
                            View vi = this.LayoutInflater.Inflate(Resource.Layout.ToastError, null);

                            // On a failed status, an empty Error is treated as a connectivity
                            // problem.
                            if (!string.IsNullOrEmpty(saveLocationResult.DeserializedResponse.Error))
                            {
                                Toast(saveLocationResult.DeserializedResponse.Error, ToastType.Error);
                            }
                            else
                            {
                                //no internet connection message
                                Toast(Resources.GetString(Resource.String.NoInternetConnection), ToastType.Error);
                            }
                        }

                        // Runs after both success and failure responses, including after Finish
                        // has been called.
                        StopLoading();
                    }
                };
            }
            else
            {
                // In edit mode the form has no required-fields hint.
                allFieldsMessageTV.Visibility = global::Android.Views.ViewStates.Gone;

                saveButton.Visibility = global::Android.Views.ViewStates.Gone;
                saveEditButton.Visibility = global::Android.Views.ViewStates.Visible;
                deleteButton.Visibility = global::Android.Views.ViewStates.Visible;

                saveEditButton.Click += async (sender, e) =>
                {
                    if (!HasInternetConnectivity)
                    {
                        View vi = this.LayoutInflater.Inflate(Resource.Layout.ToastError, null);
                        Toast(Resources.GetString(Resource.String.no_connectivity), ToastType.Error);
                        return;
                    }

                    var name = _nameLbl.Text.Trim();
                    var address = _addressLbl.Text.Trim();
                    var instructions = _instrLbl.Text.Trim();

                    if (Validate(name, address))
                    {
                        StartLoading();

                        _chosenLocation.Name = name;
                        _chosenLocation.AddressLine = address;
                        _chosenLocation.AdditionalInstructions = instructions;

                        // these fields aren't currently used in UI, but if they were serializing them with nulls could cause back end exceptions - hence define them as empty
                        if (_chosenLocation.Instructions == null)
                        {
                            _chosenLocation.Instructions = string.Empty;
                        }
                        if (_chosenLocation.AdditionalInstructions == null)
                        {
                            _chosenLocation.AdditionalInstructions = string.Empty;
                        }

                        var json = JsonConvert.SerializeObject(_chosenLocation);

                        // The edit request carries the whole _chosenLocation rather than separate
                        // fields.
                        var saveLocationResult = await _fenvolixService.SendAsync<EditUserLocationRequest, UserLocation>(new EditUserLocationRequest(_chosenLocation));
                        if (saveLocationResult.IsSuccessStatusCode)
                        {
                            if (!string.IsNullOrEmpty(saveLocationResult.DeserializedResponse.Error))
                            {
                                //error happened while saving delivery address. Notify user.
                                View vi = this.LayoutInflater.Inflate(Resource.Layout.ToastError, null);
                                Toast(saveLocationResult.DeserializedResponse.Error, ToastType.Error);
                            }
                            else
                            {
                                // Unlike the create path, the edited location is not added to
                                // globalUserLocationList here.
                                if (IsSelectingLocation)
                                {
                                    SelectedDeliveryLocation = saveLocationResult.DeserializedResponse.Data;
                                    IsSelectingLocation = false;
                                }
                                //refresh delivery address list
                                Toast(saveLocationResult.DeserializedResponse.Message, ToastType.Success);

                                await DataServices.GetUserLocations(_includeCost, _storeId);

                                Finish();
                            }
                        }
                        else
                        {
                            View vi = this.LayoutInflater.Inflate(Resource.Layout.ToastError, null);

                            if (!string.IsNullOrEmpty(saveLocationResult.DeserializedResponse.Error))
                            {
                                Toast(saveLocationResult.DeserializedResponse.Error, ToastType.Error);
                            }
                            else
                            {
                                //no internet connection message
                                Toast(Resources.GetString(Resource.String.NoInternetConnection), ToastType.Error);
                            }
                        }

                        StopLoading();
                    }
                };

                // Asks for confirmation first; the delete runs only when the user picks yes in the
                // dialog.
                deleteButton.Click += (sender, e) =>
                {
                    if (!HasInternetConnectivity)
                    {
                        Toast(Resources.GetString(Resource.String.no_connectivity), ToastType.Error);
                        return;
                    }

                    Android.App.AlertDialog.Builder builder = new Android.App.AlertDialog.Builder(this);
                    var titleTv = new TextView(this);
                    titleTv.SetTypeface(titleTv.Typeface, TypefaceStyle.Bold);
                    titleTv.SetTextSize(Android.Util.ComplexUnitType.Sp, 18);
                    titleTv.SetPadding(10, 10, 10, 10);
                    titleTv.Text = Resources.GetString(Resource.String.Locations_DeleteQuestion);
                    builder.SetCustomTitle(titleTv);
                    
                    // The order matters: index 0 is no and index 1 is yes, and the Which check
                    // below depends on it.
                    string[] deleteAnswers = { Resources.GetString(Resource.String.no), Resources.GetString(Resource.String.yes) };
                    
                    // Choosing no or dismissing the dialog does nothing.
                    builder.SetItems(deleteAnswers, async delegate (object sender2, DialogClickEventArgs e2) 
                    {
                        if (e2.Which == 1)
                        {
                            await DeleteLocation(_chosenLocation.Id);
                        }
                    });

                    builder.Create().Show();
                };
            }
		}

        /// <summary>
        /// Deletes a location by id, then reloads the list and closes the screen on success; on
        /// failure the screen stays open with an error toast.
        /// </summary>
        private async Task DeleteLocation(string id)
        {
            try
            {
                // An empty id skips everything without a loading indicator or a toast.
                if (id != string.Empty)
                {
                    StartLoading();

                    var deleteResult = await DataServices.DeleteLocation(id);
                    // A false result shows the delete-specific error, while a thrown exception
                    // shows the generic one from the catch.
                    if (deleteResult)
                    {
                        // The list is reloaded before the toast and Finish, so the loading
                        // indicator stays up during the reload.
                        await DataServices.GetUserLocations(_includeCost, _storeId);

                        View vi = this.LayoutInflater.Inflate(Resource.Layout.ToastSuccess, null);
                        Toast(Resources.GetString(Resource.String.Locations_Deleted), ToastType.Success);

                        StopLoading();
                        Finish();
                    }
                    else
                    {
                        StopLoading();
                        //there was a problem removing the location
                        View vi = this.LayoutInflater.Inflate(Resource.Layout.ToastError, null);
                        Toast(Resources.GetString(Resource.String.Locations_DeleteError), ToastType.Error);
                    }
                }
            }
            catch (Exception)
            {
                // Clears the loading indicator when an exception comes after StartLoading, such as
                // one thrown during the reload.
                StopLoading();
                Toast(Resources.GetString(Resource.String.ThereWasAnError), ToastType.Error);
            }
        }

        /// <summary>
        /// Checks the name before the address and stops at the first failure, so at most one toast
        /// shows; instructions are optional. With both fields empty, only the NameNotValid toast
        /// appears.
        /// </summary>
        private bool Validate(string name, string addr)
        {
            if (string.IsNullOrEmpty(name))
            {
                Toast(Resources.GetString(Resource.String.NameNotValid), ToastType.Error);
                return false;
            }

            if (string.IsNullOrEmpty(addr))
            {
                Toast(Resources.GetString(Resource.String.AddressNotValid), ToastType.Error);
                return false;
            }

            return true;
        }
	}
}

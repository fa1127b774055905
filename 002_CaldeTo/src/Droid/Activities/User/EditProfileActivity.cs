using System;
using System.Globalization;
using Android.App;
using Android.OS;
using Android.Widget;
using CaldeTo.Core.Client.Models;
using CaldeTo.Core.Client.Requests;
using CaldeTo.Core.Helpers;
using Microsoft.AppCenter.Crashes;
using Newtonsoft.Json;

namespace CaldeTo.Droid.Activities.User
{
    /// <summary>
    /// Edit the signed-in user's profile, opened from the side menu and from the birth date dialog
    /// at checkout. The name and birth date go out with the rest of the profile; once the service
    /// saves them the profile is refreshed, so the side menu greets the new name (home, in the bottom
    /// bar, leads back to it).
    /// </summary>
    [Activity(Label = "Syvator ToGo")]
    public class EditProfileActivity : SyvatorActivity
    {
        const string BirthDateFormat = "MM/dd/yyyy";

        public EditProfileActivity()
        {
            ShowTopBar = true;
            ShowProfile = false;
            ShowBottomBar = true;
            ShowBackButton = true;
            BarTitleResource = Resource.String.title_edit_profile;
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            var view = LayoutInflater.Inflate(Resource.Layout.activity_edit_profile, null, false);
            ContentView.AddView(view);

            var firstName = FindViewById<EditText>(Resource.Id.firstName);
            var lastName = FindViewById<EditText>(Resource.Id.lastName);
            var birthDate = FindViewById<EditText>(Resource.Id.birthDate);

            void Fill(MeUser profile)
            {
                firstName.Text = profile.FirstName;
                lastName.Text = profile.LastName;
                birthDate.Text = profile.BirthDate?.ToString(BirthDateFormat, CultureInfo.InvariantCulture);
            }

            Fill(Helper._fenvolixService.CurrentState.Profile);

            FindViewById<Button>(Resource.Id.saveProfileButton).Click += async (sender, e) =>
            {
                try
                {
                    // A copy goes out, so the profile the app holds changes only once the service
                    // has saved it. A birth date that is empty or not in the hinted form goes out
                    // as none.
                    var updated = JsonConvert.DeserializeObject<MeUser>(JsonConvert.SerializeObject(Helper._fenvolixService.CurrentState.Profile));
                    updated.FirstName = firstName.Text.Trim();
                    updated.LastName = lastName.Text.Trim();
                    updated.BirthDate = DateTime.TryParseExact(birthDate.Text.Trim(), BirthDateFormat, CultureInfo.InvariantCulture, DateTimeStyles.None, out var date) ? date : (DateTime?)null;

                    StartLoading();
                    var response = await Helper._fenvolixService.SendAsync<UpdateUserProfileRequest, MeUser>(new UpdateUserProfileRequest(updated));
                    if (response == null || !response.IsSuccessStatusCode || !string.IsNullOrEmpty(response.DeserializedResponse.Error))
                    {
                        StopLoading();
                        Toast(response?.DeserializedResponse?.Error ?? Resources.GetString(Resource.String.General_TryAgain), ToastType.Error);
                        return;
                    }

                    // The screen stays, showing the fields as the service saved them.
                    await Helper._fenvolixService.RefreshStateAndProfile();
                    StopLoading();
                    Fill(Helper._fenvolixService.CurrentState.Profile);
                    Toast(response.DeserializedResponse.Message, ToastType.Success);
                }
                catch (Exception ex)
                {
                    StopLoading();
                    Crashes.TrackError(ex);
                }
            };
        }
    }
}

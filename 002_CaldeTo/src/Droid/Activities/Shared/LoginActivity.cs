using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using CaldeTo.Core.Client.Requests;
using CaldeTo.Core.Helpers;
using Microsoft.AppCenter.Crashes;

namespace CaldeTo.Droid.Activities.Shared
{
    /// <summary>
    /// Sign-in screen for a user without a session (logout comes here). The user name and
    /// password go to the service's token endpoint; once signed in, SplashActivity starts again
    /// and takes the user on. A refused sign-in shows the service's error. It derives from
    /// BaseActivity because SyvatorActivity needs a signed-in profile to be created.
    /// </summary>
    [Activity(Label = "Syvator ToGo")]
    public class LoginActivity : BaseActivity
    {
        private EditText userName;
        private EditText password;
        private Button signInButton;
        private TextView errorText;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.login);

            userName = FindViewById<EditText>(Resource.Id.userName);
            password = FindViewById<EditText>(Resource.Id.password);
            signInButton = FindViewById<Button>(Resource.Id.signInButton);
            errorText = FindViewById<TextView>(Resource.Id.errorText);

            signInButton.Click += async (sender, e) =>
            {
                errorText.Visibility = ViewStates.Gone;
                try
                {
                    // LoginAsync stores the session when the reply has no error; it returns null
                    // when the request itself failed.
                    var response = await Helper._fenvolixService.LoginAsync(new OAuthRequest(userName.Text, password.Text));
                    if (Helper._fenvolixService.IsAuthenticated)
                    {
                        var intent = new Intent(this, typeof(SplashActivity));
                        intent.AddFlags(ActivityFlags.ClearTop);
                        StartActivity(intent);
                        Finish();
                        return;
                    }
                    ShowError(response?.DeserializedResponse?.Error);
                }
                catch (Exception ex)
                {
                    Crashes.TrackError(ex);
                    ShowError(null);
                }
            };
        }

        /// <summary>
        /// Shows the service's error text, or a general message when the reply carried none.
        /// </summary>
        private void ShowError(string error)
        {
            errorText.Text = string.IsNullOrEmpty(error) ? Resources.GetString(Resource.String.sign_in_failed) : error;
            errorText.Visibility = ViewStates.Visible;
        }
    }
}

using System;
using System.Threading.Tasks;
using CaldeTo.Core.Client.Requests;
using CaldeTo.Core.Helpers;
using Google.Android.Material.Snackbar;
using CaldeTo.Droid.Helpers;
using Microsoft.AppCenter.Crashes;

namespace CaldeTo.Droid.Activities
{
    public partial class SyvatorActivity
    {
        /// <summary>
        /// A message with a button, shown for the given milliseconds at the bottom of the screen
        /// (a snackbar, since a toast cannot be tapped). Without a button it is the plain toast of
        /// the given type.
        /// </summary>
        /// <param name="textResource">Resource Id of the message text</param>
        /// <param name="type">Toast type, used when there is no button</param>
        /// <param name="duration">How long the message stays, in milliseconds</param>
        /// <param name="action">The button: its text and what a tap runs</param>
        public void Toast(int textResource, ToastType type, int duration, MessageAction action = null)
        {
            if (action == null)
            {
                Toast(textResource, type);
                return;
            }

            try
            {
                Snackbar.Make(ContentView, Resources.GetString(textResource), duration)
                    .SetAction(Resources.GetString(action.TextResource), async view =>
                    {
                        try
                        {
                            await action.Action(view);
                        }
                        catch (Exception ex)
                        {
                            Crashes.TrackError(ex);
                        }
                    })
                    .Show();
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// Sends a form's request (made by request, so a fault in building it is caught too) and
        /// shows the service's answer as a toast, closing the screen once it is accepted; a refusal
        /// shows the service's error and the screen stays.
        /// </summary>
        protected async Task SendFormAsync<T>(Func<T> request) where T : FenvolixBaseRequest
        {
            try
            {
                var form = request();
                StartLoading();
                var response = await Helper._fenvolixService.SendAsync(form);
                StopLoading();

                if (!response.IsSuccessStatusCode || !string.IsNullOrEmpty(response.DeserializedResponse.Error))
                {
                    Toast(response.DeserializedResponse?.Error ?? Resources.GetString(Resource.String.ErrorSendingGenericMessage), ToastType.Error);
                    return;
                }

                Toast(response.DeserializedResponse.Message, ToastType.Success);
                Finish();
            }
            catch (Exception ex)
            {
                StopLoading();
                Crashes.TrackError(ex);
                Toast(Resource.String.ErrorSendingGenericMessage, ToastType.Error);
            }
        }
    }
}

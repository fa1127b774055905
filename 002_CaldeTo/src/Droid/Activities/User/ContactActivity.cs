using System;
using Android.App;
using Android.OS;
using Android.Widget;
using CaldeTo.Core.Client.Models;
using CaldeTo.Core.Client.Requests;
using CaldeTo.Core.Helpers;

namespace CaldeTo.Droid.Activities.User
{
    /// <summary>
    /// Contact screen, opened from the side menu: a message to the store's support, sent as a
    /// SupportTicket. The service's answer, or its refusal, is shown as a toast.
    /// </summary>
    [Activity(Label = "Syvator ToGo")]
    public class ContactActivity : SyvatorActivity
    {
        /// <summary>
        /// The texts of the TicketType members, in the enum's order.
        /// </summary>
        static readonly int[] TypeTexts =
        {
            Resource.String.ticket_type_general,
            Resource.String.ticket_type_order,
            Resource.String.ticket_type_account,
            Resource.String.ticket_type_items
        };

        TicketType _type = TicketType.General;

        public ContactActivity()
        {
            ShowTopBar = true;
            ShowProfile = false;
            ShowBackButton = true;
            BarTitleResource = Resource.String.title_contact;
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            var view = LayoutInflater.Inflate(Resource.Layout.activity_contact, null, false);
            ContentView.AddView(view);

            var typeLbl = FindViewById<TextView>(Resource.Id.ticketType);
            var orderId = FindViewById<EditText>(Resource.Id.ticketOrderId);
            var email = FindViewById<EditText>(Resource.Id.ticketEmail);
            var subject = FindViewById<EditText>(Resource.Id.ticketSubject);
            var message = FindViewById<EditText>(Resource.Id.ticketMessage);

            typeLbl.SetText(TypeTexts[(int)_type]);
            email.Text = Helper._fenvolixService.CurrentState.Profile.Email;

            typeLbl.Click += (sender, e) =>
            {
                var builder = new AlertDialog.Builder(this);
                builder.SetItems(Array.ConvertAll(TypeTexts, Resources.GetString), (sender2, e2) =>
                {
                    _type = (TicketType)e2.Which;
                    typeLbl.SetText(TypeTexts[e2.Which]);
                });
                builder.Create().Show();
            };

            FindViewById<Button>(Resource.Id.sendTicketButton).Click += async (sender, e) => await SendFormAsync(() =>
            {
                // The store is the one last entered, else the favourite the start screen shows.
                return new CreateSupportTicketRequest(new SupportTicket
                {
                    BusinessId = (Helper.LastSelectedBusiness ?? Helper.FavoriteStore)?.Id,
                    Type = _type,
                    OrderId = orderId.Text.Trim(),
                    Email = email.Text.Trim(),
                    Subject = subject.Text.Trim(),
                    Message = message.Text.Trim()
                });
            });
        }
    }
}

// Stand-in for card.io (Card.IO): the card-scanning screen the app starts for a result. The card
// the camera reads is what the person at the host types (MobileStandIn.Devices.CardReader); leaving
// the screen gives no card.
using Android.App;
using Android.Content;
using Android.OS;
using Android.Widget;

namespace Card.IO
{
    /// <summary>
    /// A scanned card, returned in the result intent.
    /// </summary>
    public class CreditCard : Java.Lang.Object, IParcelable
    {
        public string CardNumber { get; set; }

        public int ExpiryMonth { get; set; }

        public int ExpiryYear { get; set; }

        public string Cvv { get; set; }

        public string PostalCode { get; set; }

        public string CardholderName { get; set; }
    }

    /// <summary>
    /// The card-scanning screen. The intent's extras say which fields must be collected besides
    /// the number; the result intent carries the CreditCard under ExtraScanResult.
    /// </summary>
    public class CardIOActivity : Activity
    {
        public const string ExtraRequireExpiry = "io.card.payment.requireExpiry";

        public const string ExtraRequireCvv = "io.card.payment.requireCVV";

        public const string ExtraRequirePostalCode = "io.card.payment.requirePostalCode";

        public const string ExtraUseCardioLogo = "io.card.payment.useCardIOLogo";

        public const string ExtraScanResult = "io.card.payment.scanResult";

        /// <summary>
        /// card.io's result code for a scanned card.
        /// </summary>
        const int ResultCardInfo = 13274384;

        /// <summary>
        /// The card screen that is open, if any.
        /// </summary>
        internal static CardIOActivity Open { get; private set; }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(new TextView(this) { Text = "Hold card here.\nIt will scan automatically." });
            Open = this;
        }

        protected override void OnDestroy()
        {
            if (Open == this)
            {
                Open = null;
            }
            base.OnDestroy();
        }

        /// <summary>
        /// Returns the card read, keeping of the expiry, security code and postal code only what
        /// the intent asked for, and closes the screen.
        /// </summary>
        internal void Read(string cardNumber, int expiryMonth, int expiryYear, string cvv, string postalCode)
        {
            var card = new CreditCard { CardNumber = cardNumber };
            if (Intent.GetBooleanExtra(ExtraRequireExpiry, false))
            {
                card.ExpiryMonth = expiryMonth;
                card.ExpiryYear = expiryYear;
            }
            if (Intent.GetBooleanExtra(ExtraRequireCvv, false))
            {
                card.Cvv = cvv;
            }
            if (Intent.GetBooleanExtra(ExtraRequirePostalCode, false))
            {
                card.PostalCode = postalCode;
            }
            var data = new Intent();
            data.PutExtra(ExtraScanResult, card);
            SetResult((Result)ResultCardInfo, data);
            Finish();
        }

        /// <summary>
        /// Closes the screen without a card.
        /// </summary>
        internal void Cancel()
        {
            SetResult(Result.Canceled);
            Finish();
        }
    }
}

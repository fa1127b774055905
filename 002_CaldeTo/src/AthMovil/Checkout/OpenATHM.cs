using System.Globalization;
using Android.Content;
using AthMovil.Checkout.Exceptions;
using AthMovil.Checkout.Objects;
using AthMovil.Checkout.Utils;

namespace AthMovil.Checkout
{
    /// <summary>
    /// Hands a purchase to the ATH Movil app, another app on the phone. ATH Movil takes the
    /// payment and returns its result to this app's launcher screen as JSON in the
    /// "paymentResult" extra (see PurchaseReturnedData).
    /// </summary>
    public static class OpenATHM
    {
        /// <summary>
        /// The address ATH Movil's app answers for a payment, and the extras it reads: the
        /// purchase as JSON (JsonUtil.toJson), the cart reference, the payment window in
        /// milliseconds and the package to return to.
        /// </summary>
        const string PaymentUri = "athm://payment";
        const string PurchaseJsonExtra = "purchaseJson";
        const string TimeoutExtra = "timeout";
        const string ReturnPackageExtra = "returnPackage";

        static PurchaseData _savedData;

        /// <summary>
        /// Keeps the purchase for a later ValidateData().
        /// </summary>
        public static void SaveData(PurchaseData purchaseData)
        {
            _savedData = purchaseData;
        }

        /// <summary>
        /// Checks and hands over the purchase kept by SaveData.
        /// </summary>
        public static void ValidateData()
        {
            ValidateData(_savedData);
        }

        /// <summary>
        /// Checks the purchase and opens ATH Movil with it. Throws, with a message for the user,
        /// when the purchase, its context, business token or cart reference is missing, or the
        /// total is not a positive amount.
        /// </summary>
        public static void ValidateData(PurchaseData purchaseData)
        {
            if (purchaseData == null)
            {
                throw new NullPurchaseDataObjectException("There is no purchase to pay.");
            }

            if (purchaseData.Context == null)
            {
                throw new NullApplicationContextException("The purchase has no context to open ATH Movil from.");
            }

            if (string.IsNullOrEmpty(purchaseData.BusinessToken))
            {
                throw new InvalidBusinessTokenException("The store has no ATH Movil business token.");
            }

            if (string.IsNullOrEmpty(purchaseData.CartReferenceId))
            {
                throw new NullCartReferenceIdException("The purchase has no cart reference.");
            }

            if (!decimal.TryParse(purchaseData.Total, NumberStyles.Number, CultureInfo.CurrentCulture, out var total) || total <= 0)
            {
                throw new InvalidPurchaseTotalAmountException("The purchase total must be more than zero.");
            }

            var intent = new Intent(Intent.ActionView, Android.Net.Uri.Parse(PaymentUri));
            intent.PutExtra(PurchaseJsonExtra, JsonUtil.toJson(purchaseData));
            intent.PutExtra(ConstantUtil.CART_REFERENCE_ID_KEY, purchaseData.CartReferenceId);
            intent.PutExtra(TimeoutExtra, purchaseData.Timer);
            intent.PutExtra(ReturnPackageExtra, purchaseData.Context.PackageName);
            purchaseData.Context.StartActivity(intent);
        }
    }
}

namespace AthMovil.Checkout.Utils
{
    /// <summary>
    /// Limits and JSON keys of the ATH Movil checkout. The returned keys match the property names
    /// of PurchaseReturnedData, which the app reads back from the "paymentResult" extra.
    /// </summary>
    public static class ConstantUtil
    {
        /// <summary>
        /// The longest payment window ATH Movil gives the customer: 10 minutes.
        /// </summary>
        public const long MAX_TIMEOUT_MILLISECONDS = 600000;

        public const string PURCHASE_JSON_BUSINESS_TOKEN_KEY = "businessToken";
        public const string PURCHASE_JSON_SUBTOTAL__KEY = "subtotal";
        public const string PURCHASE_JSON_TAX_KEY = "tax";
        public const string PURCHASE_JSON_TOTAL_KEY = "total";
        public const string PAYMENT_JSON_METADATA_1 = "metadata1";
        public const string PAYMENT_JSON_METADATA_2 = "metadata2";
        public const string PURCHASE_JSON_ITEM_LIST_KEY = "items";
        public const string PURCHASE_JSON_ITEM_NAME_KEY = "name";
        public const string PURCHASE_JSON_ITEM_DESCRIPTION_KEY = "description";
        public const string PURCHASE_JSON_ITEM_PRICE_KEY = "price";
        public const string PURCHASE_JSON_ITEM_QUANTITY_KEY = "quantity";

        public const string CART_REFERENCE_ID_KEY = "cartReferenceId";
        public const string RETURNED_JSON_COMPLETION_KEY = "completed";
        public const string RETURNED_JSON_STATUS_KEY = "status";
        public const string RETURNED_JSON_DAILY_TRANSACTION_ID_KEY = "dailyTransactionId";
        public const string RETURNED_JSON_TRANSACTION_REFERENCE_KEY = "transactionReference";
    }
}

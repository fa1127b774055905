/*
 * Holds icon glyphs as one-character string constants, named after the icons. They draw as icons
 * only in a view whose Typeface is the Font Awesome font; in any other font they show as unknown
 * characters.
 */
namespace CaldeTo.Droid.Helpers
{
    /// <summary>
    /// Glyphs of the Font Awesome 4 icon font (asset "FontAwesome.otf"), as text for views whose
    /// Typeface is that font.
    /// </summary>
    public static class FontAwesome
    {
        public const string FABookmark = "\uf02e";
        public const string FACamera = "\uf030";
        /// <summary>
        /// The card-brand glyphs cover the same brands as CreditCardValidator.PaymentType, plus
        /// PayPal.
        /// </summary>
        public const string FACcAmex = "\uf1f3";
        public const string FACcDinersClub = "\uf24c";
        public const string FACcDiscover = "\uf1f2";
        public const string FACcMastercard = "\uf1f1";
        public const string FACcPaypal = "\uf1f4";
        public const string FACcVisa = "\uf1f0";
        public const string FACheck = "\uf00c";
        public const string FACheckCircleO = "\uf05d";
        public const string FAChevronRight = "\uf054";
        public const string FACircle = "\uf111";
        public const string FACreditCard = "\uf09d";
        public const string FAExclamationTriangle = "\uf071";
        public const string FAHeart = "\uf004";
        public const string FAMap = "\uf279";
        public const string FAMapMarker = "\uf041";
        public const string FAMinus = "\uf068";
        public const string FAPhone = "\uf095";
        public const string FAPlus = "\uf067";
        /// <summary>
        /// A plain sort glyph, then ascending and descending pairs for alphabetic and numeric
        /// order.
        /// </summary>
        public const string FASort = "\uf0dc";
        public const string FASortAlphaAsc = "\uf15d";
        public const string FASortAlphaDesc = "\uf15e";
        public const string FASortNumericAsc = "\uf162";
        public const string FASortNumericDesc = "\uf163";
        public const string FAStickyNoteO = "\uf24a";
        public const string FATimes = "\uf00d";
        public const string FATrash = "\uf1f8";
        public const string FAUsers = "\uf0c0";
    }
}

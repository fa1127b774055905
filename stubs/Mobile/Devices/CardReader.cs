// Device side of card.io's card scanning: the host types the card the camera reads. The app never
// imports this namespace.
using Card.IO;

namespace MobileStandIn.Devices
{
    /// <summary>
    /// The camera of an open card-scanning screen.
    /// </summary>
    public static class CardReader
    {
        /// <summary>
        /// Whether a card-scanning screen is open.
        /// </summary>
        public static bool IsOpen => CardIOActivity.Open != null;

        /// <summary>
        /// The camera reads this card; the screen returns it and closes. Returns false when no
        /// card-scanning screen is open.
        /// </summary>
        public static bool Read(string cardNumber, int expiryMonth, int expiryYear, string cvv, string postalCode = null)
        {
            var screen = CardIOActivity.Open;
            screen?.RunOnUiThread(() => screen.Read(cardNumber, expiryMonth, expiryYear, cvv, postalCode));
            return screen != null;
        }

        /// <summary>
        /// Closes the card-scanning screen without a card. Returns false when none is open.
        /// </summary>
        public static bool Cancel()
        {
            var screen = CardIOActivity.Open;
            screen?.RunOnUiThread(() => screen.Cancel());
            return screen != null;
        }
    }
}

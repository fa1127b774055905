using System.Linq;

namespace CaldeTo.Droid.Helpers
{
    /// <summary>
    /// Checks a card number typed by the user. Spaces and dashes in the number are ignored.
    /// </summary>
    public static class CreditCardValidator
    {
        /// <summary>
        /// Card brands told apart by the number's prefix and length. The numeric values are
        /// stored as a card's Brand, so members keep their order.
        /// </summary>
        public enum PaymentType
        {
            Unknown,
            AmericanExpress,
            MasterCard,
            Visa,
            Discover,
            DinersClub
        }

        /// <summary>
        /// True for 12 to 19 digits that pass the Luhn check digit.
        /// </summary>
        public static bool IsValidNumber(string number)
        {
            var digits = Digits(number);

            if (digits == null || digits.Length < 12 || digits.Length > 19)
            {
                return false;
            }

            var sum = 0;
            var doubleIt = false;

            // From the right, every second digit is doubled; a doubled digit over 9 counts as
            // the sum of its digits (x - 9).
            for (var i = digits.Length - 1; i >= 0; i--)
            {
                var d = digits[i] - '0';

                if (doubleIt)
                {
                    d *= 2;

                    if (d > 9)
                    {
                        d -= 9;
                    }
                }

                sum += d;
                doubleIt = !doubleIt;
            }

            return sum % 10 == 0;
        }

        /// <summary>
        /// True when the number belongs to a brand the app takes.
        /// </summary>
        public static bool IsValidCardType(string number)
        {
            return DeterminePaymentType(number) != PaymentType.Unknown;
        }

        /// <summary>
        /// The brand from the prefix and length: American Express 34/37 (15 digits), Visa 4 (13,
        /// 16 or 19), MasterCard 51-55 or 2221-2720 (16), Discover 6011, 644-649 or 65 (16-19),
        /// Diners Club 300-305, 36, 38 or 39 (14-19).
        /// </summary>
        public static PaymentType DeterminePaymentType(string number)
        {
            var digits = Digits(number);

            if (string.IsNullOrEmpty(digits) || digits.Length < 6)
            {
                return PaymentType.Unknown;
            }

            var length = digits.Length;
            var two = int.Parse(digits.Substring(0, 2));
            var three = int.Parse(digits.Substring(0, 3));
            var four = int.Parse(digits.Substring(0, 4));

            if ((two == 34 || two == 37) && length == 15)
            {
                return PaymentType.AmericanExpress;
            }

            if (digits[0] == '4' && (length == 13 || length == 16 || length == 19))
            {
                return PaymentType.Visa;
            }

            if (((two >= 51 && two <= 55) || (four >= 2221 && four <= 2720)) && length == 16)
            {
                return PaymentType.MasterCard;
            }

            if ((four == 6011 || (three >= 644 && three <= 649) || two == 65) && length >= 16 && length <= 19)
            {
                return PaymentType.Discover;
            }

            if (((three >= 300 && three <= 305) || two == 36 || two == 38 || two == 39) && length >= 14 && length <= 19)
            {
                return PaymentType.DinersClub;
            }

            return PaymentType.Unknown;
        }

        /// <summary>
        /// The number without spaces and dashes; null when anything else is not a digit.
        /// </summary>
        static string Digits(string number)
        {
            if (number == null)
            {
                return null;
            }

            var digits = number.Replace(" ", "").Replace("-", "");
            return digits.All(c => c >= '0' && c <= '9') ? digits : null;
        }
    }
}

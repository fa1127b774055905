/*
 * A saved payment option as the client sees it: provider, type and charge settings, card details
 * and status, with expiry handling built from the ExpMonth and ExpYear strings. ExpirationText and
 * ExpirationDate both depend on ExpYear alone, and IsExpired reads ExpirationDate. A card without
 * a year therefore has empty expiry text and never counts as expired.
 */
namespace CaldeTo.Core.Client.Models
{
    using System;

    using CaldeTo.Core.Client.Enums;

    public class UserCard
    {
        public string Id { get; set; }
        public bool HasFreeDelivery { get; set; }
        public PaymentChargeType ChargeType { get; set; }
        public PaymentType Type { get; set; }
        public PaymentProvider Provider { get; set; }
        public PaymentSelector PaymentSelector { get; set; }
        public string PublicToken { get; set; }
        public bool TaxExcluded { get; set; }
        public bool AllowNonFoodProducts { get; set; }
        public string PaymentOptionId { get; set; }
        public string ImageUrl { get; set; }
        public string Brand { get; set; }
        public string CardholderName { get; set; }
        public string NameOnCard { get; set; }
        public string ExpMonth { get; set; }
        public string ExpYear { get; set; }
        public string Fingerprint { get; set; }
        public string Nickname { get; set; }
        public string Last4 { get; set; }

        public string Number { get; set; }

        public string Name { get; set; }
        public CardStatus Status { get; set; }
        public string AddressZip { get; set; }
        public string Cvc { get; set; }

        public string ExpirationText
        {
            get 
            {
                // Month and year are joined as given, so "07" and "29" give "07/29"; a month
                // without a year gives an empty string.
                if (!string.IsNullOrEmpty(this.ExpYear))
                {
                    return this.ExpMonth + "/" + this.ExpYear;
                }

                return "";
            }
        }

        public DateTime ExpirationDate
        {
            get
            {
                if (!string.IsNullOrEmpty(this.ExpYear))
                {
                    // Parses the two strings as year and month and returns the first day of that
                    // month.
                    return new DateTime(Convert.ToInt32(this.ExpYear), Convert.ToInt32(this.ExpMonth), 1);
                }

                // Without a year, returns one month from now. This keeps IsExpired false, because
                // adding a further month still lands after the current time.
                return DateTime.Now.AddMonths(1);
            }
        }

        /// <summary>
        /// Compares against the first of the following month, so a card stays valid through the end
        /// of its expiry month.
        /// </summary>
        public bool IsExpired
        {
            get
            {
                if (this.ExpirationDate.AddMonths(1) <= DateTime.Now)
                {
                    return true;
                }

                return false;
            }
        }

        public bool PassedSecurity { get; set; }

        public CardFundingType Funding { get; set; }
    }
}

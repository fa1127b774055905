/*
 * Carries account data on top of User: contact details, consent flags, ordering permissions,
 * favourites, rewards balance and roles. HasRole answers role questions from the Roles string
 * list, and FormattedPhoneNumber is worked out from PhoneNumber on each read rather than stored.
 */
using CaldeTo.Core.Client.Enums;
using CaldeTo.Core.Client.Helpers;
using System;
using System.Collections.Generic;

namespace CaldeTo.Core.Client.Models
{
    public class MeUser : User
    {
        public LicensePlateType LicensePlateType { get; set; }

        public string Email { get; set; }

        public bool IsBeta { get; set;  }

        public bool CanMakeOrders { get; set;  }

        public bool CheckEBTBalance { get; set; }

        public bool EmailConfirmed { get; set; }

        public bool PhoneNumberConfirmed { get; set; }

        public bool IsTwoFactorEnabled { get; set; }

        public DateTime JoinedAt { get; set; }

        public string PhoneNumber { get; set; }

        public bool IsBirthDateRequired { get; set; }

        public bool HasEditedProfile { get; set; }

        public bool ShowBetaFeatures { get; set; }

        public string FriendCode { get; set; }

        public string EBTCardNumber { get; set; }

        public UserRole Role { get; set; }

        public List<string> Roles { get; set; }

        /// <summary>
        /// Checks only the Roles list and never the Role property. The enum value is turned into
        /// its name and compared with each entry by exact, case-sensitive string equality, so an
        /// entry that differs only in letter case does not match.
        /// </summary>
        public bool HasRole(UserRole role)
        {
            var roleStr = role.ToString();

            // A null Roles list counts as having no roles, so false is returned instead of the
            // loop throwing.
            if (Roles == null)
            {
                return false;
            }

            foreach (var userRole in this.Roles)
            {
                if (userRole == roleStr)
                {
                    return true;
                }
            }

            return false;
        }

        public string ManagedBusinessId { get; set; }

        public string CurrentPassword { get; set; }

        public string Password { get; set; }

        public bool AllowSMS { get; set; }

        public bool AllowEmails { get; set; }

        public bool AllowPush { get; set; }

        /// <summary>
        /// Recomputed on every read, so it follows later changes to PhoneNumber.
        /// </summary>
        public string FormattedPhoneNumber => Formatter.GetFormattedPhoneNumber(PhoneNumber);

        public Language PreferredLanguage { get; set; }

        /// <summary>
        /// Null when no birth date is set, whereas the non-nullable JoinedAt always holds some
        /// value.
        /// </summary>
        public DateTime? BirthDate { get; set; }

        public bool HasActiveDeliveryProfile { get; set; }

        public DeliveryProfile DeliveryProfile { get; set; }

        public bool CanMakeEBTOrders { get; set; }

        public bool CanMakePaypalOrders { get; set; }

        public bool CanMakeBenefitsCardOrders { get; set; }

        public int RewardsBalance { get; set; }

        public string FavStoreId { get; set; }

        public string FavDeliveryLocationId { get; set; }

        public string FavPaymentMethodId { get; set; }

        public UserType Type { get; set; }
    }
}

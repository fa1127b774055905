/*
 * A delivery runner's profile as shown in the client: contact details, status, license data and
 * shirt size, plus two read-only properties that build display text from the stored phone and
 * name.
 */
namespace CaldeTo.Core.Client.Models
{
    using CaldeTo.Core.Client.Enums;
    using CaldeTo.Core.Client.Helpers;

    public class RunnerObject
    {
        public bool IsActive { get; set; }
        public DeliveryProfileStatus Status { get; set; }
        public string Avatar { get; set; }
        public string FirstName { get; set; }
        public Gender Gender { get; set; }
        public string Id { get; set; }
        public string LastName { get; set; }
        public string Email { get; set; }
        public string PhoneNumber { get; set; }

        public string FormattedPhoneNumber
        {
            get
            {
                // Delegates to Formatter.GetFormattedPhoneNumber on every read; nothing is cached.
                return Formatter.GetFormattedPhoneNumber(this.PhoneNumber);
            }
        }

        public string CompleteName
        {
            get
            {
                // Plain concatenation with a space: FirstName "A" with a null LastName gives "A ",
                // and both null give a single space.
                return FirstName + " " + LastName;
            }
        }
        public double DriverCut { get; set; }
        public string GoodConductCert { get; set; }
        public string DriverLicense { get; set; }
        public PhoneType Mobile { get; set; }
        public string NameOnLicense { get; set; }
        public ShirtSize Size { get; set; }
    }
}

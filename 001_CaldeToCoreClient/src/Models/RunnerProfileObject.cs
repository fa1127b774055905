/*
 * A runner profile that carries one CompleteName string instead of separate names, plus its owning
 * user id, activity flag, driver cut, documents, phone type and shirt size.
 */
namespace CaldeTo.Core.Client.Models
{
    using CaldeTo.Core.Client.Enums;

    public class RunnerProfileObject
    {
        public bool isActive { get; set; }
        public string CompleteName { get; set; }
        public string Email { get; set; }
        public string Id { get; set; }
        public string UserId { get; set; }
        public double DriverCut { get; set; }
        public string GoodConductCert { get; set; }
        public string DriverLicense { get; set; }
        public PhoneType Mobile { get; set; }
        public string NameOnLicense { get; set; }
        public ShirtSize Size { get; set; }
    }
}

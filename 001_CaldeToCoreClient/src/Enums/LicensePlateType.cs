/*
 * Plate-ending rules: NotSet 0, EndsOnEven 1, EndsOnOdd 2, Both 3.
 */
namespace CaldeTo.Core.Client.Enums
{ 
    public enum LicensePlateType
    {
        NotSet,
        EndsOnEven,
        EndsOnOdd,
        Both
    }
}

/*
 * Lowercase delivery payment choices, with none last at value 3, not 0.
 */
namespace CaldeTo.Core.Client.Enums
{
    public enum DeliveryPayment
    {
        ath,
        cash,
        athmovil,
		none
    }
}

/*
 * Payment provider choices, with nine members numbered 0 to 8.
 */
namespace CaldeTo.Core.Client.Enums
{
    public enum PaymentProvider
    {
        Stripe,
        PayPal,
        Evertec,
        Accepta,
        MCS,
        MMM,
        Icon,
        Syvator,
        Venmo
    }
}

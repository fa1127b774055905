/*
 * Ways an order can be paid, including cash, cheques, cards, benefit cards, Net30, Net60 and
 * NetDue. The 27 members run from 0 to 26, with NotSelected at 15, so default(PaymentType) is
 * Stripe.
 */
namespace CaldeTo.Core.Client.Enums
{
    public enum PaymentType
    {
        Stripe,
        ATHMovil,
        Cash,
        Other,
        Ebt,
        Paypal,
        Cheque,
        ATH,
        VanillaCard,
        GiftCard,
        MCSMemberBenefitsCard,
        MMMMemberBenefitsCard,
        Accepta,
        Net30,
        Net60,
        NotSelected,
        TripleSBenefitsCard,
        CreditCard,
        CashOnDelivery,
        ATHCash,
        NetDue,
        Visa,
        Benefits,
        CreditOrDebitCard,
        Card,
        CCOnline,
        Family
    }
}

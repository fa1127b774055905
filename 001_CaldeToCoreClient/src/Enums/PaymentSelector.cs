/*
 * Payment choices that mix card kinds, benefit cards, bank transfers, cash on delivery and
 * specific gateways. There are 28 members with implicit values 0 to 27, so inserting one shifts
 * every later value.
 */
namespace CaldeTo.Core.Client.Enums
{
    public enum PaymentSelector
    {
        Credit,
        EBT,
        Debit,
        PinDebit,
        PrePaid,
        GiftCard,
        BenefitsCard,
        ACH,
        P2B,
        CheckOut,
        NoEvertec,
        Evertec,
        MyPos,
        VisaEvertec,
        Invoicing,
        CashOnDeliver,
        Fortress,
        Ath,
        AthMovil,
        AthMovilOld,
        Stripe,
        Ecapd,
        Mitec,
        Bancointernacional,
        BancoDePuertoRico,
        Orientalbank,
        StoreCredit,
        CustomGateway
    }
}

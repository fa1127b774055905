/*
 * Card funding kinds as lowercase names; default(CardFundingType) is credit, not unknown.
 */
namespace CaldeTo.Core.Client.Enums
{
    public enum CardFundingType
    {
        credit,
        debit,
        prepaid,
        unknown
    }
}

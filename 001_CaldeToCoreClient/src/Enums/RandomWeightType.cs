/*
 * Measure units LB, OZ, FOZ, GR, Unit and Foot, numbered 0 to 5.
 */
namespace CaldeTo.Core.Client.Enums
{
    public enum RandomWeightType
    {
        LB,
        OZ,
        FOZ,
        GR,
        Unit,
        Foot
    }
}

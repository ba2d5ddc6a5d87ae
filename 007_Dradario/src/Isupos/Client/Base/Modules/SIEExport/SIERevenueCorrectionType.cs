/*
 * A single member, Rounding, which is 0 and so also the default.
 */
namespace Dradario.Isupos.Client.Base.Modules.SIEExport
{
    public enum SIERevenueCorrectionType
    {
        Rounding = 0
    }
}

/*
 * Lists cardholder verification methods, with Unknown set to -1, outside the range 0 to 3.
 */
namespace LorbeDor.Integration.Baxi.Lib
{
    public enum VerificationMethodEnum
    {
        Unknown = -1,
        PIN = 0,
        Signature = 1,
        NoCVM = 2,
        Loyalty = 3
    }
}

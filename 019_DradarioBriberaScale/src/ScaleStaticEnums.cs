/*
 * Enumerations for weight units, query outcomes and supported scale models; Ok is zero, so a
 * Weight's default Status is Ok.
 */
namespace Dradario.Bribera.Scale
{
    public enum WeightUnitEnum
    {
        Grams = 0,
        Kilograms = 1,
        Tons = 2,
        Hectograms = 3
    }

    public enum WeightStatusEnum
    {
        Ok = 0,
        ScaleNotReady = 1,
        UndefinedError = 2
    }

    public enum ScaleTypes
    {
        Stathmos = 0,
        Itab = 1
    }
}

/*
 * Four run frequencies valued 0 to 3. Daily is 0 and is the default.
 */
namespace Dradario.Isupos.Client.Base.Modules.AutomaticEOD
{
    public enum AutoEODFrequency
    {
        Daily,
        Hourly,
        Per10min,
        Per2Min
    }
}

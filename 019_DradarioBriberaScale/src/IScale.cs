/*
 * Contract for scale drivers: set the serial connection string and timeouts, then GetWeight
 * queries the device, optionally converting the result to another unit.
 */
namespace Dradario.Bribera.Scale
{
    public interface IScale
    {
        string ConnectionString { get; set; }
        short ReadTimeout { get; set; }
        short WriteTimeout { get; set; }
        short QueryTimeout { get; set; }
        short StatusReadTimeout { get; set; }
        Weight GetWeight(WeightUnitEnum desiredUnit);
        Weight GetWeight();
    }
}

/*
 * Contract for a scale simulator that answers weight requests on a serial port until it is
 * stopped.
 */
namespace Dradario.Bribera.Scale
{
    public interface ISimulator
    {
        decimal SimulatedWeight { get; set; }
        WeightUnitEnum WeightUnit { get; set; }
        bool SimulatorRunning { get; set; }

        void Start(string connectionString);
        void Stop();
    }
}

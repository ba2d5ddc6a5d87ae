/*
 * Maps a ScaleTypes value to its simulator; an undefined value returns null, so callers must check
 * the result before calling Start.
 */
using Dradario.Bribera.Scale.Stathmos;
using Dradario.Bribera.Scale.Itab;

namespace Dradario.Bribera.Scale
{
    public class SimulatorFactory
    {
        public static ISimulator Get(ScaleTypes type)
        {
            switch (type)
            {
                case ScaleTypes.Stathmos:
                    return new Stathmos.Simulator();

                case ScaleTypes.Itab:
                    return new Itab.Simulator();

                default:
                    return null;
            }
        }
    }
}

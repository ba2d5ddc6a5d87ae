/*
 * Maps a ScaleTypes value to its driver; any value outside the two defined models yields a driver
 * whose GetWeight methods throw NotImplementedException.
 */
using Dradario.Bribera.Scale.Stathmos;
using Dradario.Bribera.Scale.UnimplementedScale;
using Dradario.Bribera.Scale.Itab;

namespace Dradario.Bribera.Scale
{
    public class ScaleFactory
    {
        public static IScale Get(ScaleTypes type)
        {
            switch (type)
            {
                case ScaleTypes.Stathmos:
                    return new Stathmos.Scale();
                case ScaleTypes.Itab:
                    return new Itab.Scale();
                default:
                    return new UnimplementedScale.Scale();
            }
        }
    }
}

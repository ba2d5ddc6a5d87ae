/*
 * Placeholder driver returned by ScaleFactory for unknown scale types. Its settings are plain
 * properties, and both GetWeight overloads throw NotImplementedException, so any weight request
 * fails at once.
 */
using System;

namespace Dradario.Bribera.Scale.UnimplementedScale
{
    public class Scale : IScale
    {
        public string ConnectionString { get; set; }
        public short ReadTimeout { get; set; }
        public short WriteTimeout { get; set; }
        public short QueryTimeout { get; set; }
        public short StatusReadTimeout { get; set; }

        public Weight GetWeight(WeightUnitEnum desiredUnit)
        {
            throw new NotImplementedException();
        }

        public Weight GetWeight()
        {
            throw new NotImplementedException();
        }
    }
}

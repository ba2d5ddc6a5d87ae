/*
 * Holds control unit records and converts them to and from a compact JSON array.
 */
using FenviFen.Cashier;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Dradario.Isupos.Client.Base.Data.Central
{
    public class ControlUnitInformationCollection
    {
        public ControlUnitInformationCollection()
        {
            ControlUnits = new List<ControlUnitInformation>();
        }

        /// <summary>
        /// Expects a JSON array of control units, the same shape ToJson writes, so the two
        /// round-trip.
        /// </summary>
        public ControlUnitInformationCollection(string json)
        {
            ControlUnits = JsonConvert.DeserializeObject<List<ControlUnitInformation>>(json);
        }

        public List<ControlUnitInformation> ControlUnits { get; set; }

        public string ToJson()
        {
            return JsonConvert.SerializeObject(ControlUnits, Formatting.None);
        }
    }
}

/*
 * Describes a simple discount campaign with its period, quantity, discount and active flag,
 * serialized by name through ISerializable.
 */
using System;
using System.Runtime.Serialization;

namespace Dradario.Isupos.Client.Base.Data.Common
{
    [Serializable]
    public class CampaignEntry : ISerializable
    {
        public CampaignEntry()
        {
        }
        public string Description { get; set; }
        public DateTime Start { get; set; }
        public DateTime Stop { get; set; }
        public decimal Quantity { get; set; }
        public decimal Discount { get; set; }
        public bool Active { get; set; }

        /// <summary>
        /// The keys carry a leading underscore and differ from the property names; the
        /// deserializing constructor must use the same strings.
        /// </summary>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("_description", Description);
            info.AddValue("_start", Start);
            info.AddValue("_stop", Stop);
            info.AddValue("_quantity", Quantity);
            info.AddValue("_discount", Discount);
            info.AddValue("_active", Active);
        }

        /// <summary>
        /// Reads all six keys, and a missing key makes GetValue throw. Each cast expects the stored
        /// type, such as a decimal under _quantity.
        /// </summary>
        public CampaignEntry(SerializationInfo info, StreamingContext ctxt)
        {
            Description = (string)info.GetValue("_description", typeof(string));
            Start = (DateTime)info.GetValue("_start", typeof(DateTime));
            Stop = (DateTime)info.GetValue("_stop", typeof(DateTime));
            Quantity = (decimal)info.GetValue("_quantity", typeof(decimal));
            Discount = (decimal)info.GetValue("_discount", typeof(decimal));
            Active = (bool)info.GetValue("_active", typeof(bool));
        }
    }
}

/*
 * Stores a postal and contact address and serializes it by name through ISerializable, using each
 * property's own name as its key.
 */
using System;
using System.Runtime.Serialization;

namespace Dradario.Isupos.Client.Base.Data.Common
{
    [Serializable]
    public class AddressEntry : ISerializable
    {
        /// <summary>
        /// Every field starts as an empty string, so a new address has no null parts.
        /// </summary>
        public AddressEntry()
        {
            Attention = "";
            AddressLine1 = "";
            AddressLine2 = "";
            Zip = "";
            City = "";
            Country = "";
            Email = "";
            Phone1 = "";
            Phone2 = "";
            Fax = "";
            Cellphone = "";

        }

        public string Attention { get; set; }
        public string AddressLine1 { get; set; }
        public string AddressLine2 { get; set; }
        public string Zip { get; set; }
        public string City { get; set; }
        public string Country { get; set; }
        public string Email { get; set; }
        public string Phone1 { get; set; }
        public string Phone2 { get; set; }
        public string Fax { get; set; }
        public string Cellphone { get; set; }

        /// <summary>
        /// The key names here must match those read by the deserializing constructor; order does
        /// not matter because values are looked up by name.
        /// </summary>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("Attention", Attention);
            info.AddValue("AddressLine1", AddressLine1);
            info.AddValue("AddressLine2", AddressLine2);
            info.AddValue("Zip", Zip);
            info.AddValue("City", City);
            info.AddValue("Country", Country);
            info.AddValue("Email", Email);
            info.AddValue("Phone1", Phone1);
            info.AddValue("Phone2", Phone2);
            info.AddValue("Fax", Fax);
            info.AddValue("Cellphone", Cellphone);
        }

        /// <summary>
        /// Reads all eleven keys unconditionally, and SerializationInfo.GetValue throws a
        /// SerializationException for a missing key. A field stored as null comes back null,
        /// because the empty-string defaults of the parameterless constructor do not run here.
        /// </summary>
        public AddressEntry(SerializationInfo info, StreamingContext ctxt)
        {
            Attention = (string)info.GetValue("Attention", typeof(string));
            AddressLine1 = (string)info.GetValue("AddressLine1", typeof(string));
            AddressLine2 = (string)info.GetValue("AddressLine2", typeof(string));
            Zip = (string)info.GetValue("Zip", typeof(string));
            City = (string)info.GetValue("City", typeof(string));
            Country = (string)info.GetValue("Country", typeof(string));
            Email = (string)info.GetValue("Email", typeof(string));
            Phone1 = (string)info.GetValue("Phone1", typeof(string));
            Phone2 = (string)info.GetValue("Phone2", typeof(string));
            Fax = (string)info.GetValue("Fax", typeof(string));
            Cellphone = (string)info.GetValue("Cellphone", typeof(string));
        }
    }
}

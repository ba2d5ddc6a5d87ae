/*
 * License and user details returned inside GetLicenseInfoResult. A freshly created entry has null
 * strings, false for IntegrationPossible and DateTime.MinValue for SubscriptionValidTo until the
 * service fills them in.
 */
using System;
using System.Runtime.Serialization;

namespace Dradario.Lagerkoll.CentralServiceLibrary
{
    [DataContract]
    public class LicenseInfoEntry
    {
        [DataMember]
        public string CompanyName { get; set; }

        [DataMember]
        public string OrganizationNumber { get; set; }

        [DataMember]
        public string SubscriptionName { get; set; }

        [DataMember]
        public DateTime SubscriptionValidTo { get; set; }
        
        [DataMember]
        public bool IntegrationPossible { get; set; }
        
        [DataMember]
        public string Username { get; set; }
        
        [DataMember]
        public string UserFullname { get; set; }

        [DataMember]
        public string CurrencyCode { get; set; }
    }
}

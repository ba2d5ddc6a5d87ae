/*
 * Defines PosId and OrgNo, the fields inherited by every request, with a Validate that checks both
 * against RegexLib patterns. It also defines the identity request, which adds no fields, and the
 * identity reply, which carries an id, firmware, a numeric type and a licence count.
 */
namespace TeldeLor.Api.ServiceModel.Types
{
    using System;
    using System.Xml.Serialization;

    using TeldeLor.Api.ServiceModel.Utils;

    [Serializable]
    public abstract class XccspRequestBase
    {
        [XmlElement]
        public string PosId;

        [XmlElement]
        public string OrgNo;

        public virtual void Validate()
        {
            // A null value and a pattern mismatch are treated alike. PosId is checked first, so it
            // is the field named when both fields are wrong.
            if (PosId == null || !(RegexLib.PosIdRegex.Match(PosId).Success))
            {
                throw new Exceptions.ValidationException("PosId");
            }

            if (OrgNo == null || !(RegexLib.OrganisationNumberRegex.Match(OrgNo).Success))
            {
                throw new Exceptions.ValidationException("OrgNo");
            }
        }
    }

    [Serializable]
    [XmlRoot("IdentityRequest", Namespace = XccspConstants.Namespace)]
    public class XccspIdentityRequest : XccspRequestBase
    {
    }

    [Serializable]
    [XmlRoot("Identity", Namespace = XccspConstants.Namespace)]
    public class XccspIdentityResponse : XccspResponseBase
    {
        public enum CleanCashTypes
        {
            Unknown = -1,
            TypeA = 0,
            Reserved = 1,
            MultiUser = 2,
            MultiUserC1 = 3,
            MultiUserC1F = 4
        }

        [XmlElement]
        public string Id;

        [XmlElement]
        public string Firmware;

        /// <summary>
        /// Type is a plain int, so values outside the nested enum still deserialize.
        /// </summary>
        [XmlElement]
        public int Type;

        [XmlElement]
        public int InstalledLicenses;
    }
}

namespace TeldeLor.Api.ServiceModel.Types
{
    using System;
    using System.Xml.Serialization;

    /// <summary>
    /// Asks the unit for its identity and status for one organisation number and POS id.
    /// </summary>
    [Serializable]
    [XmlRoot("StatusRequest", Namespace = XccspConstants.Namespace)]
    public class XccspStatusRequest : XccspRequestBase
    {
        public static XccspStatusRequest Create(string organisationNumber, string posId)
        {
            return new XccspStatusRequest { OrgNo = organisationNumber, PosId = posId };
        }
    }

    /// <summary>
    /// The identity fields with the unit's main status (UnitStatus values) and storage status
    /// (StorageStatus values).
    /// </summary>
    [Serializable]
    [XmlRoot("StatusResponse", Namespace = XccspConstants.Namespace)]
    public class XccspStatusResponse : XccspIdentityResponse
    {
        [XmlElement]
        public int MainStatus;

        [XmlElement]
        public int StorageStatus;
    }

    /// <summary>
    /// Answer to a registered receipt: the control code, the unit that made it and the unit's
    /// status after registering.
    /// </summary>
    [Serializable]
    [XmlRoot("RegisterReceiptResponse", Namespace = XccspConstants.Namespace)]
    public class XccspRegisterResult : XccspResponseBase
    {
        [XmlElement]
        public string Code;

        [XmlElement]
        public string UnitId;

        [XmlElement]
        public int UnitMainStatus;

        [XmlElement]
        public int UnitStorageStatus;
    }
}

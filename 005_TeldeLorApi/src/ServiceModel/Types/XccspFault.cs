/*
 * Defines the XML shape of a fault reply and the empty base class that response types derive from.
 * A fault carries a numeric code, a short message and a full message. Create fills the first two
 * from one FaultCodes value, so the code and the short text always agree.
 */
namespace TeldeLor.Api.ServiceModel.Types
{
    using System;
    using System.Xml.Serialization;

    [Serializable]
    public abstract class XccspResponseBase
    {
        protected XccspResponseBase()
        {
        }
    }

    [Serializable]
    [XmlRoot("Fault", Namespace = XccspConstants.Namespace)]
    public class XccspFault : XccspResponseBase
    {
        [XmlElement]
        public int Code;

        [XmlElement]
        public string ShortMessage;

        [XmlElement]
        public string Message;

        public enum FaultCodes
        {
            UnknownRequest = 2,
            InvDataOrParam = 3,
            UnitBusy = 5,
            UnitNotOper = 6,
            RouteNotFound = 7,
            UnitInternalErr = 8,
            LicExceeded = 9,

            ServerBusy = 97,
            ServerIntError = 98,
            NoConnWithUnit = 99
        }

        /// <summary>
        /// For example, FaultCodes.UnitBusy yields Code 5 and ShortMessage "UnitBusy".
        /// </summary>
        public static XccspFault Create(FaultCodes faultCode, string message)
        {
            var result = new XccspFault
                             {
                                 Code = (int)faultCode,
                                 ShortMessage = faultCode.ToString(),
                                 Message = message
                             };

            return result;
        }
    }
}

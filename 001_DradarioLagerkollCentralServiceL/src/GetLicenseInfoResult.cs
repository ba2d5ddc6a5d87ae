/*
 * Result of GetLicenseInfo, wrapping one LicenseInfoEntry that the constructor creates empty, so
 * LicenseInfo starts non-null on a newly built result.
 */
using System.Runtime.Serialization;

namespace Dradario.Lagerkoll.CentralServiceLibrary
{
    [DataContract]
    public class GetLicenseInfoResult : Result
    {
        [DataMember]
        public LicenseInfoEntry LicenseInfo { get; set; }

        public GetLicenseInfoResult()
        {
            this.Status = ResultStatusEnum.Ok;
            this.Message = "";
            this.LicenseInfo = new LicenseInfoEntry();
        }
    }
}

/*
 * Holds what a unit reports about itself: id, type, main and storage status, version, number of
 * installed licenses and a status-code list. For outside callers, the values are set only by the
 * constructor. unitId and version must not be null or ArgumentNullException is thrown, while the
 * code list and the other values are stored as given.
 */
using System;

namespace TeldeLor.Api
{
    public class UnitStatusInformation
    {
        public string Version { get; protected set; }

        public int LicensesInstalled { get; protected set; }

        public string Id { get; protected set; }
        public UnitStatus UnitStatus { get; protected set; }
        public StorageStatus StorageStatus { get; protected set; }

        public UnitType Type
        {
            get; protected set; }

        public string UnitStatusCodeList { get; protected set; }

        public UnitStatusInformation(string unitId, UnitType unitType, UnitStatus unitStatus, StorageStatus storageStatus,
                                      string version, int licensesInstalled, string unitStatusCodeList)
        {
            if (unitId == null)
            {
                throw new ArgumentNullException("unitId");
            }
            if (version == null)
            {
                throw new ArgumentNullException("version");
            }

            Version = version;
            Id = unitId;
            UnitStatus = unitStatus;
            StorageStatus = storageStatus;
            LicensesInstalled = licensesInstalled;
            Type = unitType;
            UnitStatusCodeList = unitStatusCodeList;
        }
    }
}

/*
 * Holds the result of registering a receipt: a code, the unit id, and the unit's main and storage
 * status. Outside code can only read these values, which come from the constructor or from
 * subclasses.
 */
namespace TeldeLor.Api
{
    public class SendReceiptResult
    {
        public string Code { get; protected set; }
        public string UnitId { get; protected set; }
        public UnitStatus UnitMainStatus { get; protected set; }
        public StorageStatus UnitStorageStatus { get; protected set; }

        public SendReceiptResult()
        {
        }

        public SendReceiptResult(string code, string unitId, UnitStatus unitStatus, StorageStatus storageStatus)
        {
            UnitId = unitId;
            Code = code;
            UnitMainStatus = unitStatus;
            UnitStorageStatus = storageStatus;
        }
    }
}

/*
 * Result contracts for the warehouse data entry operations: a list of entry headers, one entry
 * with its byte payload, and the outcome of acquiring an entry, which returns a LockKey string.
 * StoreWarehouseDataEntry and DeleteWarehouseDataEntry take a KeyLock string alongside the entry
 * id. Every class here is a data contract, so its property names are also its wire names.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Dradario.Lagerkoll.CentralServiceLibrary
{
    [DataContractAttribute]
    public class GetWarehouseDataEntryListResult : Result
    {
        public GetWarehouseDataEntryListResult()
        {
            this.Status = ResultStatusEnum.Ok;
            this.Message = "";
            this.WarehouseDataEntryInfoList = new List<WarehouseDataEntryInfo>();
        }

        [DataMember]
        public List<WarehouseDataEntryInfo> WarehouseDataEntryInfoList { get; set; }

    }

    /// <summary>
    /// Header for one entry in a list: its id, who changed it, when it was changed, and its tag,
    /// without the data bytes.
    /// </summary>
    [DataContractAttribute]
    public class WarehouseDataEntryInfo
    {
        [DataMember]
        public int EntryId { get; set; }
        [DataMember]
        public string LastChangedBy { get; set; }
        [DataMember]
        public DateTime LastChangedTime { get; set; }
        [DataMember]
        public string Tag { get; set; }
    }

    [DataContract]
    public class GetWarehouseDataEntryResult : Result
    {
        public GetWarehouseDataEntryResult()
        {
            this.Status = ResultStatusEnum.Ok;
            this.Message = "";
        }

        [DataMember]
        public int EntryId { get; set; }

        [DataMember]
        public int RowType { get; set; }

        [DataMember]
        public byte[] Data { get; set; }

        /// <summary>
        /// Sent as its own member; nothing here computes it from Data, so the two values are set
        /// independently.
        /// </summary>
        [DataMember]
        public int DataLength { get; set; }
        [DataMember]
        public string LastChangedBy { get; set; }

        [DataMember]
        public DateTime LastChangeTime { get; set; }

        [DataMember]
        public string Tag { get; set; }
    }

    [DataContract]
    public class AquireWarehouseDataEntryResult : Result
    {
        public AquireWarehouseDataEntryResult()
        {
            this.Status = ResultStatusEnum.Ok;
            this.Message = "";
        }

        [DataMember]
        public string LockKey { get; set; }

        [DataMember]
        public string LastChangedBy { get; set; }

        [DataMember]
        public DateTime LastChangedTime { get; set; }
    }
}

/*
 * A receipt plus its repurchase receipts; success, extra information and error code are its own
 * properties here, not inherited from Result.
 */
using System.Collections.Generic;

namespace Dradario.Isupos.Client.Base.Data.WebAPI.Receipts
{
    public class ReceiptWithRepurchaseInfoResult
    {
        public Receipt Receipt { get; set; }
        public List<Receipt> RepurchaseReceipts { get; set; }
        public bool Success { get; set; }
        public List<string> ExtraInformation { get; set; }
        public int ErrorCode { get; set; }
    }
}

/*
 * Pairs a file name with an optional next-retry time, a plain data holder with no logic of its
 * own.
 */
using Dradario.Isupos.Client.Base.Data.Receipt;
using Dradario.Isupos.CentralAPI.ReceiptApi;
using log4net;
using Newtonsoft.Json;
using System;

namespace Dradario.Isupos.Client.Base.Modules.ReceiptSender
{
    public class ReceiptQueueInfo
    {
        public string Filename { get; set; }
        public DateTime? NextRetry { get; set; }
    }
}

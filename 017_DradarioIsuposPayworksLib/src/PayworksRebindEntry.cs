using System;

using Dradario.Isupos.PayworksLib.DataModel;

namespace Dradario.Isupos.PayworksLib
{
    /// <summary>
    /// One single binding between a MerchantID and a TerminalID 
    /// </summary>
    public class PayworksRebindEntry
    {
        /// <summary>
        /// The pair of MerchantId and TerminalId below is the binding itself, valid only within the
        /// given Environment.
        /// </summary>
        public String MerchantId { get; set; }
        public String TerminalId { get; set; }
        public PayworksEnvironment Environment { get; set; }
    }
}

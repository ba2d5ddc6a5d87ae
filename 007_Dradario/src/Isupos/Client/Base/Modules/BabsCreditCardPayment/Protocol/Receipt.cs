using System.Collections.Generic;

namespace Dradario.Isupos.Client.Base.Modules.BabsCreditCardPayment.Protocol
{
    /// <summary>
    /// One receipt the card terminal prints (customer, merchant, batch or other), line by line.
    /// </summary>
    public class Receipt
    {
        public ReceiptType Type { get; set; }

        public List<string> Lines { get; } = new List<string>();

        public override string ToString() => string.Join("\n", Lines);
    }
}

/*
 * Models a reader-info result: a status string plus data holding a list of merchants, each given
 * only by an identifier string.
 */
using System.Collections.Generic;

namespace Dradario.Isupos.PayworksLib
{
    public class PayworksMerchantInfo
    {
        public string Identifier { get; set; }
    }

    public class PayworksReaderData
    {
        public List<PayworksMerchantInfo> Merchants { get; set; }
    }

     public class PayworktsReaderInfo
    {
        public string Status { get; set; }
        public PayworksReaderData Data { get; set; }
    }

 
}

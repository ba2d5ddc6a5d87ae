using Dradario.Isupos.Client.Base.Data.Common;
using Dradario.Isupos.Client.Base.Data.Journal;
using Dradario.Isupos.Client.Base.Data.Sales;
using Dradario.Isupos.Client.Base.IO;
using Dradario.Isupos.Client.Base.Support;
using Dradario.Isupos.Client.Base.Utilities;
using Dradario.Isupos.Client.Base.Data.Payments;
using Newtonsoft.Json;
using System;
using System.Xml.Serialization;

namespace Dradario.Isupos.Client.Base.Data.Journal
{
    /// <summary>
    /// Serializable, but has no members.
    /// </summary>
    [Serializable]
    public class TransactionData
    {
        public TransactionData()
        {
        }
    }
}

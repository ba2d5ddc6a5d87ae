/*
 * An empty serializable type with only a parameterless constructor; it holds no data of its own.
 */
using Dradario.Isupos.Client.Base.Data.Common;
using Dradario.Isupos.Client.Base.Data.Journal;
using Newtonsoft.Json;
using System;
using System.Xml.Serialization;

namespace Dradario.Isupos.Client.Base.Data.Journal
{
    [Serializable]
    public class TransactionData
    {
        public TransactionData()
        {
        }
    }
}

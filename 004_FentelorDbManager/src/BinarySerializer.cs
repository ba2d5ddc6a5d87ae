/*
 * Turns serializable objects into byte arrays and back through one shared BinaryFormatter whose
 * binder limits which types deserialization may create. Serialize and Deserialize are independent
 * of each other, but both use the static Formatter, so the binder's type set governs every blob
 * that is read back.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using Dradario.Isupos.Client.Base.Data.Article;
using Dradario.Isupos.Client.Base.Data.CashExchange;
using Dradario.Isupos.Client.Base.Data.Common;
using Dradario.Isupos.Client.Base.Data.WebAPI;

namespace Fentelor.DbManager
{
    public class BinarySerializer
    {
        /// <summary>
        /// Static, so every instance shares this formatter and its binder.
        /// </summary>
        private static readonly BinaryFormatter Formatter = new BinaryFormatter { Binder = new StoredTypesBinder() };

        [System.Obsolete("BinaryFormatter will be removed in newer versions of .NET")]
        public byte[] Serialize(ISerializable toSerialize) 
        {
            using (MemoryStream stream = new MemoryStream())
            {
                Formatter.Serialize(stream, toSerialize);
                // ToArray copies the written bytes, so the returned array stays usable after the
                // stream is disposed.
                return stream.ToArray();
            }
        }
        
        [System.Obsolete("BinaryFormatter will be removed in newer versions of .NET")]
        public T Deserialize<T>(byte[] serialized) 
        {
            using (var stream = new MemoryStream(serialized))
            {
                // The cast throws InvalidCastException when the stream's root object is not a T,
                // even if every type in it passed the binder.
                return (T) Formatter.Deserialize(stream);
            }
        }

        /// <summary>
        /// Admits only the types the stored cash exchange and article blobs hold; a blob naming any
        /// other type is refused with a SerializationException.
        /// </summary>
        private class StoredTypesBinder : SerializationBinder
        {
            /// <summary>
            /// Lookup is by exact Type, so a list type is admitted only for the element types
            /// listed here; List&lt;int&gt;, for example, would be refused.
            /// </summary>
            private static readonly HashSet<Type> StoredTypes = new HashSet<Type>
            {
                typeof(CashExchangeEntry), typeof(CashExchangeEntry.CashExchangeEntryType),
                typeof(ArticleEntry), typeof(ArticleVatType), typeof(ArticleTypeEnum), typeof(VoucherPrinterEnum),
                typeof(VoucherPrintTypeEnum), typeof(ArticleCentralStatusEnum), typeof(TicketTypeEnum), typeof(ArticleGoodsType),
                typeof(List<CampaignEntry>), typeof(CampaignEntry), typeof(List<PriceListEntry>), typeof(PriceListEntry),
                typeof(List<ProductFile>), typeof(ProductFile), typeof(List<string>),
            };

            public override Type BindToType(string assemblyName, string typeName)
            {
                // Type.GetType returns null for a name it cannot resolve, and that case is refused
                // the same way as a type outside the set.
                var type = Type.GetType(typeName + ", " + assemblyName);
                if (type == null || !StoredTypes.Contains(type))
                    throw new SerializationException("Type not allowed in stored data: " + typeName);
                return type;
            }
        }
    }
}

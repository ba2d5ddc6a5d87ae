/*
 * JSON model for a purchase result: an IsSuccess flag plus a list of documents, each with an id, a
 * name and a URL string. Documents stays null when the JSON omits it.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace Dradario.Isupos.Client.Base.Data.Order.v2
{
    public class PurchaseResponse
    {

        [JsonProperty("documents")]
        public List<Document> Documents { get; set; }

        [JsonProperty("isSuccess")]
        public Boolean IsSuccess { get; set; }

    }
    public class Document
    {
        [JsonProperty("documentId")]
        public string DocumentId { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("url")]
        public string Url { get; set; }
    }
}

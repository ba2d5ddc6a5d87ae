/*
 * Serializable record of a product file: its metadata, its URL, and local state in IsDownloaded,
 * LocalFileName and LastDisplayedTime. DateTime fields hold DateTime.MinValue until they are set.
 */
using System;

namespace Dradario.Isupos.Client.Base.Data.WebAPI
{
    [Serializable]
    public class ProductFile
    {
        public string Name { get; set; }
        public string Description { get; set; }
        public DateTime CreatedTime { get; set; }
        public string ContentType { get; set; }
        public bool IsMainFile { get; set; }
        public string URL { get; set; }
        public bool IsDownloaded { get; set; }
        public string LocalFileName { get; set; }
        public string Guid { get; set; }
        public DateTime LastDisplayedTime { get; set; }
    }
}

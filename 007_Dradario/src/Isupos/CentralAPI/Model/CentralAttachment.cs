using FenviFen.WebAPI;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Dradario.Isupos.CentralAPI.Model
{
    /// <summary>
    /// A file the central server sends (an order's document), whole or as one of several chunks of
    /// base64 text; SaveFile writes it to the temp folder and gives its path.
    /// </summary>
    public class CentralAttachment : IBase64Attachment
    {
        public string Filename { get; set; }
        public string Mimetype { get; set; }
        public string Content { get; set; }
        public bool IsChunked { get; set; }
        public int CurrentChunk { get; set; }
        public int ChunksTotal { get; set; }

        public string SaveFile()
        {
            return Write(Filename, Content);
        }

        /// <summary>Joins the chunks in their order and saves the whole file.</summary>
        public static string SaveFile(List<CentralAttachment> chunks)
        {
            var ordered = chunks.OrderBy(c => c.CurrentChunk).ToList();
            return Write(ordered.First().Filename, string.Concat(ordered.Select(c => c.Content)));
        }

        private static string Write(string filename, string base64)
        {
            string path = Path.Combine(Path.GetTempPath(), Path.GetFileName(string.IsNullOrWhiteSpace(filename) ? Guid.NewGuid().ToString("N") : filename));
            File.WriteAllBytes(path, Convert.FromBase64String(base64 ?? ""));
            return path;
        }
    }
}

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Dradario.Isupos.Client.Base;

namespace Dradario.Isupos.Client.CashierUI
{
    /// <summary>
    /// A document of an order fetched from the central service (api/.../attachment/...). A
    /// large document comes in chunks: CurrentChunk of ChunksTotal, each with its part of the
    /// file (Data, base64), and is saved once every chunk is in.
    /// </summary>
    public class CentralAttachment
    {
        public string Filename { get; set; }
        public string Mimetype { get; set; }
        public bool IsChunked { get; set; }
        public int CurrentChunk { get; set; }
        public int ChunksTotal { get; set; }
        public string Data { get; set; }

        /// <summary>Saves the file under the program's cache folder and returns its path.</summary>
        public string SaveFile()
        {
            return Write(Filename, Convert.FromBase64String(Data ?? ""));
        }

        /// <summary>Puts the chunks together in chunk order, saves the file and returns its path.</summary>
        public static string SaveFile(List<CentralAttachment> chunks)
        {
            var ordered = chunks.OrderBy(c => c.CurrentChunk).ToList();
            byte[] content = ordered.SelectMany(c => Convert.FromBase64String(c.Data ?? "")).ToArray();
            return Write(ordered[0].Filename, content);
        }

        private static string Write(string filename, byte[] content)
        {
            string folder = Path.Combine(string.IsNullOrEmpty(Cashier.CommonAppDataPath) ? Path.GetTempPath() : Cashier.CommonAppDataPath, "cache", "central");
            Directory.CreateDirectory(folder);
            // Only the file's own name is used, so a name from the server cannot point elsewhere.
            string path = Path.Combine(folder, Path.GetFileName(string.IsNullOrWhiteSpace(filename) ? "document" : filename));
            File.WriteAllBytes(path, content);
            return path;
        }
    }

    /// <summary>
    /// How a fetched order document is handed on. The value is also the chunk a download starts
    /// at, so it is a plain number.
    /// </summary>
    public static class ClientPrintType
    {
        public const int PRINT_WITHOUT_DIALOG = 0;
    }
}

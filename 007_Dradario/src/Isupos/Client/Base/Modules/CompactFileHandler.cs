using System;
using System.IO;
using System.IO.Compression;
using System.Reflection;
using System.Text;
using Dradario.Isupos.CentralAPI;
using log4net;

namespace Dradario.Isupos.Client.Base.Modules
{
    /// <summary>
    /// Small helper class in case data instances should be stored on disk i a compact way (zip)
    /// </summary>
    public class CompactFileHandler<T>
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Stores an instance of an object to disk. Will replace current file.
        /// </summary>
        /// <param name="filePath">Path to file</param>
        /// <param name="obj">Object to store</param>
        public void Save(string filePath, T obj)
        {
            try
            {
                // The object is serialized to JSON, gzip-compressed with a length prefix, and the
                // file is overwritten. Failures are logged only, so the caller is not told when a
                // save fails.
                File.WriteAllBytes(filePath, CompressString(Util.ToJson(obj)));
            }
            catch (Exception e)
            {
                log.Error(e);
            }
        }

        /// <summary>
        /// Loads a fom disk zipped file
        /// </summary>
        /// <returns>Instance of loaded object or NULL if un-succesfull.</returns>
        /// <param name="filePath">Path to file</param>
        public T Load(string filePath)
        {
            if (File.Exists(filePath))
            {
                try
                {
                    // An unreadable or corrupt file is logged and falls through to default(T).
                    return Util.ToObjet<T>(DecompressString(File.ReadAllBytes(filePath)));
                }
                catch (Exception e)
                {
                    log.Error("Unable to load file: " + filePath, e);
                }
            }

            // No file or unable to read - return default (null)
            return default(T);
        }

        /// <summary>
        /// The layout is 4 bytes holding the uncompressed UTF-8 length, followed by the gzip data.
        /// For example, "abc" gives a prefix of 3. BitConverter uses machine byte order, so the
        /// file must be read on a platform with the same endianness.
        /// </summary>
        private byte[] CompressString(string text)
        {
            byte[] buffer = Encoding.UTF8.GetBytes(text);
            MemoryStream ms = new MemoryStream();
            // leaveOpen is true so that the memory stream stays readable after the gzip stream is
            // disposed. Disposing the gzip stream is what flushes the final compressed block.
            using (GZipStream zip = new GZipStream(ms, CompressionMode.Compress, true))
            {
                zip.Write(buffer, 0, buffer.Length);
            }

            ms.Position = 0;
            byte[] compressed = new byte[ms.Length];
            ms.Read(compressed, 0, compressed.Length);

            byte[] gzBuffer = new byte[compressed.Length + 4];
            System.Buffer.BlockCopy(compressed, 0, gzBuffer, 4, compressed.Length);
            System.Buffer.BlockCopy(BitConverter.GetBytes(buffer.Length), 0, gzBuffer, 0, 4);
            return gzBuffer;
        }
       
        private String DecompressString(byte[] gZipBuffer)
        {
            using (var memStream = new MemoryStream())
            {
                // The first 4 bytes give the expected decompressed size, which DecompressString
                // relies on to size the output buffer.
                int dataLength = BitConverter.ToInt32(gZipBuffer, 0);
                // The length prefix is skipped, so only the gzip payload reaches the decompressor.
                memStream.Write(gZipBuffer, 4, gZipBuffer.Length - 4);

                var buffer = new byte[dataLength];

                memStream.Position = 0;
                using (var gZipStream = new GZipStream(memStream, CompressionMode.Decompress))
                {
                    int total = 0;
                    int read;
                    while (total < buffer.Length && (read = gZipStream.Read(buffer, total, buffer.Length - total)) > 0)
                    {
                        total += read;
                    }
                }

                return Encoding.UTF8.GetString(buffer);
            }
        }
    }
}

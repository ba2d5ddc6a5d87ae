/*
 * Builds a tamper check for any serializable object. The object is serialized with
 * BinaryFormatter, the serialized bytes of a fixed pepper string are appended, and the result is
 * MD5-hashed into an uppercase hex string. The pepper bytes are built once and cached in a static
 * field. VerifyChecksum recomputes the hash and compares it, ignoring case.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;

namespace Dradario.Isupos.Client.Base.Modules.DataBackup
{
    public class DataChecksum
    {
        private readonly static string _peppar = "CHECKSUM_PEPPER_PLACEHOLDER";
        private static byte[] _huchu = null;
        /// <summary>
        /// Serializes the pepper on first use and then reuses that array, so every checksum appends
        /// the same bytes.
        /// </summary>
        private static byte[] Huchu
        {
            get
            {
                if (_huchu == null)
                {
                    _huchu = ObjectToByte(_peppar);
                }
                return _huchu;
            }
        }

        public static string GetChecksum(object obj)
        {
            var bytes = ObjectToByte(obj);
            // Reading Huchu here also fills _huchu, and the loop below reads the field directly,
            // so this line must run first. A null obj gives null bytes, and bytes.Length then
            // throws.
            var data = new byte[bytes.Length + DataChecksum.Huchu.Length];
            for (var i = 0; i < bytes.Length; i++)
            {
                data[i] = bytes[i];
            }
            for (var i = 0; i < _huchu.Length; i++)
            {
                data[bytes.Length + i] = _huchu[i];
            }
            return CalcChecksum(data);
        }
        public static bool VerifyChecksum(object obj, string checksum)
        {
            // Rejects null input before GetChecksum can throw on it. An empty checksum also counts
            // as a mismatch.
            if (obj == null || string.IsNullOrEmpty(checksum))
            {
                return false;
            }
            var expected = GetChecksum(obj);
            // A null hash from CalcChecksum gives false. The comparison ignores case, so a stored
            // "0a…" matches the computed "0A…".
            return expected != null && string.Equals(expected, checksum, StringComparison.OrdinalIgnoreCase);
        }

        private static byte[] ObjectToByte(object obj)
        {
            if (obj == null) return null;
            BinaryFormatter bf = new BinaryFormatter();
            using (MemoryStream ms = new MemoryStream())
            {
                // BinaryFormatter throws SerializationException if any object in the graph is not
                // marked serializable.
                bf.Serialize(ms, obj);
                return ms.ToArray();
            }
        }
        private static string CalcChecksum(byte[] data)
        {
            MD5CryptoServiceProvider oMd5 = new MD5CryptoServiceProvider();
            try
            {
                byte[] hash = oMd5.ComputeHash(data);
                StringBuilder buff = new StringBuilder();
                for (int i = 0; i < hash.Length; i++)
                {
                    // "X2" writes each byte as two uppercase hex digits (10 becomes "0A"), so the
                    // 16-byte MD5 hash gives 32 characters.
                    buff.Append(hash[i].ToString("X2"));
                }
                return buff.ToString();
            }
            catch
            {
                // Any hashing failure returns null instead of throwing; VerifyChecksum then treats
                // the check as failed.
                return null;
            }
        }
   }
}

/*
 * Packs client and company details into one encrypted string and unpacks them again.
 * ToBase64String writes each property as "tag:base64(value)", joins the entries with commas,
 * Base64-encodes the whole line and encrypts it with AES under a key derived from the shared
 * secret and salt. The string constructor reverses these steps and sets properties by tag. Because
 * each value is Base64, the ':' and ',' separators never occur inside a field.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace FenviFen.WebAPI
{
    public class ClientInfo
    {
        public string ClientID { get; set; }
        public string ClientVersion { get; set; }
        public string CashierNumber { get; set; }
        public string CompanyOrgNr { get; set; }
        public string CompanyName { get; set; }
        public string LicenseKey { get; set; }
        public string PosSerialNumber { get; set; }
        public bool IsDemo { get; set; }
        /// <summary>
        /// Secret from which both directions derive the AES key. Strings can be read only by code
        /// holding the same value and salt.
        /// </summary>
        private readonly string sharedKey = "{SHARED-KEY-PLACEHOLDER}";

        public ClientInfo()
        {

        }

        /// <summary>
        /// Reverses ToBase64String. Bad Base64, a wrong key, a malformed "tag:value" pair or a
        /// non-numeric tag all end in one generic exception, and the original cause is dropped.
        /// </summary>
        public ClientInfo(string base64String)
        {            
            try
            {
                var infoString = f64(Crypto.DecryptStringAES(base64String, sharedKey));
                var tokens = infoString.Split(',');
                foreach (var token in tokens)
                {                    
                    var parts = token.Split(':');

                    // Tag numbers with no matching case are skipped, and their fields stay unset.
                    switch ((ClientInfoToken)Convert.ToInt32(parts[0]))
                    {
                        case ClientInfoToken.CashierNumber:
                            this.CashierNumber = f64(parts[1]);
                            break;
                        case ClientInfoToken.ClientID:
                            this.ClientID = f64(parts[1]);
                            break;
                        case ClientInfoToken.ClientVersion:
                            this.ClientVersion = f64(parts[1]);
                            break;
                        case ClientInfoToken.CompanyName:
                            this.CompanyName = f64(parts[1]);
                            break;
                        case ClientInfoToken.CompanyOrgNr:
                            this.CompanyOrgNr = f64(parts[1]);
                            break;
                        case ClientInfoToken.IsDemo:
                            // Pairs with IsDemo.ToString(), which writes "True" or "False".
                            this.IsDemo = Convert.ToBoolean(f64(parts[1]));
                            break;
                        case ClientInfoToken.LicenseKey:
                            this.LicenseKey = f64(parts[1]);
                            break;
                        case ClientInfoToken.PosSerialNumber:
                            this.PosSerialNumber = f64(parts[1]);
                            break;
                    }
                }

                Console.WriteLine(infoString);
            }
            catch
            {
                throw new Exception("Invalid ClientInfo String");
            }

        }

        /// <summary>
        /// Every string property must be non-null, because t64 passes it to Encoding.UTF8.GetBytes,
        /// which throws on null. Example entry: ClientID "A" becomes "1:QQ==".
        /// </summary>
        public string ToBase64String()
        {
            StringBuilder sb = new StringBuilder();

            //ClientID:MobileApi1,ClientVersion:1.0
            sb.AppendFormat("{0}:{1}", (int)ClientInfoToken.ClientID, t64(this.ClientID));
            sb.Append(",");
            sb.AppendFormat("{0}:{1}", (int)ClientInfoToken.ClientVersion, t64(this.ClientVersion));
            sb.Append(",");
            sb.AppendFormat("{0}:{1}", (int)ClientInfoToken.CashierNumber, t64(this.CashierNumber));
            sb.Append(",");
            sb.AppendFormat("{0}:{1}", (int)ClientInfoToken.CompanyOrgNr, t64(this.CompanyOrgNr));
            sb.Append(",");
            sb.AppendFormat("{0}:{1}", (int)ClientInfoToken.CompanyName, t64(this.CompanyName));
            sb.Append(",");
            sb.AppendFormat("{0}:{1}", (int)ClientInfoToken.LicenseKey, t64(this.LicenseKey));
            sb.Append(",");
            sb.AppendFormat("{0}:{1}", (int)ClientInfoToken.PosSerialNumber, t64(this.PosSerialNumber));
            sb.Append(",");
            sb.AppendFormat("{0}:{1}", (int)ClientInfoToken.IsDemo, t64(this.IsDemo.ToString()));

            var val = Crypto.EncryptStringAES(t64(sb.ToString()), sharedKey);

            return val;
        }

        private string t64(string s)
        {
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(s));
        }

        private string f64(string s)
        {
            return Encoding.UTF8.GetString(Convert.FromBase64String(s));
        }

        private class Crypto
        {
            private static byte[] _salt = System.Text.Encoding.ASCII.GetBytes("{SALT-PLACEHOLDER}");
            public Crypto()
            {

            }
            /// <summary>
            /// Output is Base64 of a 4-byte IV length, the IV, then the ciphertext. The IV is
            /// generated fresh on each call, so the same input encrypts differently each time.
            /// </summary>
            public static string EncryptStringAES(string plainText, string sharedSecret)
            {
                if (string.IsNullOrEmpty(plainText))
                {
                    throw new ArgumentNullException("plainText");
                }
                if (string.IsNullOrEmpty(sharedSecret))
                {
                    throw new ArgumentNullException("sharedSecret");
                }

                string outStr = null;                       // Encrypted string to return
                RijndaelManaged aesAlg = null;              // RijndaelManaged object used to encrypt the data.

                try
                {
                    // generate the key from the shared secret and the salt
                    Rfc2898DeriveBytes key = new Rfc2898DeriveBytes(sharedSecret, _salt);

                    // Create a RijndaelManaged object
                    aesAlg = new RijndaelManaged();
                    // The key is derived from the secret and salt with PBKDF2 (Rfc2898DeriveBytes)
                    // and sized to the algorithm's default key length.
                    aesAlg.Key = key.GetBytes(aesAlg.KeySize / 8);

                    // Create an encryptor to perform the stream transform.
                    ICryptoTransform encryptor = aesAlg.CreateEncryptor(aesAlg.Key, aesAlg.IV);

                    // Create the streams used for encryption.
                    using (MemoryStream msEncrypt = new MemoryStream())
                    {
                        // prepend the IV
                        msEncrypt.Write(BitConverter.GetBytes(aesAlg.IV.Length), 0, sizeof(int));
                        // The length prefix uses BitConverter's byte order, so both ends must
                        // share the same endianness.
                        msEncrypt.Write(aesAlg.IV, 0, aesAlg.IV.Length);
                        using (CryptoStream csEncrypt = new CryptoStream(msEncrypt, encryptor, CryptoStreamMode.Write))
                        {
                            using (StreamWriter swEncrypt = new StreamWriter(csEncrypt))
                            {

                                //Write all data to the stream.
                                swEncrypt.Write(plainText);
                            }
                        }
                        // Read only after the CryptoStream is disposed, because disposal writes
                        // the final padded block. ToArray still works on the closed MemoryStream.
                        outStr = Convert.ToBase64String(msEncrypt.ToArray());
                    }
                }
                finally
                {
                    // Clear the RijndaelManaged object.
                    if (aesAlg != null)
                        aesAlg.Clear();
                }

                // Return the encrypted bytes from the memory stream.
                return outStr;

            }

            /// <summary>
            /// Must use the same secret and salt as EncryptStringAES. A different key usually fails
            /// at padding removal and throws.
            /// </summary>
            public static string DecryptStringAES(string cipherText, string sharedSecret)
            {
                if (string.IsNullOrEmpty(cipherText))
                    throw new ArgumentNullException("cipherText");
                if (string.IsNullOrEmpty(sharedSecret))
                    throw new ArgumentNullException("sharedSecret");

                // Declare the RijndaelManaged object
                // used to decrypt the data.
                RijndaelManaged aesAlg = null;

                // Declare the string used to hold
                // the decrypted text.
                string plaintext = null;

                try
                {
                    // generate the key from the shared secret and the salt
                    Rfc2898DeriveBytes key = new Rfc2898DeriveBytes(sharedSecret, _salt);

                    // Create the streams used for decryption.                
                    using (MemoryStream msDecrypt = new MemoryStream(Convert.FromBase64String(cipherText)))
                    {
                        // Create a RijndaelManaged object
                        // with the specified key and IV.
                        aesAlg = new RijndaelManaged();
                        aesAlg.Key = key.GetBytes(aesAlg.KeySize / 8);
                        // Get the initialization vector from the encrypted stream
                        aesAlg.IV = ReadByteArray(msDecrypt);
                        // Create a decrytor to perform the stream transform.
                        ICryptoTransform decryptor = aesAlg.CreateDecryptor(aesAlg.Key, aesAlg.IV);
                        using (CryptoStream csDecrypt = new CryptoStream(msDecrypt, decryptor, CryptoStreamMode.Read))
                        {
                            using (StreamReader srDecrypt = new StreamReader(csDecrypt))

                                // Read the decrypted bytes from the decrypting stream
                                // and place them in a string.
                                plaintext = srDecrypt.ReadToEnd();
                        }
                    }
                }
                finally
                {
                    // Clear the RijndaelManaged object.
                    if (aesAlg != null)
                        aesAlg.Clear();
                }

                return plaintext;
            }

            /// <summary>
            /// Reads the 4-byte length prefix and then exactly that many bytes, which leaves the
            /// stream positioned at the ciphertext. It throws when the stream is too short.
            /// </summary>
            private static byte[] ReadByteArray(Stream s)
            {
                byte[] rawLength = new byte[sizeof(int)];
                if (s.Read(rawLength, 0, rawLength.Length) != rawLength.Length)
                {
                    throw new SystemException("Stream did not contain properly formatted byte array");
                }

                byte[] buffer = new byte[BitConverter.ToInt32(rawLength, 0)];
                if (s.Read(buffer, 0, buffer.Length) != buffer.Length)
                {
                    throw new SystemException("Did not read byte array properly");
                }

                return buffer;
            }
        }

        /// <summary>
        /// Numeric tags written in front of each field. Changing a value makes strings produced
        /// with the old numbers unreadable.
        /// </summary>
        private enum ClientInfoToken
        {
            CashierNumber = 0,
            ClientID = 1,
            ClientVersion,
            CompanyOrgNr,
            CompanyName,
            LicenseKey,
            PosSerialNumber,
            IsDemo
        }
    }
}

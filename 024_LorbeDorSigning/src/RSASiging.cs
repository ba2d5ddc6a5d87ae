/*
 * Produces an RSA PKCS#1 signature over the SHA-1 hash of a string's UTF-8 bytes. Sign decrypts
 * the stored key text through TDI.Dec, which reads the shared Key field. It loads the resulting
 * XML key parameters into a provider and returns the Base64 hash, the Base64 signature and PEM's
 * version label together in a SignHash.
 */
using System;
using System.Text;
using System.Security.Cryptography;

namespace LorbeDor.Signing
{
    public class RSASiging
    {
        protected internal static string Key = "KEY_PLACEHOLDER";

        public static SignHash Sign(string stringToSign)
        {
            SignHash result = new SignHash();

            CspParameters cspParams = new CspParameters();
            cspParams.KeyContainerName = null;
            // signs the string using RSA and the SHA1 hashing algorithm
            using (RSACryptoServiceProvider provider = new RSACryptoServiceProvider(cspParams))
            {
                string rsaParams = TDI.Dec(PEM.PrivateKey);

                provider.FromXmlString(rsaParams);
                RSAPKCS1SignatureFormatter formatter = new RSAPKCS1SignatureFormatter(provider);
                // The formatter's hash name must match the algorithm that computes the digest
                // below, because CreateSignature signs the precomputed 20-byte SHA-1 digest rather
                // than the raw string.
                formatter.SetHashAlgorithm("SHA1");
                SHA1Managed sha = new SHA1Managed();
                byte[] hash = sha.ComputeHash(new UTF8Encoding().GetBytes(stringToSign));
                byte[] sig = formatter.CreateSignature(hash);
                result.HashString = Convert.ToBase64String(hash);
                result.SignedHash = Convert.ToBase64String(sig);
                result.KeyVersion = PEM.Version;
            }

            return result;
            
        }

    }


    public class SignHash
    {
        /// <summary>
        /// Setters are internal, so only code in this assembly fills these values.
        /// </summary>
        public string HashString { get; internal set; }
        public string SignedHash { get; internal set; }
        public string KeyVersion { get; internal set; }
    }

}

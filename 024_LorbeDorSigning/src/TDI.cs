/*
 * Encrypts and decrypts UTF-8 strings with Triple DES and exchanges the ciphertext as Base64. Both
 * directions build their cipher from RSASiging.Key through CreateDes, so text only round-trips
 * when the same Key value is used. Either method returns an empty string when any step throws.
 */
using System;
using System.Text;
using System.Security.Cryptography;

namespace LorbeDor.Signing
{
    class TDI
    {

        private static readonly Encoding Encoder = Encoding.UTF8;

        internal static string Enc(string plainText)
        {
            try 
	        {	        
		        ICryptoTransform transform = CreateDes(RSASiging.Key).CreateEncryptor();
                byte[] data = Encoding.UTF8.GetBytes(plainText);
                return Convert.ToBase64String(transform.TransformFinalBlock(data, 0, data.Length));
	        }
	        catch 
	        {
                return "";
	        }
        }

        internal static string Dec(string cypherText)
        {
            try
            {
                ICryptoTransform transform = CreateDes(RSASiging.Key).CreateDecryptor();
                // Invalid Base64 throws here, and a padding mismatch from a different key throws
                // on the next line; both land in the catch.
                byte[] data = Convert.FromBase64String(cypherText);
                byte[] final = transform.TransformFinalBlock(data, 0, data.Length);
                return Encoding.UTF8.GetString(final);
            }
            catch
            {
                return "";
            }
        }

        private static TripleDES CreateDes(string key)
        {
            MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
            TripleDES des = new TripleDESCryptoServiceProvider();
            // MD5 yields a 16-byte digest, a key length Triple DES accepts, so a key string of any
            // length maps to a key of that fixed size.
            byte[] desKey = md5.ComputeHash(Encoding.UTF8.GetBytes(key));
            des.Key = desKey;
            des.IV = new byte[des.BlockSize / 8];
            des.Padding = PaddingMode.PKCS7;
            des.Mode = CipherMode.ECB;
            return des;
        }
    }
}

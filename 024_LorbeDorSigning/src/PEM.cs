/*
 * Holds the key version label and the encrypted RSA key text that signing decrypts and loads.
 */
namespace LorbeDor.Signing
{
    class PEM
    {
        internal static readonly string Version = "v1.0_Release";
        internal static readonly string PrivateKey = "ENCRYPTED_PRIVATE_KEY_PLACEHOLDER";
    }
}

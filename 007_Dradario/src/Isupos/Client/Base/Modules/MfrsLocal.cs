using LorbeDor.Signing;

namespace Dradario.Isupos.Client.Base.Modules
{
    /// <summary>
    /// Interface for signing of input with a RSA public key
    /// </summary>
    public class MfrsLocal : RSASiging
    {
        /// <summary>
        /// Updates the key
        /// </summary>
        /// <param name="id">New variable/key text</param>
        public static void Update(string id)
        {
            // Key is static, so the new value affects every user of this class in the process.
            Key = id;
        }

    };
}

/*
 * Turns objects into byte arrays and back, using one BinaryFormatter shared across all instances.
 * Serialize writes the object into a memory stream and returns its bytes. Deserialize reads from
 * the given bytes and casts the result to T.
 */
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;

namespace Dradario.Isupos.Client.EsentDatastore
{
    /// <summary>
    /// Serializer and Deserializer for .NET Generics
    /// </summary>
    public class BinarySerializer
    {
        private static readonly BinaryFormatter Formatter = new BinaryFormatter();

        public byte[] Serialize(object toSerialize)
        {

            using (MemoryStream memoryStream = new MemoryStream())
            {
                Formatter.Serialize(memoryStream, toSerialize);
                return memoryStream.ToArray();
            }
        }

        public T Deserialize<T>(byte[] serialized)
        {
            using (MemoryStream memoryStream = new MemoryStream(serialized))
            {
                // The cast throws InvalidCastException when the stored object is not a T.
                return (T)Formatter.Deserialize(memoryStream);
            }
        }
    }
}

using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

namespace Fentelor.DbManager
{
    /// <summary>
    /// Turns objects into the byte blobs stored in the Data columns and back; one formatter is
    /// shared by all instances.
    /// </summary>
    public class BinarySerializer
    {
        private static readonly BinaryFormatter Formatter = new BinaryFormatter();

        [System.Obsolete("BinaryFormatter will be removed in newer versions of .NET")]
        public byte[] Serialize(ISerializable toSerialize) 
        {
            using (MemoryStream stream = new MemoryStream())
            {
                Formatter.Serialize(stream, toSerialize);
                return stream.ToArray();
            }
        }
        
        [System.Obsolete("BinaryFormatter will be removed in newer versions of .NET")]
        public T Deserialize<T>(byte[] serialized) 
        {
            using (var stream = new MemoryStream(serialized))
            {
                // The cast throws InvalidCastException when the blob holds some other type than T.
                return (T) Formatter.Deserialize(stream);
            }
        }
    }
}

/*
 * Encodes and decodes the application messages of the terminal link and maps them to and from the
 * Transaction classes. ECRData pairs a wire type code with a value: it picks the code from the
 * runtime type when sending and rebuilds the value from bytes when receiving. ECRMessage keeps
 * fields by name. Build writes them in dictionary enumeration order, and Parse accepts them in any
 * order. FromTransaction and ToResponse use reflection, so a property name is the field name on
 * the wire.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;

namespace Belrirex.Connect2T
{
    /// <summary>
    /// One typed value of a message field.
    /// </summary>
    public class ECRData
    {
        public enum Types : byte
        {
            Integer = 1,
            String = 2,
            Char = 3,
            Boolean = 4,
            BinaryData = 5,
            StringList = 6,
            StringMapList = 7
        }

        public Types Type { get; private set; }
        public object Value { get; private set; }

        public ECRData(Types type, object value)
        {
            Type = type;
            Value = value;
        }

        internal static ECRData From(object value)
        {
            // Enums travel as their number, e.g. NetworkProcedure.SEND becomes Integer 2, and
            // decode back as a plain int.
            if (value is int || value is Enum) return new ECRData(Types.Integer, Convert.ToInt32(value));
            if (value is string) return new ECRData(Types.String, value);
            if (value is char) return new ECRData(Types.Char, value);
            if (value is bool) return new ECRData(Types.Boolean, value);
            if (value is byte[]) return new ECRData(Types.BinaryData, value);
            if (value is IEnumerable<StringMap>) return new ECRData(Types.StringMapList, value);
            if (value is IEnumerable<string>) return new ECRData(Types.StringList, value);
            // Callers must not pass null, since value.GetType() would throw; FromTransaction skips
            // null properties before calling this.
            throw new ArgumentException("Unsupported field value " + value.GetType().Name);
        }

        /// <summary>
        /// A list item containing one of these separators comes back split into extra items after
        /// Decode.
        /// </summary>
        private const char RecordSeparator = '\u001E';
        private const char UnitSeparator = '\u001F';

        internal byte[] Encode()
        {
            switch (Type)
            {
                // Integers go as decimal ASCII text, e.g. 1250 becomes the four bytes "1250", not
                // a binary int.
                case Types.Integer: return Encoding.ASCII.GetBytes(Convert.ToInt32(Value).ToString());
                // Decode treats any text other than "1" as false.
                case Types.Boolean: return new byte[] { (byte)((bool)Value ? '1' : '0') };
                case Types.BinaryData: return (byte[])Value;
                case Types.StringList: return Encoding.UTF8.GetBytes(string.Join(RecordSeparator.ToString(), (IEnumerable<string>)Value));
                case Types.StringMapList:
                    return Encoding.UTF8.GetBytes(string.Join(RecordSeparator.ToString(),
                        ((IEnumerable<StringMap>)Value).Select(m => m.key + UnitSeparator + m.value)));
                default: return Encoding.UTF8.GetBytes(Value.ToString());
            }
        }

        internal static ECRData Decode(Types type, byte[] b)
        {
            // Only BinaryData is kept as raw bytes; every other type is first decoded as UTF-8
            // text.
            string s = type == Types.BinaryData ? null : Encoding.UTF8.GetString(b);
            switch (type)
            {
                case Types.Integer: return new ECRData(type, int.Parse(s));
                case Types.Char: return new ECRData(type, s[0]);
                case Types.Boolean: return new ECRData(type, s == "1");
                case Types.BinaryData: return new ECRData(type, b);
                case Types.StringList:
                    // Empty text gives an empty list rather than a list holding one empty string,
                    // which Split would return.
                    return new ECRData(type, s.Length == 0 ? new List<string>() : s.Split(RecordSeparator).ToList());
                case Types.StringMapList:
                    return new ECRData(type, s.Length == 0 ? new List<StringMap>() : s.Split(RecordSeparator)
                        .Select(r => r.Split(new[] { UnitSeparator }, 2))
                        .Select(p => new StringMap { key = p[0], value = p.Length > 1 ? p[1] : "" }).ToList());
                default: return new ECRData(type, s);
            }
        }
    }

    /// <summary>
    /// The application-layer message: protocol version, message type and named fields.
    /// Wire form: [len][version] [len][type name] [field count, 2 bytes] and per field
    /// [len][name] [data type] [length, 4 bytes] [value]; all lengths big-endian.
    /// </summary>
    public class ECRMessage
    {
        /// <summary>
        /// Keyed by field name, so setting a name twice replaces the earlier value.
        /// </summary>
        private readonly Dictionary<string, ECRData> _Fields = new Dictionary<string, ECRData>();

        public string ProtocolVersion { get; private set; }
        public Transaction.Types Type { get; set; }
        public IEnumerable<string> FieldNames { get { return _Fields.Keys; } }

        public ECRMessage(string ProtocolVersion)
        {
            this.ProtocolVersion = ProtocolVersion;
        }

        public void Set(DataElements.Field field, ECRData data) { Set(field.ToString(), data); }
        public void Set(DataElements.Field field, object value) { Set(field.ToString(), ECRData.From(value)); }
        public void Set(string name, ECRData data) { _Fields[name] = data; }

        /// <summary>
        /// The field's value, or null when the message has no such field.
        /// </summary>
        public object Get(DataElements.Field field) { return Get(field.ToString()); }
        public object Get(string name)
        {
            ECRData d;
            return _Fields.TryGetValue(name, out d) ? d.Value : null;
        }

        /// <summary>
        /// Version, type name and field names each carry a one-byte length, so each must fit in 255
        /// UTF-8 bytes.
        /// </summary>
        public byte[] Build()
        {
            var ms = new MemoryStream();
            WriteShortString(ms, ProtocolVersion);
            WriteShortString(ms, Type.ToString());
            // Field count as two big-endian bytes, e.g. 3 fields gives 0x00 0x03.
            ms.WriteByte((byte)(_Fields.Count >> 8));
            ms.WriteByte((byte)_Fields.Count);
            foreach (var f in _Fields)
            {
                WriteShortString(ms, f.Key);
                ms.WriteByte((byte)f.Value.Type);
                byte[] v = f.Value.Encode();
                // Value length as four big-endian bytes, e.g. 300 gives 00 00 01 2C.
                ms.Write(BigEndian(v.Length), 0, 4);
                ms.Write(v, 0, v.Length);
            }
            return ms.ToArray();
        }

        public static ECRMessage Parse(byte[] data)
        {
            int pos = 0;
            var msg = new ECRMessage(ReadShortString(data, ref pos));
            // Enum.Parse throws ArgumentException on an unknown type name, and ReadLoop catches
            // and logs it.
            msg.Type = (Transaction.Types)Enum.Parse(typeof(Transaction.Types), ReadShortString(data, ref pos));
            int count = (data[pos] << 8) | data[pos + 1];
            pos += 2;
            for (int i = 0; i < count; i++)
            {
                string name = ReadShortString(data, ref pos);
                // An unlisted type code reaches the default case of Decode and is kept as a
                // string.
                var type = (ECRData.Types)data[pos++];
                int len = (data[pos] << 24) | (data[pos + 1] << 16) | (data[pos + 2] << 8) | data[pos + 3];
                pos += 4;
                byte[] v = new byte[len];
                Array.Copy(data, pos, v, 0, len);
                pos += len;
                // A repeated field name keeps the last value read.
                msg._Fields[name] = ECRData.Decode(type, v);
            }
            return msg;
        }

        /// <summary>
        /// A request becomes a message of its type carrying every non-null property its own class
        /// declares.
        /// </summary>
        public static ECRMessage FromTransaction(Transaction t, string ProtocolVersion)
        {
            var msg = new ECRMessage(ProtocolVersion) { Type = t.Type };
            // DeclaredOnly limits the fields to those the concrete class declares, so the
            // inherited Type is not sent as a field; it travels in the header.
            foreach (var p in t.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
            {
                // Write-only properties are skipped.
                object v = p.CanRead ? p.GetValue(t, null) : null;
                if (v != null)
                    msg.Set(p.Name, ECRData.From(v));
            }
            return msg;
        }

        /// <summary>
        /// Fills a Response of the message's type from the fields that match its properties.
        /// </summary>
        public Response ToResponse()
        {
            var r = new Response(Type);
            foreach (var f in _Fields)
            {
                // Fields without a writable property of the exact same name are dropped. A value
                // whose decoded type does not fit, such as a String into an int? property, makes
                // SetValue throw, and the message is lost.
                var p = typeof(Response).GetProperty(f.Key);
                if (p != null && p.CanWrite)
                    p.SetValue(r, f.Value.Value, null);
            }
            return r;
        }

        /// <summary>
        /// E.g. 300 gives 00 00 01 2C.
        /// </summary>
        private static byte[] BigEndian(int v)
        {
            return new byte[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v };
        }

        private static void WriteShortString(Stream s, string v)
        {
            byte[] b = Encoding.UTF8.GetBytes(v ?? "");
            s.WriteByte((byte)b.Length);
            s.Write(b, 0, b.Length);
        }

        /// <summary>
        /// Advances pos past the length byte and the text.
        /// </summary>
        private static string ReadShortString(byte[] data, ref int pos)
        {
            int len = data[pos++];
            string s = Encoding.UTF8.GetString(data, pos, len);
            pos += len;
            return s;
        }
    }
}

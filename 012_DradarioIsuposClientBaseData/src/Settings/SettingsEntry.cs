/*
 * Stores one setting as a key with a value of any type, serialized through ISerializable under the
 * names "_key" and "_value".
 */
using System;
using System.Runtime.Serialization;
using Dradario.Isupos.Client.Base.Data.Common;

namespace Dradario.Isupos.Client.Base.Data.Settings
{
    [Serializable]
    public class SettingsEntry : DataEntry, ISerializable
    {
        /// <summary>
        ///   The key used to save this setting.
        /// </summary>
        public string Key { get; set; }

        /// <summary>
        ///   The value for this setting.
        /// </summary>
        public object Value { get; set; }

        public SettingsEntry()
        {
            // A new entry starts with the placeholder key "NewKey" and no value.
            Key = "NewKey";
            Value = null;
        }

        public SettingsEntry(SerializationInfo info, StreamingContext ctxt)
        {
            // Both names are read directly, so data missing either one makes GetValue throw a
            // SerializationException.
            Key = (string)info.GetValue("_key", typeof(string));
            Value = info.GetValue("_value", typeof(object));
        }

        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("_key", Key);
            info.AddValue("_value", Value);
        }
    }
}

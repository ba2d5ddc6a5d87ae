namespace Belrirex.Connect2T
{
    /// <summary>
    /// A key/value pair as carried in Connect2T lists (custom data, EMV data, dialog options).
    /// </summary>
    public class StringMap
    {
        public string key { get; set; }
        public string value { get; set; }
    }
}

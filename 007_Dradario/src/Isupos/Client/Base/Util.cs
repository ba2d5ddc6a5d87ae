namespace Dradario.Isupos.Client.Base
{
    /// <summary>Program-wide values set at start.</summary>
    public static class Util
    {
        /// <summary>Culture name of the language the program runs in (LocaleManager.Language).</summary>
        public static string Language { get; set; }
    }
}

namespace Dradario.Bribera.PaypointIntegration.Pim
{
    /// <summary>
    /// Set language on the terminal
    /// </summary>
    internal enum PimEcrLanguages
    {
        /// <summary>
        /// Implicit values 0 to 5 in this order. Reordering changes what SetEcrLanguage sends.
        /// </summary>
        Norwegian,
        English,
        German,
        French,
        Swedish,
        Danish
    }
}

/*
 * Lists supported countries, numbered from 0.
 */
namespace LorbeDor.Integration.Baxi.Lib
{
    /// <summary>
    /// CountryEnum
    /// </summary>
    public enum CountryEnum
    {
        Norway = 0,
        NorwayVPN = 1,
        /// <summary>
        /// Denmark, Finland, Sweden and Other follow on from NorwayVPN as 2 to 5.
        /// </summary>
        Denmark,
        Finland,
        Sweden,
        Other
    }
}

/*
 * Names the test and production environments, fixed at 0 and 1.
 */
namespace LorbeDor.Integration.Baxi.Lib
{
    /// <summary>
    /// EnvironmentEnum
    /// </summary>
    public enum EnvironmentEnum
    {
        TEST = 0,
        PROD = 1
    }
}

/*
 * Integer log levels, matching the int logLevel parameter that PimDotNet.Open casts to short.
 */
namespace Dradario.Bribera.PaypointIntegration.Pim
{
    internal class PimConstants
    {
        public const int LogLevelUseIniLogSetting = 0;
        public const int LogLevelVerbose = 1;
        public const int LogLevelLeast = 4;
        public const int LogLevelNoLogging = 5;
    }
}

/*
 * Hands out a log4net logger named after the type argument T.
 */
using log4net;

namespace Dradario.Bribera.PaypointIntegration.Log
{
    internal class LoggerFactory<T>
    {
        public virtual ILog Get()
        {
            return LogManager.GetLogger(typeof(T));
        }
    }
}

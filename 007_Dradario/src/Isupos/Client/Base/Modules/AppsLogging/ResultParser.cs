/*
 * Has no members and can't be instantiated; LogApiClient uses this type only to name its
 * parse-error logger.
 */
namespace Dradario.Isupos.Client.Base.Modules.AppsLogging
{
    public class ResultParser
    {
        private ResultParser() { }
    }
}

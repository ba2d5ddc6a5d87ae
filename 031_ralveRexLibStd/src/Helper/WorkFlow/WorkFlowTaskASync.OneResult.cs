/*
 * Runs asynchronous steps in a chain that all read and modify one shared Data value of type T,
 * passed by reference to each delegate. Each Do awaits its steps only while the shared flag is
 * true and returns the same instance, so callers await each call before starting the next. Result
 * returns whatever Data the steps left behind.
 */
using log4net;
using System.Reflection;
using System.Threading.Tasks;

namespace ralveRex.Lib.Std.Helper.WorkFlow
{
    public class WorkFlowTaskASync<T>
    {
        static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Starts as default(T) and changes only through the ref argument handed to each delegate.
        /// </summary>
        private T Data;
        bool? doContinue = true;

        public async Task<WorkFlowTaskASync<T>> Do(WorkFlowFuncAsync<T, bool> func)
        {
            if (doContinue.HasValue && doContinue.Value)
            {
                doContinue = await func?.Invoke(ref Data);
            }

            return this;
        }

        /// <summary>
        /// Unlike the synchronous two-argument overload, the second delegate here runs on failure:
        /// when func yields false, failure's result replaces the flag, and true from it resumes the
        /// chain.
        /// </summary>
        public async Task<WorkFlowTaskASync<T>> Do(WorkFlowFuncAsync<T, bool> func, WorkFlowFuncAsync<T, bool> failure)
        {
            if (doContinue.HasValue && doContinue.Value)
            {
                doContinue = await func?.Invoke(ref Data);

                if (doContinue.HasValue && !doContinue.Value)
                {
                    doContinue = await failure?.Invoke(ref Data);
                }
            }
            return this;
        }

        /// <summary>
        /// Function chain sequence
        /// </summary>
        /// <param name="func">Initial task</param>
        /// <param name="failure">Is Executed if func returns false</param>
        public async Task<WorkFlowTaskASync<T>> Do(WorkFlowFuncAsync<T, bool> func, WorkFlowFuncAsync<T, bool> failure, WorkFlowFuncAsync<T, bool> success)
        {
            if (doContinue.HasValue && doContinue.Value)
            {
                doContinue = await func?.Invoke(ref Data);
                if (doContinue.HasValue)
                {
                    // In this overload failure is the second parameter and success the third, the
                    // reverse of the other classes.
                    if (doContinue.Value)
                    {
                        doContinue = await success?.Invoke(ref Data);
                    }
                    else
                    {
                        doContinue = await failure?.Invoke(ref Data);
                    }
                }
            }
            return this;
        }

        public T Result()
        {
            return Data;
        }
    }
}

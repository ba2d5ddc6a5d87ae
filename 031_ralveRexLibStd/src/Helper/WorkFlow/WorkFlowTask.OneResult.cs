/*
 * Runs a chain of steps over one value that the task holds. Each Do call runs its step only while
 * doContinue is true, stores the returned bool as the new doContinue, and returns this so that
 * calls can be chained. Result() then reads the value at the end. A step that returns false stops
 * every later Do; a null step or handler sets the flag to null, which stops the chain as well.
 */
using log4net;
using System.Reflection;

namespace ralveRex.Lib.Std.Helper.WorkFlow
{
    public class WorkFlowTask<T1>
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        #region used to stop the flow
        /// <summary>
        /// Three states: true lets the next Do run, false means the last step or handler failed,
        /// and null means a step or handler was missing; only true lets anything run.
        /// </summary>
        private bool? doContinue = true;
        #endregion used to stop the flow
        /// <summary>
        /// Starts as default(T1), which is null for reference types, so the first step must create
        /// the value through its ref parameter.
        /// </summary>
        private T1 Data;
        public WorkFlowTask<T1> Do(WorkFlowFunc<T1, bool> func)
        {
            if (doContinue.HasValue && doContinue.Value == true)
            {
                doContinue = func != null ? func(ref Data) : (bool?)null;
            }

            return this;
        }
        public WorkFlowTask<T1> Do(WorkFlowFunc<T1, bool> func, WorkFlowFunc<T1, bool> failure)
        {
            if (doContinue.HasValue && doContinue.Value == true)
            {
                doContinue = func != null ? func(ref Data) : (bool?)null;
                if (doContinue.HasValue && doContinue.Value == false)
                {
                    // The failure handler's return replaces the flag; for example, if the step
                    // returns false and the handler repairs Data and returns true, the next Do
                    // runs.
                    doContinue = failure != null ? failure(ref Data) : (bool?)null;
                }
            }
            return this;
        }
        public WorkFlowTask<T1> Do(WorkFlowFunc<T1, bool> func, WorkFlowFunc<T1, bool> failure, WorkFlowFunc<T1, bool> success)
        {
            if (doContinue.HasValue && doContinue.Value == true)
            {
                doContinue = func != null ? func(ref Data) : (bool?)null;
                // Exactly one of success or failure runs after the step, and its result alone
                // decides: a step returning true followed by success returning false still stops
                // the chain.
                if (doContinue.HasValue)
                {
                    if (doContinue.Value)
                    {
                        doContinue = success != null ? success(ref Data) : (bool?)null;
                    }
                    else
                    {
                        doContinue = failure != null ? failure(ref Data) : (bool?)null;
                    }
                }
            }
            return this;
        }
        public T1 Result()
        {
            return Data;
        }

    }
}

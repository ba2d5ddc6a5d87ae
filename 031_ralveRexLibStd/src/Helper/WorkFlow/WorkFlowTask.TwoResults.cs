/*
 * Works like the one-value WorkFlowTask, but every step and handler gets two values by ref.
 * Results are read back through Result1 and Result2. Each Do runs only while doContinue is true,
 * and it stores the last bool returned, or null when a step or handler is missing, so one false or
 * null halts all later calls. The two- and three-handler forms let a failure handler return true
 * to resume the chain.
 */
using log4net;
using System.Reflection;

namespace ralveRex.Lib.Std.Helper.WorkFlow
{
    public class WorkFlowTask<T1,T2>
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        #region used to stop the flow
        /// <summary>
        /// Only true lets a Do call run; false records a failed step and null a missing step or
        /// handler, and neither state resets.
        /// </summary>
        private bool? doContinue = true;
        #endregion used to stop the flow
        /// <summary>
        /// Both values start as their defaults, so an early step has to assign them through its ref
        /// parameters.
        /// </summary>
        private T1 Data1;
        private T2 Data2;
        public WorkFlowTask<T1,T2> Do(WorkFlowFunc<T1, T2, bool> func)
        {
            if (doContinue.HasValue && doContinue.Value == true)
            {
                doContinue = func != null ? func(ref Data1, ref Data2) : (bool?)null;
            }

            return this;
        }
        public WorkFlowTask<T1,T2> Do(WorkFlowFunc<T1, T2, bool> func, WorkFlowFunc<T1, T2, bool> failure)
        {
            if (doContinue.HasValue && doContinue.Value == true)
            {
                doContinue = func != null ? func(ref Data1, ref Data2) : (bool?)null;
                if (doContinue.HasValue && doContinue.Value == false)
                {
                    // The handler can fix both values and return true; the next Do then runs as if
                    // the step had succeeded.
                    doContinue = failure != null ? failure(ref Data1, ref Data2) : (bool?)null;
                }
            }
            return this;
        }
        public WorkFlowTask<T1, T2> Do(WorkFlowFunc<T1, T2, bool> func, WorkFlowFunc<T1, T2, bool> failure, WorkFlowFunc<T1, T2, bool> success)
        {
            if (doContinue.HasValue && doContinue.Value == true)
            {
                // For example, if func returns true and success is null, doContinue becomes null
                // and every later Do is skipped.
                doContinue = func != null ? func(ref Data1, ref Data2) : (bool?)null;
                if (doContinue.HasValue)
                {
                    if (doContinue.Value)
                    {
                        doContinue = success != null ? success(ref Data1, ref Data2) : (bool?)null;
                    }
                    else
                    {
                        doContinue = failure != null ? failure(ref Data1, ref Data2) : (bool?)null;
                    }
                }
            }
            return this;
        }
        public T1 Result1()
        {
            return Data1;
        }
        public T2 Result2()
        {
            return Data2;
        }

    }
}

/*
 * Works like WorkFlowTask, but each step returns Task<bool> and each Do is async, so the caller
 * must await every returned task before calling Do on its result. The shared flag stops the chain
 * once a step yields false.
 */
using System;
using System.Threading.Tasks;

namespace ralveRex.Lib.Std.Helper.WorkFlow
{
    public class WorkFlowTaskAsync
    {
        bool? doContinue = true;

        public async Task<WorkFlowTaskAsync> Do(Func<Task<bool>> func)
        {
            if (doContinue.HasValue && doContinue.Value)
            {
                doContinue = await func?.Invoke();
            }

            return this;
        }

        /// <summary>
        /// The second delegate runs only after func yields true, and its result decides whether
        /// later Do calls run.
        /// </summary>
        public async Task<WorkFlowTaskAsync> Do(Func<Task<bool>> func, Func<Task<bool>> success)
        {
            if (doContinue.HasValue && doContinue.Value)
            {
                doContinue = await func?.Invoke();

                if (doContinue.HasValue && doContinue.Value)
                {
                    doContinue = await success?.Invoke();
                }
            }
            return this;
        }

        public async Task<WorkFlowTaskAsync> Do(Func<Task<bool>> func, Func<Task<bool>> success, Func<Task<bool>> failure)
        {
            if (doContinue.HasValue && doContinue.Value)
            {
                doContinue = await func?.Invoke();
                if (doContinue.HasValue)
                {
                    if (doContinue.Value)
                    {
                        doContinue = await success?.Invoke();
                    }
                    else
                    {
                        // A failure handler yielding true sets the flag back to true, so later
                        // steps run.
                        doContinue = await failure?.Invoke();
                    }
                }
            }
            return this;
        }
    }
}

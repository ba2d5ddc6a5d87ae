/*
 * Chains synchronous steps fluently: each Do call returns the same instance and all calls share
 * one nullable flag, so a step runs only while every earlier step left the flag true. Once a step
 * returns false, or a null delegate makes the flag null, all later Do calls in the chain are
 * skipped.
 */
using System;

namespace ralveRex.Lib.Std.Helper.WorkFlow
{
    public class WorkFlowTask
    {
        bool? doContinue = true;

        public WorkFlowTask Do(Func<bool> func)
        {
            if (doContinue.HasValue && doContinue.Value)
            {
                doContinue = func?.Invoke();
            }

            return this;
        }

        public WorkFlowTask Do(Func<bool> func, Func<bool> success)
        {
            if (doContinue.HasValue && doContinue.Value)
            {
                doContinue = func?.Invoke();

                if (doContinue.HasValue && doContinue.Value)
                {
                    doContinue = success?.Invoke();
                }
            }
            return this;
        }

        public WorkFlowTask Do(Func<bool> func, Func<bool> success, Func<bool> failure)
        {
            if (doContinue.HasValue && doContinue.Value)
            {
                doContinue = func?.Invoke();
                if (doContinue.HasValue)
                {
                    if (doContinue.Value)
                    {
                        doContinue = success?.Invoke();
                    }
                    else
                    {
                        // If func returned false, failure runs and its result becomes the flag, so
                        // a failure returning true lets later steps run again.
                        doContinue = failure?.Invoke();
                    }
                }
            }
            return this;
        }
    }
}

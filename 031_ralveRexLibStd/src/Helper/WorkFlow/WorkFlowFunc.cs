/*
 * Step signatures for WorkFlowTask: the data is passed by ref so a step can replace it, and the
 * returned bool decides whether later steps run.
 */
using System;
using System.Threading.Tasks;

namespace ralveRex.Lib.Std.Helper.WorkFlow
{
    public delegate bool WorkFlowFunc<T1, out Boolean>(ref T1 Data);
    public delegate bool WorkFlowFunc<T1,T2, out Boolean>(ref T1 Data1, ref T2 Data2);
    public delegate Task<bool> WorkFlowFuncAsync<T1, out Boolean>(ref T1 Data);
}

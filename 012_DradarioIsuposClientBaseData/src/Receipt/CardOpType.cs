/*
 * Two card operations, Set and Increase; Set is zero, the default.
 */
using Dradario.Isupos.Client.Base.Data.Central;

namespace Dradario.Isupos.Client.Base.Data.Receipt
{
    public enum CardOpType
    {
        Set,
        Increase
    }
}

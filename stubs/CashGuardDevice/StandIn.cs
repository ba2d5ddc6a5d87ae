// Stand-in for the CashGuard cash machine: lets the run act as the customer at the machine
// (through the cgStandIn_* exports of the libcglogics.so stand-in built from cglogics.c).
using System.Runtime.InteropServices;

namespace CashGuardDevice
{
    public static class StandIn
    {
        /// <summary>A fresh machine holding <paramref name="cashForChange"/> for change; nothing inserted.</summary>
        public static void Setup(decimal cashForChange)
        {
            cgStandIn_setup(decimal.ToInt32(cashForChange * 100));
        }

        /// <summary>The customer feeds cash into the machine; the status callback reports the new total.</summary>
        public static void Insert(decimal amount)
        {
            cgStandIn_insert(decimal.ToInt32(amount * 100));
        }

        /// <summary>The customer presses cancel at the machine: the next payment ends cancelled.</summary>
        public static void CancelNextPayment()
        {
            cgStandIn_cancelNextPayment();
        }

        [DllImport("cglogics")]
        private static extern void cgStandIn_setup(int cashForChange);

        [DllImport("cglogics")]
        private static extern void cgStandIn_insert(int amount);

        [DllImport("cglogics")]
        private static extern void cgStandIn_cancelNextPayment();
    }
}

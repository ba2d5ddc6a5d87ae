/*
 * Exposes the entry points of the native library cglogics.dll to managed code as pairs of methods
 * that share a name: a private extern declaration that takes raw pointers and plain integers, and
 * a public wrapper that takes PInvoker buffer, array and delegate types. Each wrapper pins its
 * reference arguments, turns each pin into a pointer, makes one native call, and returns the
 * native short result unchanged. A null argument becomes a zero pointer rather than an exception.
 * The class holds no fields and keeps no state between calls, so it imposes no call order of its
 * own.
 */
using System.Runtime.InteropServices;
using PInvoker;
using PInvoker.Marshal;
using System;

namespace Dradario.BRIBERA.CashGuard
{
	/// <summary>
	/// Static holder for the extern declarations and their wrappers. Every wrapper follows the same
	/// shape: nested using blocks that pin arguments, one pointer local per pin, then a single call
	/// to the extern of the same name.
	/// </summary>
	public static class Functions
	{
		/// <summary>
		/// Every extern shares the same attribute set. StdCall is the calling convention the
		/// runtime uses for each call. ExactSpelling makes the runtime look up exactly the given
		/// EntryPoint name, with no A or W suffix added. CharSet.Unicode has no effect on these
		/// signatures because no string parameters appear, only nint and integer values.
		/// SetLastError makes the runtime save the thread's last error right after each call, so
		/// callers can read it through Marshal.GetLastWin32Error.
		/// </summary>
		[DllImport("cglogics.dll", EntryPoint = "amountDueCG", ExactSpelling = true, CharSet = CharSet.Unicode, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
		private static extern short amountDueCG([In] int amountDue, [In] nint transactId, [In] nint amountRest, [In] nint message);
		/// <summary>
		/// Takes the amount by value plus two pointers. Compared with askPayoutCG, it has an extra
		/// amountRest pointer.
		/// </summary>
		[DllImport("cglogics.dll", EntryPoint = "askPayout2CG", ExactSpelling = true, CharSet = CharSet.Unicode, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
		private static extern short askPayout2CG([In] int amountAskPay, [In] nint amountRest, [In] nint message);
		[DllImport("cglogics.dll", EntryPoint = "askPayoutCG", ExactSpelling = true, CharSet = CharSet.Unicode, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
		private static extern short askPayoutCG([In] int amountAskPay, [In] nint message);
		/// <summary>
		/// Takes only the message pointer. Many of the functions below share this single-argument
		/// shape.
		/// </summary>
		[DllImport("cglogics.dll", EntryPoint = "changeCG", ExactSpelling = true, CharSet = CharSet.Unicode, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
		private static extern short changeCG([In] nint message);
		/// <summary>
		/// durationType crosses as a 16-bit value by value. initSettings and message cross as
		/// pointers.
		/// </summary>
		[DllImport("cglogics.dll", EntryPoint = "changeSettingsCG", ExactSpelling = true, CharSet = CharSet.Unicode, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
		private static extern short changeSettingsCG([In] nint initSettings, [In] short durationType, [In] nint message);
		[DllImport("cglogics.dll", EntryPoint = "depositCG", ExactSpelling = true, CharSet = CharSet.Unicode, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
		private static extern short depositCG([In] nint transactId, [In] nint message);
		[DllImport("cglogics.dll", EntryPoint = "disablePayinCG", ExactSpelling = true, CharSet = CharSet.Unicode, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
		private static extern short disablePayinCG([In] nint message);
		/// <summary>
		/// Has the same parameter shape as amountDueCG: an int amount by value, then transactId,
		/// amountRest and message as pointers.
		/// </summary>
		[DllImport("cglogics.dll", EntryPoint = "dispenseCG", ExactSpelling = true, CharSet = CharSet.Unicode, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
		private static extern short dispenseCG([In] int amountDispense, [In] nint transactId, [In] nint amountRest, [In] nint message);
		[DllImport("cglogics.dll", EntryPoint = "enablePayinCG", ExactSpelling = true, CharSet = CharSet.Unicode, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
		private static extern short enablePayinCG([In] nint message);
		[DllImport("cglogics.dll", EntryPoint = "exitCG", ExactSpelling = true, CharSet = CharSet.Unicode, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
		private static extern short exitCG([In] nint message);
		/// <summary>
		/// Takes five pointers and no value arguments. The wrapper fills level from an int array
		/// and the other four from byte buffers.
		/// </summary>
		[DllImport("cglogics.dll", EntryPoint = "infoCG", ExactSpelling = true, CharSet = CharSet.Unicode, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
		private static extern short infoCG([In] nint level, [In] nint commands, [In] nint master, [In] nint info, [In] nint message);
		/// <summary>
		/// Takes the port and init settings as pointers to caller-prepared buffers. Their layout is
		/// not checked on the managed side.
		/// </summary>
		[DllImport("cglogics.dll", EntryPoint = "initCG", ExactSpelling = true, CharSet = CharSet.Unicode, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
		private static extern short initCG([In] nint portSettings, [In] nint initSettings, [In] nint message);
		[DllImport("cglogics.dll", EntryPoint = "isOpenCG", ExactSpelling = true, CharSet = CharSet.Unicode, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
		private static extern short isOpenCG([In] nint open, [In] nint message);
		/// <summary>
		/// Takes the register and cashier identifiers as 16-bit integers by value. loginStrCG below
		/// receives the same two identifiers as pointers instead.
		/// </summary>
		[DllImport("cglogics.dll", EntryPoint = "loginCG", ExactSpelling = true, CharSet = CharSet.Unicode, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
		private static extern short loginCG([In] short cashRegId, [In] short cashierId, [In] nint message);
		[DllImport("cglogics.dll", EntryPoint = "loginStrCG", ExactSpelling = true, CharSet = CharSet.Unicode, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
		private static extern short loginStrCG([In] nint cashRegId, [In] nint cashierId, [In] nint message);
		[DllImport("cglogics.dll", EntryPoint = "logoutCG", ExactSpelling = true, CharSet = CharSet.Unicode, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
		private static extern short logoutCG([In] nint message);
		/// <summary>
		/// Takes two int amounts by value, then transactId, amountRest and message pointers.
		/// payoutCG is the same without amountRest.
		/// </summary>
		[DllImport("cglogics.dll", EntryPoint = "payout2CG", ExactSpelling = true, CharSet = CharSet.Unicode, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
		private static extern short payout2CG([In] int amountDispense, [In] int amountDeposit, [In] nint transactId, [In] nint amountRest, [In] nint message);
		[DllImport("cglogics.dll", EntryPoint = "payoutCG", ExactSpelling = true, CharSet = CharSet.Unicode, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
		private static extern short payoutCG([In] int amountDispense, [In] int amountDeposit, [In] nint transactId, [In] nint message);
		/// <summary>
		/// The four registerEvents externs take callback pointers. registerEvents23CG takes all
		/// five: status, error, cash level, level warning and cash session. registerEvents2CG drops
		/// level warning, registerEvents3CG drops cash level, and registerEventsCG takes only
		/// status, error and cash level.
		/// </summary>
		[DllImport("cglogics.dll", EntryPoint = "registerEvents23CG", ExactSpelling = true, CharSet = CharSet.Unicode, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
		private static extern short registerEvents23CG([In] nint cgStatusCall, [In] nint cgErrorCall, [In] nint cgCashLevelCall, [In] nint cgLevelWarningCall, [In] nint cgCashSessionCall, [In] nint message);
		[DllImport("cglogics.dll", EntryPoint = "registerEvents2CG", ExactSpelling = true, CharSet = CharSet.Unicode, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
		private static extern short registerEvents2CG([In] nint cgStatusCall, [In] nint cgErrorCall, [In] nint cgCashLevelCall, [In] nint cgCashSessionCall, [In] nint message);
		[DllImport("cglogics.dll", EntryPoint = "registerEvents3CG", ExactSpelling = true, CharSet = CharSet.Unicode, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
		private static extern short registerEvents3CG([In] nint cgStatusCall, [In] nint cgErrorCall, [In] nint cgLevelWarningCall, [In] nint cgCashSessionCall, [In] nint message);
		[DllImport("cglogics.dll", EntryPoint = "registerEventsCG", ExactSpelling = true, CharSet = CharSet.Unicode, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
		private static extern short registerEventsCG([In] nint cgStatusCall, [In] nint cgErrorCall, [In] nint cgCashLevelCall, [In] nint message);
		/// <summary>
		/// regretType crosses as a 16-bit value by value, followed by the message pointer.
		/// </summary>
		[DllImport("cglogics.dll", EntryPoint = "regretCG", ExactSpelling = true, CharSet = CharSet.Unicode, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
		private static extern short regretCG([In] short regretType, [In] nint message);
		[DllImport("cglogics.dll", EntryPoint = "resetCG", ExactSpelling = true, CharSet = CharSet.Unicode, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
		private static extern short resetCG([In] nint message);
		/// <summary>
		/// Pins transactId, amountRest and message in nested using blocks. The return expression is
		/// evaluated inside the innermost block, so all three pins stay alive until the native call
		/// returns. They are then disposed in reverse order. The digits in the local names do not
		/// follow argument order: marshalledValue2 comes from transactId and is passed second, and
		/// marshalledValue0 comes from amountRest and is passed third. Keep each local tied to its
		/// own pin when editing.
		/// </summary>
		public static short amountDueCG([In] int amountDue, [In] ByteArrayPtr transactId, [In] ArrayPtr<int> amountRest, [In] ByteArrayPtr message)
		{
			using (IPin marshalledValueToPin3 = transactId?.Pin())
			using (IPin marshalledValueToPin1 = amountRest?.Pin())
			using (IPin marshalledValueToPin5 = message?.Pin())
			{
				// If an argument is null, the ?. operator gives a null pin. A using block over
				// null disposes nothing, and ?? default turns the missing pointer into zero. So a
				// null transactId reaches native code as a zero pointer.
				IntPtr marshalledValue2 = (IntPtr)(marshalledValueToPin3?.Pointer ?? default);
				IntPtr marshalledValue0 = (IntPtr)(marshalledValueToPin1?.Pointer ?? default);
				IntPtr marshalledValue4 = (IntPtr)(marshalledValueToPin5?.Pointer ?? default);
				// This call resolves to the private extern, not back to the public wrapper. The
				// pointer arguments are IntPtr, which matches the nint parameters and not
				// ByteArrayPtr or ArrayPtr.
				return amountDueCG(amountDue, marshalledValue2, marshalledValue0, marshalledValue4);
			}
		}
		/// <summary>
		/// Pins amountRest and then message, and passes them after the plain int amount. With both
		/// null, the native side receives amountAskPay and two zero pointers.
		/// </summary>
		public static short askPayout2CG([In] int amountAskPay, [In] ArrayPtr<int> amountRest, [In] ByteArrayPtr message)
		{
			using (IPin marshalledValueToPin1 = amountRest?.Pin())
			using (IPin marshalledValueToPin3 = message?.Pin())
			{
				IntPtr marshalledValue0 = (IntPtr)(marshalledValueToPin1?.Pointer ?? default);
				IntPtr marshalledValue2 = (IntPtr)(marshalledValueToPin3?.Pointer ?? default);
				return askPayout2CG(amountAskPay, marshalledValue0, marshalledValue2);
			}
		}
		/// <summary>
		/// Pins only the message buffer. amountAskPay goes through unchanged.
		/// </summary>
		public static short askPayoutCG([In] int amountAskPay, [In] ByteArrayPtr message)
		{
			using (IPin marshalledValueToPin1 = message?.Pin())
			{
				IntPtr marshalledValue0 = (IntPtr)(marshalledValueToPin1?.Pointer ?? default);
				return askPayoutCG(amountAskPay, marshalledValue0);
			}
		}
		/// <summary>
		/// Wraps a single pointer, with the same null-to-zero rule as every other wrapper.
		/// </summary>
		public static short changeCG([In] ByteArrayPtr message)
		{
			using (IPin marshalledValueToPin1 = message?.Pin())
			{
				IntPtr marshalledValue0 = (IntPtr)(marshalledValueToPin1?.Pointer ?? default);
				return changeCG(marshalledValue0);
			}
		}
		/// <summary>
		/// Pins initSettings and message. durationType is passed between them, matching its middle
		/// position in the extern signature.
		/// </summary>
		public static short changeSettingsCG([In] ByteArrayPtr initSettings, [In] short durationType, [In] ByteArrayPtr message)
		{
			using (IPin marshalledValueToPin1 = initSettings?.Pin())
			using (IPin marshalledValueToPin3 = message?.Pin())
			{
				IntPtr marshalledValue0 = (IntPtr)(marshalledValueToPin1?.Pointer ?? default);
				IntPtr marshalledValue2 = (IntPtr)(marshalledValueToPin3?.Pointer ?? default);
				// The argument order here is initSettings pointer, durationType, message pointer.
				// Reordering the locals would silently swap the two buffers, because both are
				// IntPtr.
				return changeSettingsCG(marshalledValue0, durationType, marshalledValue2);
			}
		}
		/// <summary>
		/// Pins transactId first and message second, and passes them in that order.
		/// </summary>
		public static short depositCG([In] ByteArrayPtr transactId, [In] ByteArrayPtr message)
		{
			using (IPin marshalledValueToPin1 = transactId?.Pin())
			using (IPin marshalledValueToPin3 = message?.Pin())
			{
				IntPtr marshalledValue0 = (IntPtr)(marshalledValueToPin1?.Pointer ?? default);
				IntPtr marshalledValue2 = (IntPtr)(marshalledValueToPin3?.Pointer ?? default);
				return depositCG(marshalledValue0, marshalledValue2);
			}
		}
		/// <summary>
		/// Pins the message buffer for the length of the call only.
		/// </summary>
		public static short disablePayinCG([In] ByteArrayPtr message)
		{
			using (IPin marshalledValueToPin1 = message?.Pin())
			{
				IntPtr marshalledValue0 = (IntPtr)(marshalledValueToPin1?.Pointer ?? default);
				return disablePayinCG(marshalledValue0);
			}
		}
		/// <summary>
		/// Follows the same pattern as amountDueCG, including the same out-of-order local
		/// numbering. transactId maps to marshalledValue2 in the second position, amountRest to
		/// marshalledValue0 in the third, and message to marshalledValue4 in the fourth.
		/// </summary>
		public static short dispenseCG([In] int amountDispense, [In] ByteArrayPtr transactId, [In] ArrayPtr<int> amountRest, [In] ByteArrayPtr message)
		{
			using (IPin marshalledValueToPin3 = transactId?.Pin())
			using (IPin marshalledValueToPin1 = amountRest?.Pin())
			using (IPin marshalledValueToPin5 = message?.Pin())
			{
				IntPtr marshalledValue2 = (IntPtr)(marshalledValueToPin3?.Pointer ?? default);
				IntPtr marshalledValue0 = (IntPtr)(marshalledValueToPin1?.Pointer ?? default);
				IntPtr marshalledValue4 = (IntPtr)(marshalledValueToPin5?.Pointer ?? default);
				return dispenseCG(amountDispense, marshalledValue2, marshalledValue0, marshalledValue4);
			}
		}
		/// <summary>
		/// Has the same single-buffer shape as disablePayinCG. It differs only in the extern it
		/// reaches.
		/// </summary>
		public static short enablePayinCG([In] ByteArrayPtr message)
		{
			using (IPin marshalledValueToPin1 = message?.Pin())
			{
				IntPtr marshalledValue0 = (IntPtr)(marshalledValueToPin1?.Pointer ?? default);
				return enablePayinCG(marshalledValue0);
			}
		}
		/// <summary>
		/// Pins message and forwards the native status.
		/// </summary>
		public static short exitCG([In] ByteArrayPtr message)
		{
			using (IPin marshalledValueToPin1 = message?.Pin())
			{
				IntPtr marshalledValue0 = (IntPtr)(marshalledValueToPin1?.Pointer ?? default);
				return exitCG(marshalledValue0);
			}
		}
		/// <summary>
		/// Pins five arguments: level is an int array, and commands, master, info and message are
		/// byte buffers. The locals are numbered 10, 12, 8, 6 and 14. Each local is still passed in
		/// the position of the parameter it was pinned from: level first, commands second, master
		/// third, info fourth and message fifth.
		/// </summary>
		public static short infoCG([In] ArrayPtr<int> level, [In] ByteArrayPtr commands, [In] ByteArrayPtr master, [In] ByteArrayPtr info, [In] ByteArrayPtr message)
		{
			using (IPin marshalledValueToPin11 = level?.Pin())
			using (IPin marshalledValueToPin13 = commands?.Pin())
			using (IPin marshalledValueToPin9 = master?.Pin())
			using (IPin marshalledValueToPin7 = info?.Pin())
			using (IPin marshalledValueToPin15 = message?.Pin())
			{
				// The [In] attributes on these wrapper parameters do not affect what the native
				// side can do. What crosses is a raw pointer, so no marshalling copy happens in
				// either direction.
				IntPtr marshalledValue10 = (IntPtr)(marshalledValueToPin11?.Pointer ?? default);
				IntPtr marshalledValue12 = (IntPtr)(marshalledValueToPin13?.Pointer ?? default);
				IntPtr marshalledValue8 = (IntPtr)(marshalledValueToPin9?.Pointer ?? default);
				IntPtr marshalledValue6 = (IntPtr)(marshalledValueToPin7?.Pointer ?? default);
				IntPtr marshalledValue14 = (IntPtr)(marshalledValueToPin15?.Pointer ?? default);
				return infoCG(marshalledValue10, marshalledValue12, marshalledValue8, marshalledValue6, marshalledValue14);
			}
		}
		/// <summary>
		/// Pins portSettings, initSettings and message in parameter order. Passing null for either
		/// settings buffer sends a zero pointer, not an empty buffer.
		/// </summary>
		public static short initCG([In] ByteArrayPtr portSettings, [In] ByteArrayPtr initSettings, [In] ByteArrayPtr message)
		{
			using (IPin marshalledValueToPin1 = portSettings?.Pin())
			using (IPin marshalledValueToPin3 = initSettings?.Pin())
			using (IPin marshalledValueToPin5 = message?.Pin())
			{
				IntPtr marshalledValue0 = (IntPtr)(marshalledValueToPin1?.Pointer ?? default);
				IntPtr marshalledValue2 = (IntPtr)(marshalledValueToPin3?.Pointer ?? default);
				IntPtr marshalledValue4 = (IntPtr)(marshalledValueToPin5?.Pointer ?? default);
				return initCG(marshalledValue0, marshalledValue2, marshalledValue4);
			}
		}
		/// <summary>
		/// Pins the open int array and the message buffer. Both go to the native side as pointers.
		/// </summary>
		public static short isOpenCG([In] ArrayPtr<int> open, [In] ByteArrayPtr message)
		{
			using (IPin marshalledValueToPin1 = open?.Pin())
			using (IPin marshalledValueToPin3 = message?.Pin())
			{
				IntPtr marshalledValue0 = (IntPtr)(marshalledValueToPin1?.Pointer ?? default);
				IntPtr marshalledValue2 = (IntPtr)(marshalledValueToPin3?.Pointer ?? default);
				return isOpenCG(marshalledValue0, marshalledValue2);
			}
		}
		/// <summary>
		/// Only message needs pinning. The two short identifiers are passed by value ahead of its
		/// pointer.
		/// </summary>
		public static short loginCG([In] short cashRegId, [In] short cashierId, [In] ByteArrayPtr message)
		{
			using (IPin marshalledValueToPin3 = message?.Pin())
			{
				IntPtr marshalledValue2 = (IntPtr)(marshalledValueToPin3?.Pointer ?? default);
				return loginCG(cashRegId, cashierId, marshalledValue2);
			}
		}
		/// <summary>
		/// Pins both identifiers as byte buffers, then the message buffer. It reaches a separate
		/// native entry point from loginCG, which takes the identifiers as integers.
		/// </summary>
		public static short loginStrCG([In] ByteArrayPtr cashRegId, [In] ByteArrayPtr cashierId, [In] ByteArrayPtr message)
		{
			using (IPin marshalledValueToPin1 = cashRegId?.Pin())
			using (IPin marshalledValueToPin3 = cashierId?.Pin())
			using (IPin marshalledValueToPin5 = message?.Pin())
			{
				IntPtr marshalledValue0 = (IntPtr)(marshalledValueToPin1?.Pointer ?? default);
				IntPtr marshalledValue2 = (IntPtr)(marshalledValueToPin3?.Pointer ?? default);
				IntPtr marshalledValue4 = (IntPtr)(marshalledValueToPin5?.Pointer ?? default);
				return loginStrCG(marshalledValue0, marshalledValue2, marshalledValue4);
			}
		}
		/// <summary>
		/// Pins message only and returns the native result as is.
		/// </summary>
		public static short logoutCG([In] ByteArrayPtr message)
		{
			using (IPin marshalledValueToPin1 = message?.Pin())
			{
				IntPtr marshalledValue0 = (IntPtr)(marshalledValueToPin1?.Pointer ?? default);
				return logoutCG(marshalledValue0);
			}
		}
		/// <summary>
		/// Takes two int amounts by value and pins three buffers. Its local numbering matches
		/// dispenseCG: transactId goes third, amountRest fourth and message fifth in the native
		/// argument list.
		/// </summary>
		public static short payout2CG([In] int amountDispense, [In] int amountDeposit, [In] ByteArrayPtr transactId, [In] ArrayPtr<int> amountRest, [In] ByteArrayPtr message)
		{
			using (IPin marshalledValueToPin3 = transactId?.Pin())
			using (IPin marshalledValueToPin1 = amountRest?.Pin())
			using (IPin marshalledValueToPin5 = message?.Pin())
			{
				// marshalledValue2 is taken from the transactId pin, and marshalledValue0 from the
				// amountRest pin.
				IntPtr marshalledValue2 = (IntPtr)(marshalledValueToPin3?.Pointer ?? default);
				IntPtr marshalledValue0 = (IntPtr)(marshalledValueToPin1?.Pointer ?? default);
				IntPtr marshalledValue4 = (IntPtr)(marshalledValueToPin5?.Pointer ?? default);
				return payout2CG(amountDispense, amountDeposit, marshalledValue2, marshalledValue0, marshalledValue4);
			}
		}
		/// <summary>
		/// Same as payout2CG but without amountRest. Its locals 0 and 2 follow transactId and
		/// message in order.
		/// </summary>
		public static short payoutCG([In] int amountDispense, [In] int amountDeposit, [In] ByteArrayPtr transactId, [In] ByteArrayPtr message)
		{
			using (IPin marshalledValueToPin1 = transactId?.Pin())
			using (IPin marshalledValueToPin3 = message?.Pin())
			{
				IntPtr marshalledValue0 = (IntPtr)(marshalledValueToPin1?.Pointer ?? default);
				IntPtr marshalledValue2 = (IntPtr)(marshalledValueToPin3?.Pointer ?? default);
				return payoutCG(amountDispense, amountDeposit, marshalledValue0, marshalledValue2);
			}
		}
		/// <summary>
		/// Pins each of the five callback delegates and the message buffer through the same Pin and
		/// Pointer pattern as data buffers. The six pointers go in parameter order: status, error,
		/// cash level, level warning, cash session, then message.
		/// </summary>
		public static short registerEvents23CG([In] registerEvents23CG_cgStatusCall_Delegate cgStatusCall, [In] registerEvents23CG_cgErrorCall_Delegate cgErrorCall, [In] registerEvents23CG_cgCashLevelCall_Delegate cgCashLevelCall, [In] registerEvents23CG_cgLevelWarningCall_Delegate cgLevelWarningCall, [In] registerEvents23CG_cgCashSessionCall_Delegate cgCashSessionCall, [In] ByteArrayPtr message)
		{
			using (IPin marshalledValueToPin1 = cgStatusCall?.Pin())
			using (IPin marshalledValueToPin3 = cgErrorCall?.Pin())
			using (IPin marshalledValueToPin5 = cgCashLevelCall?.Pin())
			using (IPin marshalledValueToPin7 = cgLevelWarningCall?.Pin())
			using (IPin marshalledValueToPin9 = cgCashSessionCall?.Pin())
			using (IPin marshalledValueToPin11 = message?.Pin())
			{
				// A null delegate here becomes a zero pointer in its slot. The other callbacks are
				// still passed.
				IntPtr marshalledValue0 = (IntPtr)(marshalledValueToPin1?.Pointer ?? default);
				IntPtr marshalledValue2 = (IntPtr)(marshalledValueToPin3?.Pointer ?? default);
				IntPtr marshalledValue4 = (IntPtr)(marshalledValueToPin5?.Pointer ?? default);
				IntPtr marshalledValue6 = (IntPtr)(marshalledValueToPin7?.Pointer ?? default);
				IntPtr marshalledValue8 = (IntPtr)(marshalledValueToPin9?.Pointer ?? default);
				IntPtr marshalledValue10 = (IntPtr)(marshalledValueToPin11?.Pointer ?? default);
				return registerEvents23CG(marshalledValue0, marshalledValue2, marshalledValue4, marshalledValue6, marshalledValue8, marshalledValue10);
			}
		}
		/// <summary>
		/// Has the same shape as registerEvents23CG without the level-warning callback. That makes
		/// four callback pointers followed by message.
		/// </summary>
		public static short registerEvents2CG([In] registerEvents2CG_cgStatusCall_Delegate cgStatusCall, [In] registerEvents2CG_cgErrorCall_Delegate cgErrorCall, [In] registerEvents2CG_cgCashLevelCall_Delegate cgCashLevelCall, [In] registerEvents2CG_cgCashSessionCall_Delegate cgCashSessionCall, [In] ByteArrayPtr message)
		{
			using (IPin marshalledValueToPin1 = cgStatusCall?.Pin())
			using (IPin marshalledValueToPin3 = cgErrorCall?.Pin())
			using (IPin marshalledValueToPin5 = cgCashLevelCall?.Pin())
			using (IPin marshalledValueToPin7 = cgCashSessionCall?.Pin())
			using (IPin marshalledValueToPin9 = message?.Pin())
			{
				IntPtr marshalledValue0 = (IntPtr)(marshalledValueToPin1?.Pointer ?? default);
				IntPtr marshalledValue2 = (IntPtr)(marshalledValueToPin3?.Pointer ?? default);
				IntPtr marshalledValue4 = (IntPtr)(marshalledValueToPin5?.Pointer ?? default);
				IntPtr marshalledValue6 = (IntPtr)(marshalledValueToPin7?.Pointer ?? default);
				IntPtr marshalledValue8 = (IntPtr)(marshalledValueToPin9?.Pointer ?? default);
				return registerEvents2CG(marshalledValue0, marshalledValue2, marshalledValue4, marshalledValue6, marshalledValue8);
			}
		}
		/// <summary>
		/// Has the same shape as registerEvents23CG without the cash-level callback. The
		/// level-warning pointer takes the third slot.
		/// </summary>
		public static short registerEvents3CG([In] registerEvents3CG_cgStatusCall_Delegate cgStatusCall, [In] registerEvents3CG_cgErrorCall_Delegate cgErrorCall, [In] registerEvents3CG_cgLevelWarningCall_Delegate cgLevelWarningCall, [In] registerEvents3CG_cgCashSessionCall_Delegate cgCashSessionCall, [In] ByteArrayPtr message)
		{
			using (IPin marshalledValueToPin1 = cgStatusCall?.Pin())
			using (IPin marshalledValueToPin3 = cgErrorCall?.Pin())
			using (IPin marshalledValueToPin5 = cgLevelWarningCall?.Pin())
			using (IPin marshalledValueToPin7 = cgCashSessionCall?.Pin())
			using (IPin marshalledValueToPin9 = message?.Pin())
			{
				IntPtr marshalledValue0 = (IntPtr)(marshalledValueToPin1?.Pointer ?? default);
				IntPtr marshalledValue2 = (IntPtr)(marshalledValueToPin3?.Pointer ?? default);
				IntPtr marshalledValue4 = (IntPtr)(marshalledValueToPin5?.Pointer ?? default);
				IntPtr marshalledValue6 = (IntPtr)(marshalledValueToPin7?.Pointer ?? default);
				IntPtr marshalledValue8 = (IntPtr)(marshalledValueToPin9?.Pointer ?? default);
				return registerEvents3CG(marshalledValue0, marshalledValue2, marshalledValue4, marshalledValue6, marshalledValue8);
			}
		}
		/// <summary>
		/// The smallest registration wrapper: status, error and cash-level callbacks, then message,
		/// for four pointers in all.
		/// </summary>
		public static short registerEventsCG([In] registerEventsCG_cgStatusCall_Delegate cgStatusCall, [In] registerEventsCG_cgErrorCall_Delegate cgErrorCall, [In] registerEventsCG_cgCashLevelCall_Delegate cgCashLevelCall, [In] ByteArrayPtr message)
		{
			using (IPin marshalledValueToPin1 = cgStatusCall?.Pin())
			using (IPin marshalledValueToPin3 = cgErrorCall?.Pin())
			using (IPin marshalledValueToPin5 = cgCashLevelCall?.Pin())
			using (IPin marshalledValueToPin7 = message?.Pin())
			{
				IntPtr marshalledValue0 = (IntPtr)(marshalledValueToPin1?.Pointer ?? default);
				IntPtr marshalledValue2 = (IntPtr)(marshalledValueToPin3?.Pointer ?? default);
				IntPtr marshalledValue4 = (IntPtr)(marshalledValueToPin5?.Pointer ?? default);
				IntPtr marshalledValue6 = (IntPtr)(marshalledValueToPin7?.Pointer ?? default);
				return registerEventsCG(marshalledValue0, marshalledValue2, marshalledValue4, marshalledValue6);
			}
		}
		/// <summary>
		/// Passes regretType by value ahead of the pinned message pointer.
		/// </summary>
		public static short regretCG([In] short regretType, [In] ByteArrayPtr message)
		{
			using (IPin marshalledValueToPin1 = message?.Pin())
			{
				IntPtr marshalledValue0 = (IntPtr)(marshalledValueToPin1?.Pointer ?? default);
				return regretCG(regretType, marshalledValue0);
			}
		}
		/// <summary>
		/// Pins message, calls the extern, and returns the native result unchanged. It is the last
		/// of the single-buffer wrappers.
		/// </summary>
		public static short resetCG([In] ByteArrayPtr message)
		{
			using (IPin marshalledValueToPin1 = message?.Pin())
			{
				IntPtr marshalledValue0 = (IntPtr)(marshalledValueToPin1?.Pointer ?? default);
				return resetCG(marshalledValue0);
			}
		}
	}
}

// Stand-in for the runtime library of the PInvoker wrapper generator: the pin behind IPin.
using System;
using System.Runtime.InteropServices;

namespace PInvoker
{
    /// <summary>
    /// Fixes a managed array in memory (GCHandle Pinned), keeps an object reachable (GCHandle Normal),
    /// or just carries a native address that needs no fixing.
    /// </summary>
    internal sealed class Pin : Marshal.IPin
    {
        private GCHandle _handle;
        private readonly bool _deferred;

        public Pin(Array array)
        {
            _handle = GCHandle.Alloc(array, GCHandleType.Pinned);
            Pointer = _handle.AddrOfPinnedObject();
        }

        public Pin(IntPtr pointer)
        {
            Pointer = pointer;
        }

        /// <summary>Keeps <paramref name="owner"/> alive; when deferred, only Release lets it go.</summary>
        public Pin(IntPtr pointer, object owner, bool deferred)
        {
            Pointer = pointer;
            _handle = GCHandle.Alloc(owner);
            _deferred = deferred;
        }

        public IntPtr Pointer { get; }

        public void Dispose()
        {
            if (!_deferred)
            {
                Release();
            }
        }

        internal void Release()
        {
            if (_handle.IsAllocated)
            {
                _handle.Free();
            }
        }
    }
}

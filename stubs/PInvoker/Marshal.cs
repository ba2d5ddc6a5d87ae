// Stand-in for the runtime library of the PInvoker wrapper generator (namespaces PInvoker,
// PInvoker.Marshal), which the generated cglogics wrapper in part 011 is built on and which no
// package registry serves. Only the members that 011 and 008 use are here, written from those callers.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;

namespace PInvoker.Marshal
{
    /// <summary>An object that stands for a native address.</summary>
    public interface IPointer
    {
        IntPtr Pointer { get; }
    }

    /// <summary>Holds an address valid until the pin is disposed.</summary>
    public interface IPin : IPointer, IDisposable
    {
    }

    /// <summary>An object whose memory can be fixed for a native call.</summary>
    public interface IPinnable
    {
        IPin Pin();
    }

    /// <summary>A generated wrapper around a plain native value (an enumeration).</summary>
    public interface ITypedef<T>
    {
        T Value { get; }
    }

    /// <summary>
    /// A byte buffer handed to native code: either managed bytes (pinned per call) or native memory
    /// owned by the library (wrapped from a pointer). Text is ANSI (the system default encoding) and
    /// NUL-terminated.
    /// </summary>
    public class ByteArrayPtr : IPinnable
    {
        private readonly byte[] _bytes;
        private readonly IntPtr _pointer;

        /// <summary>A zeroed buffer of the given size, for the library to write into.</summary>
        public ByteArrayPtr(int size)
        {
            _bytes = new byte[size];
        }

        /// <summary>A buffer holding the text and its terminating NUL.</summary>
        public ByteArrayPtr(string text)
        {
            byte[] encoded = Encoding.Default.GetBytes(text ?? "");
            _bytes = new byte[encoded.Length + 1];
            Buffer.BlockCopy(encoded, 0, _bytes, 0, encoded.Length);
        }

        /// <summary>Native memory, e.g. a string the library passes to a callback.</summary>
        public ByteArrayPtr(IntPtr pointer)
        {
            _pointer = pointer;
        }

        public IPin Pin()
        {
            return _bytes == null ? new PInvoker.Pin(_pointer) : new PInvoker.Pin(_bytes);
        }

        /// <summary>The text up to the first NUL (or the end of the buffer).</summary>
        public override string ToString()
        {
            if (_bytes == null)
            {
                return _pointer == IntPtr.Zero ? null : System.Runtime.InteropServices.Marshal.PtrToStringAnsi(_pointer);
            }
            int length = Array.IndexOf(_bytes, (byte)0);
            return Encoding.Default.GetString(_bytes, 0, length < 0 ? _bytes.Length : length);
        }

        public static explicit operator string(ByteArrayPtr value)
        {
            return value?.ToString();
        }
    }

    /// <summary>
    /// An array of plain values handed to native code: managed elements (pinned per call) or native
    /// memory wrapped from a pointer.
    /// </summary>
    public class ArrayPtr<T> : IPinnable where T : struct
    {
        private readonly T[] _array;
        private readonly IntPtr _pointer;

        public ArrayPtr() : this(0)
        {
        }

        /// <summary>Shares the other object's storage.</summary>
        public ArrayPtr(ArrayPtr<T> other)
        {
            _array = other._array;
            _pointer = other._pointer;
        }

        public ArrayPtr(T[] array)
        {
            _array = array;
        }

        public ArrayPtr(IntPtr pointer)
        {
            _pointer = pointer;
        }

        /// <summary>A zeroed array of the given number of elements.</summary>
        public ArrayPtr(int size)
        {
            _array = new T[size];
        }

        public T this[int index]
        {
            get
            {
                if (_array != null)
                {
                    return _array[index];
                }
                // Copy the element's bytes out of native memory into a pinned one-element array.
                Type type = typeof(T).IsEnum ? Enum.GetUnderlyingType(typeof(T)) : typeof(T);
                int size = System.Runtime.InteropServices.Marshal.SizeOf(type);
                byte[] bytes = new byte[size];
                System.Runtime.InteropServices.Marshal.Copy(IntPtr.Add(_pointer, index * size), bytes, 0, size);
                T[] element = new T[1];
                using (var pin = new PInvoker.Pin(element))
                {
                    System.Runtime.InteropServices.Marshal.Copy(bytes, 0, pin.Pointer, size);
                }
                return element[0];
            }
        }

        public IPin Pin()
        {
            return _array == null ? new PInvoker.Pin(_pointer) : new PInvoker.Pin(_array);
        }
    }

    /// <summary>
    /// Base of the generated callback classes: holds the native function pointer of a delegate.
    /// A pin keeps the object (and so its delegate) reachable. With accumulatePins the pins are not
    /// let go when disposed but kept until the next ReleasePins, so the library can go on calling the
    /// pointer after the registering call returned.
    /// </summary>
    public abstract class DelegatePtr : IPinnable
    {
        private readonly bool _accumulatePins;
        private readonly List<PInvoker.Pin> _pins = new List<PInvoker.Pin>();

        protected DelegatePtr() : this(false)
        {
        }

        protected DelegatePtr(bool accumulatePins)
        {
            _accumulatePins = accumulatePins;
        }

        protected DelegatePtr(IntPtr pointer) : this(pointer, false)
        {
        }

        protected DelegatePtr(IntPtr pointer, bool accumulatePins)
        {
            Pointer = pointer;
            _accumulatePins = accumulatePins;
        }

        public IntPtr Pointer { get; protected set; }

        public IPin Pin()
        {
            var pin = new PInvoker.Pin(Pointer, this, _accumulatePins);
            if (_accumulatePins)
            {
                lock (_pins)
                {
                    _pins.Add(pin);
                }
            }
            return pin;
        }

        protected void ReleasePins()
        {
            lock (_pins)
            {
                foreach (var pin in _pins)
                {
                    pin.Release();
                }
                _pins.Clear();
            }
        }
    }
}

/*
 * Copies a managed string into an unmanaged UTF-16 buffer for native code and frees that buffer on
 * dispose. The constructor writes the buffer's address into the caller's char* slot. That address
 * stays valid only until Dispose calls Marshal.FreeHGlobal.
 */
namespace msclr.interop
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    internal class UnicodeStringHolder : context_node_base, IDisposable
    {
        private IntPtr _ip;

        public unsafe UnicodeStringHolder(char** _to_object, string _from_object)
        {
            // A null string yields IntPtr.Zero, so the caller's slot receives null and the release
            // steps skip freeing.
            IntPtr ptr = Marshal.StringToHGlobalUni(_from_object);
            this._ip = ptr;
            *_to_object = (char*)this._ip.ToPointer();
        }

        private void ReleaseBuffer()
        {
            if (this._ip != IntPtr.Zero)
            {
                Marshal.FreeHGlobal(this._ip);
            }
        }

        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                if (this._ip != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(this._ip);
                }
            }
            else
            {
                this.ReleaseBuffer();
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}

/*
 * Wraps a native character pointer so that disposing releases it. Both branches of Dispose(bool)
 * pass a non-null _ptr to NativeRuntime.FreeNativeString; the false branch does so through
 * ReleasePointer.
 */
namespace msclr.interop
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    internal partial class AnsiStringHolder : context_node_base, IDisposable
    {
        /// <summary>
        /// Null means nothing is held, and the release step is skipped.
        /// </summary>
        unsafe private sbyte* _ptr;

        unsafe private void ReleasePointer()
        {
            sbyte* num = this._ptr;
            if (num != null)
            {
                NativeRuntime.FreeNativeString((void*) num);
            }
        }

        unsafe protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                sbyte* num = this._ptr;
                if (num != null)
                {
                    NativeRuntime.FreeNativeString((void*) num);
                }
            }
            else
            {
                this.ReleasePointer();
            }
        }

        public void Dispose()
        {
            // The release has already run here, so finalization is suppressed.
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}

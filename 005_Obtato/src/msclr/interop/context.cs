/*
 * Keeps the objects created while marshalling strings so that they can be released together.
 * marshal_context owns a linked list, and MarshalAsPointer hands that list to
 * MarshalAsHelper.marshal_as. Dispose walks the list and disposes each IDisposable entry.
 */
namespace msclr.interop
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using System.Security;

    internal class context_node_base
    {
        public context_node_base()
        {
        }

        /// <summary>
        /// A static field, so all holder types derived from this base share one value.
        /// </summary>
        public static bool _Needs_Context = true;
    }

    internal partial class marshal_context : IDisposable
    {
        public marshal_context()
        {
        }

        private void CleanUp()
        {
            // Entries that are not IDisposable are skipped, and an empty list disposes nothing.
            // The list itself is left intact.
            LinkedList<object>.Enumerator enumerator = this._clean_up_list.GetEnumerator();
            if (enumerator.MoveNext())
            {
                do
                {
                    IDisposable current = enumerator.Current as IDisposable;
                    if (current != null)
                    {
                        current.Dispose();
                    }
                }
                while (enumerator.MoveNext());
            }
        }

        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                this.CleanUp();
            }
        }

        public void Dispose()
        {
            // Dispose(false) does nothing, so clean-up runs only through this explicit call.
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        unsafe public sbyte* MarshalAsPointer(string* _from)
        {
            return MarshalAsHelper.marshal_as(_from, this._clean_up_list);
        }

        internal readonly LinkedList<object> _clean_up_list = new LinkedList<object>();

        public partial class MarshalAsHelper
        {
            public MarshalAsHelper()
            {
            }
        }
    }
}

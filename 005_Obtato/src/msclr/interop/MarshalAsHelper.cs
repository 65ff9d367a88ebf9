/*
 * Converts a managed string to a native ANSI string whose buffer the marshal_context releases on
 * clean-up.
 */
namespace msclr.interop
{
    using System.Collections.Generic;
    using System.Runtime.InteropServices;

    internal partial class marshal_context
    {
        public partial class MarshalAsHelper
        {
            unsafe public static sbyte* marshal_as(string* _from, LinkedList<object> cleanUpList)
            {
                sbyte* ptr = (sbyte*)Marshal.StringToHGlobalAnsi(*_from);
                cleanUpList.AddLast(new AnsiStringHolder(ptr));
                return ptr;
            }
        }
    }
}

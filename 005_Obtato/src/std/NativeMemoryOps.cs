/*
 * Copies one NativeMemoryOps value into another by passing the target and source pointers, in that
 * order, to NativeRuntime.CopyNativeValue.
 */
namespace std
{
    using System.Runtime.CompilerServices;
    using System.Security;
    using Microsoft.VisualC;

    [DebugInfoInPDB, MiscellaneousBits(0x40), NativeCppClass]
    internal struct NativeMemoryOps
    {
        [SpecialName]
        public static unsafe void CopyFrom(NativeMemoryOps* target, NativeMemoryOps* source)
        {
            NativeRuntime.CopyNativeValue(target, source);
        }
    }
}

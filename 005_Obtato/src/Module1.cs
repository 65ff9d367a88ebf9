/*
 * The C++ runtime helpers that the C++/CLI parts call: agl releases a native string buffer made
 * by marshal_as, abh copies one native value into another.
 */
using System.Runtime.InteropServices;

internal static unsafe class Module1
{
    /// <summary>marshal_as が確保したネイティブ文字列を解放します。</summary>
    public static void agl(void* p)
    {
        Marshal.FreeHGlobal((System.IntPtr)p);
    }

    /// <summary>source の内容を target にコピーします。</summary>
    public static void abh(std.NativeMemoryOps* target, std.NativeMemoryOps* source)
    {
        *target = *source;
    }
}

/*
 * The C++ runtime helpers that the C++/CLI parts call: FreeNativeString releases a native string
 * buffer made by marshal_as, CopyNativeValue copies one native value into another.
 */
using System.Runtime.InteropServices;

internal static unsafe class NativeRuntime
{
    /// <summary>marshal_as が確保したネイティブ文字列を解放します。</summary>
    public static void FreeNativeString(void* p)
    {
        Marshal.FreeHGlobal((System.IntPtr)p);
    }

    /// <summary>source の内容を target にコピーします。</summary>
    public static void CopyNativeValue(std.NativeMemoryOps* target, std.NativeMemoryOps* source)
    {
        *target = *source;
    }
}

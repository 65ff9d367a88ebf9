/*
 * Takes ownership of a native ANSI string so that disposing releases it.
 */
namespace msclr.interop
{
    internal partial class AnsiStringHolder
    {
        unsafe public AnsiStringHolder(sbyte* ptr)
        {
            this._ptr = ptr;
        }
    }
}

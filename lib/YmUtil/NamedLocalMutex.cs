/*
 * A named mutex seen only inside the current session ("Local\" name), with the members of
 * NamedGlobalMutex.
 */
namespace Obtato.YmUtil
{
    /// <summary>
    /// セッション内で一意な名前付きミューテックス
    /// </summary>
    public class NamedLocalMutex : NamedGlobalMutex
    {
        public NamedLocalMutex(string name)
            : base(@"Local\", name)
        {
        }
    }
}

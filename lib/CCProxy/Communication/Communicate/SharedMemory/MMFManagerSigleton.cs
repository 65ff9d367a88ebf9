/*
 * Provides two process-wide shared-memory managers, each bound to its own mapping name, so writes
 * to one never overwrite the other.
 */
namespace Obtato.CommonApp.CCProxy.Communication.Communicate.SharedMemory
{
    /// <summary>
    /// ログイン結果を他のプロセスへ渡す共有メモリ（新ID用と旧ID用）
    /// </summary>
    public static class MMFManagerSigleton
    {
        private static readonly IMMFManager instance = new MMFManager("Obtato.CommonApp.UniIDAuthInfo");

        private static readonly IMMFManager instanceOld = new MMFManager("Obtato.CommonApp.UniIDAuthInfoOld");

        public static IMMFManager Instance
        {
            get { return instance; }
        }

        public static IMMFManager InstanceOld
        {
            get { return instanceOld; }
        }
    }
}

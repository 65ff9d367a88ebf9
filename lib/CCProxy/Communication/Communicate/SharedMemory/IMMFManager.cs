namespace Obtato.CommonApp.CCProxy.Communication.Communicate.SharedMemory
{
    /// <summary>
    /// プロセス間で共有するメモリ
    /// </summary>
    public interface IMMFManager
    {
        /// <summary>
        /// 格納する型の準備
        /// </summary>
        void Setup<T>();

        /// <summary>
        /// 共有メモリを開きます（なければ作成）。
        /// </summary>
        void Open();

        /// <summary>
        /// 値を読み込みます。
        /// </summary>
        T Read<T>();

        /// <summary>
        /// 値を書き込みます。
        /// </summary>
        void Write<T>(T value);
    }
}

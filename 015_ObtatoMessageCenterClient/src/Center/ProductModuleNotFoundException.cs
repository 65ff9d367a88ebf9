using System;

namespace Obtato.MessageCenter.Client.Center
{
    /// <summary>
    /// 製品モジュールが見つからない場合の例外
    /// </summary>
    internal class ProductModuleNotFoundException : Exception
    {
        /// <summary>
        /// メッセージを指定してインスタンスを生成する場合に利用して下さい
        /// </summary>
        /// <param name="message">メッセージ</param>
        public ProductModuleNotFoundException(string message)
            : base(message)
        {
        }
    }
}

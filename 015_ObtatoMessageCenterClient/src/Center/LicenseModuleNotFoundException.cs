using System;

namespace Obtato.MessageCenter.Client.Center
{
    /// <summary>
    /// ライセンスモジュールが見つからない場合の例外
    /// </summary>
    internal class LicenseModuleNotFoundException : Exception
    {
        /// <summary>
        /// メッセージを指定してインスタンスを生成する場合に利用して下さい
        /// </summary>
        /// <param name="message">メッセージ</param>
        public LicenseModuleNotFoundException(string message)
            : base(message)
        {
        }
    }
}

using System;

namespace Obtato.YmActivate.NetworkSettingDialog.Model
{
    /// <summary>
    /// ヘルプパラメーターに対応したクラスです。
    /// </summary>
    public class HelpParameter
    {
        /// <summary>
        /// ヘルプファイルのフルパスを取得し設定します。
        /// </summary>
        public String HelpPath { get; set; }

        /// <summary>
        /// コンテキストIDを取得し設定します。
        /// </summary>
        public UInt32 ContextId { get; set; }
    }
}

/*
 * Logs out by running a logout command in Main. The base constructor receives null for every
 * argument except the false flag.
 */
using System;
using Obtato.CommonApp.CCProxy.Communication.DTYD;

namespace Obtato.MessageCenter.Client.YDRenkei
{
    /// <summary>
    /// ObtatoDriveのログアウト処理
    /// </summary>
    public class YDLogout : YDRenkeiFunc
    {
        /// <summary>
        /// コマンド
        /// </summary>
        private ObtatoDriveLogout cmd;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public YDLogout()
            : base(null, false, null, null)
        {
            this.cmd = new ObtatoDriveLogout();
        }

        /// <summary>
        /// 機能コード
        /// </summary>
        protected override int FuncCode
        {
            get
            {
                return 70600;
            }
        }

        /// <summary>
        /// ObtatoDriveログアウト
        /// </summary>
        protected override void Main()
        {
            try
            {
                this.cmd.Execute();
            }
            catch (Exception ex)
            {
                // Failures are only logged with code 73900 and the exception message, and are not
                // passed to ErrorProcess the way the download passes them.
                this.OutputLog(this.FuncCode, 73900, ex.Message, null);
            }
        }
    }
}

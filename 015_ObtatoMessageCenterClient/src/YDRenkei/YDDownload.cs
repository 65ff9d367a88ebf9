/*
 * Downloads one file by running a download command built in the constructor from the root ID, file
 * ID, file name, main window handle and current access token. Main runs the command and sends any
 * failure to ErrorProcess.
 */
using System;
using System.Windows;
using System.Windows.Interop;
using Obtato.CommonApp.CCProxy.Communication.Communicate;
using Obtato.CommonApp.CCProxy.Communication.DataDef.Exceptions;
using Obtato.CommonApp.CCProxy.Communication.DTYD;
using Obtato.MessageCenter.Client.OLRenkei;

namespace Obtato.MessageCenter.Client.YDRenkei
{
    /// <summary>
    /// ObtatoDrive業務データダウンロード処理
    /// </summary>
    public class YDDownload : YDRenkeiFunc
    {
        /// <summary>
        /// コマンド
        /// </summary>
        private Obtato.CommonApp.CCProxy.Communication.DTYD.ObtatoDriveCommandBase cmd;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public YDDownload(long rootId, long fileId, string fileName, ObtatoDriveDataViewModel yddvm, DelegateCtrlProgress ctrlProgress)
            : base(yddvm, true, null, ctrlProgress)
        {
            // This reads Application.Current.MainWindow, so the object must be constructed on the
            // thread that owns the application. The window handle and access token are captured
            // here, not when Main runs.
            this.OwnerWindow = Application.Current.MainWindow;
            var hwnd = new WindowInteropHelper(this.OwnerWindow).Handle;

            this.cmd = new ObtatoDriveDownload(hwnd,
                                AppModel.Singleton.LoginInfo.TokenInfo.AccessToken,
                                rootId,
                                fileId,
                                fileName);
        }

        public System.Windows.Window OwnerWindow { get; set; }

        /// <summary>
        /// 機能コード
        /// </summary>
        protected override int FuncCode
        {
            get
            {
                return 70500;
            }
        }

        /// <summary>
        /// 本処理
        /// </summary>
        protected override void Main()
        {
            try
            {
                this.cmd.Execute();
            }
            catch (YDRenkeiException re)
            {
                // Exceptions of the command's own exception type are passed on unchanged, and any
                // other exception is wrapped with code 73900 first.
                this.ErrorProcess(this.FuncCode, re);
            }
            catch (Exception ex)
            {
                this.ErrorProcess(this.FuncCode, new YDRenkeiException(73900, ex));
            }
        }
    }
}

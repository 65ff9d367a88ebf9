/*
 * Runs a drive "open" command for one file as a YDRenkeiFunc job. The constructor binds the
 * command to the main window's native handle and the logged-in user's access token. Main later
 * executes the command and passes its result list to OnUpdate. Any failure goes to ErrorProcess
 * under function code 70300.
 */
using System;
using System.Collections.Generic;
using Obtato.CommonApp.CCProxy.Communication.DataDef.Exceptions;
using Obtato.CommonApp.CCProxy.Communication.DTYD;
using Obtato.CommonApp.CCProxy.Communication.Communicate;
using Obtato.Drive.OLRenkei.Interface.DTO;
using Obtato.MessageCenter.Client.OLRenkei;
using System.Windows.Interop;
using System.Collections;

namespace Obtato.MessageCenter.Client.YDRenkei
{
    /// <summary>
    /// 開くボタンの処理
    /// </summary>
    public class YDOpen : YDRenkeiFunc
    {
        //弥生ドライブ API 制御基本クラス
        private ObtatoDriveCommandBase cmd;

        /// <summary>
        /// 所有者
        /// </summary>
        public System.Windows.Window OwnerWindow
        {
            get;
            set;
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="rootId"></param>
        /// <param name="fileId"></param>
        /// <param name="yddvm"></param>
        /// <param name="update"></param>
        /// <param name="ctrlProgress"></param>
        public YDOpen(Int64 rootId, Int64 fileId, ObtatoDriveDataViewModel yddvm, EventHandler<BgUpdateEventArgs> update, DelegateCtrlProgress ctrlProgress)
            : base(yddvm, true, update, ctrlProgress)
        {
            //所有者の設定
            OwnerWindow = System.Windows.Application.Current.MainWindow;
            // The handle is read at construction, so the main window must already exist. If its
            // native window has not been created yet, WindowInteropHelper.Handle is IntPtr.Zero.
            IntPtr nativeWindowHandle = new WindowInteropHelper(OwnerWindow).Handle;

            //制御基本クラスを生成
            cmd = new ObtatoDriveOpen(nativeWindowHandle, 
                        AppModel.Singleton.LoginInfo.TokenInfo.AccessToken, 
                        rootId, 
                        fileId);
        }

        /// <summary>
        /// 機能コード
        /// </summary>
        protected override int FuncCode
        {
            // The base class uses this value for the start and end log lines, and Main passes it
            // as the funcCode to ErrorProcess.
            get { return 70300; }
        }

        /// <summary>
        /// 開くボタンの処理
        /// </summary>
        protected override void Main()
        {
            // ResultData is cast to IList<OLYDDataList>. A result of another type throws
            // InvalidCastException, which the general catch below turns into code 73900.
            try
            {
                // API呼出
                cmd.Execute();

                // 更新
                OnUpdate(new BgUpdateEventArgs((IList<OLYDDataList>)cmd.ResultData));

            }
            catch (YDRenkeiException ex)
            {
                //エラー処理
                ErrorProcess(FuncCode, ex);
            }
            catch (Exception ex)
            {
                // Any exception that is not a YDRenkeiException is wrapped with result code 73900.
                // ErrorProcess shows that code with the same generic link-failure message as 73040
                // to 73051.
                ErrorProcess(FuncCode, new YDRenkeiException(73900, ex));
            }
        }
    }
}

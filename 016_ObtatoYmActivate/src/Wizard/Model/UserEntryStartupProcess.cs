/*
 * Decides at startup whether to show the user registration guide, and shows it. Run loads client
 * and product information, returns early when the account file already exists, waits up to 60
 * seconds for an online check, then requests the account number and waits up to 60 seconds more.
 * When the result arrives, ValidateCallbackArgs shows the window, a message or nothing. Only one
 * guide window exists per process at a time, guarded by a static lock. Showing it runs a message
 * loop on the calling thread until the window closes. A static flag stops two "already registered"
 * messages from showing at once.
 */
using Obtato.YmActivate.Wizard.Utility;
using Obtato.IxroTo.BizLogic.Client;
using Obtato.IxroTo.BizLogic.Procedures;
using Obtato.IxroTo.BizLogic.ProductApp;
using Obtato.IxroTo.Log;
using Obtato.YmWorkflow.Transaction;
using System;
using System.Reflection;
using System.Threading;
using System.Windows;
using Obtato.YmActivate.Wizard.ViewModel;
using Obtato.YmActivate.Properties;
using Obtato.YmActivate.Wizard.View;

namespace Obtato.YmActivate.Wizard.Model
{
    /// <summary>
    /// UserEntryViewの起動処理クラス
    /// </summary>
    public class UserEntryStartupProcess : IDisposable
    {
        static readonly Obtato.YmUtil.Logger logger = new Obtato.YmUtil.Logger();

        /// <summary>
        /// 対象製品の情報
        /// </summary>
        ProductInfo product;

        /// <summary>
        /// Signalled by the online-check callback; created in Run and closed in Dispose.
        /// </summary>
        AutoResetEvent _eventIsOnlineUpdated;

        /// <summary>
        /// Signalled once the account number request completes.
        /// </summary>
        AutoResetEvent _eventCompleted;

        bool _disposed;

        #region ウィンドウの生成・起動

        static readonly object syncObjcet = new object();

        /// <summary>
        /// Static and guarded by syncObjcet, so the guide window stays unique across instances and
        /// threads; it is reset to null when the window closes.
        /// </summary>
        static UserEntryView window = null;

        /// <summary>
        /// Returns false without creating anything when a window already exists, which ShowWindow
        /// treats as "do nothing".
        /// </summary>
        static bool NewInstance(ProductInfo product)
        {
            lock (syncObjcet)
            {
                if (window != null)
                {
                    return false;
                }

                window = new UserEntryView(new ViewModel.UserEntryViewModel(product));
                return true;
            }
        }

        /// <summary>
        /// インスタンス生成時の情報を基に、ウィンドウをアクティベートします。
        /// </summary>
        public static bool Activate()
        {
            lock (syncObjcet)
            {
                if (window != null)
                {
                    // The window belongs to the thread running its dispatcher, so activation is
                    // marshalled there. The call waits while holding the lock, so the window
                    // thread must not need this lock at that moment.
                    window.Dispatcher.Invoke(new System.Windows.Forms.MethodInvoker(() =>
                    {
                        window.Activate();
                    }));
                    return true;
                }

                return false;
            }
        }
        #endregion

        /// <summary>
        /// メッセージ表示用フラグオブジェクト
        /// </summary>
        static readonly object syncMessageDisplayedPermissionObject = new object();

        /// <summary>
		/// メッセージの表示権利を持つかどうか
        /// </summary>
        static bool isMessageDisplayed = false;

        /// <summary>
        /// Test-and-set under a lock: the first caller gets true, and later callers get false until
        /// the flag is released.
        /// </summary>
        static bool GetMessageDisplayedPermission()
        {
            lock (syncMessageDisplayedPermissionObject)
            {
                if (!isMessageDisplayed)
                {
                    isMessageDisplayed = true;
                    return true;
                }
                else
                {
                    //メッセージ表示権を取得できない
                    return false;
                }
            }
        }

        /// <summary>
        /// Called only after the modal message box returns, so a second message can appear only
        /// after the first has been closed.
        /// </summary>
        static void DissolveMessageDisplayedPermission()
        {
            lock (syncMessageDisplayedPermissionObject)
            {
                //メッセージ表示権を返却
                if (isMessageDisplayed)
                    isMessageDisplayed = false;
            }
        }

        /// <summary>
        /// 対象製品のユーザー登録画面を表示します。
        /// </summary>
        /// <param name="exePath">起動する対象製品のパス</param>
        /// <param name="isCalledDirectly">直接呼出のフラグ<br />(true：YmActivateの「ユーザー登録」メニューから呼び出された時、false：ライセンス認証完了後、もしくはインストール完了後)</param>
        public void Run(string exePath, bool isCalledDirectly)
        {
            try
            {
                logger.Info(new MaintenanceCode(13400), "ユーザー登録を起動します。");

                ClientInfo.Instance.Initialize();
                logger.Debug("ClientInfo初期化完了");

                product = new ProductInfo(exePath);
                logger.Debug("ProductInfo初期化完了");

                // ユーザー登録情報有の場合、画面を非表示としてサービス起動のみ行う
                if (UserRegistration.IsAccountInfoFileExists(product))
                {
                    // Without a direct call, or if another message is showing, the method returns
                    // silently.
                    if (isCalledDirectly && GetMessageDisplayedPermission())
                    {
                        DialogService.ShowInformationMessageBox(Resources.M220);
                        DissolveMessageDisplayedPermission();
                    }

                    return; //表示しない
                }

                // Both events are only created down here, so returning early above leaves them
                // null, which Dispose allows.
                _eventIsOnlineUpdated = new AutoResetEvent(false);

                // 起動したら、オンラインチェックを行い、オンライン状態を
                // 最新の状態に更新する。（コールバック）
                ClientInfo.Instance.NetworkSettings.AsyncOnlineCheck(UpdateIsOnline_CallBack);

                //タイムアウトしたら、オフラインと認識する
                _eventIsOnlineUpdated.WaitOne(60000);

                //画面表示関連
                _eventCompleted = new AutoResetEvent(false);

                // アカウント番号取得
                UserRegist userRegist = new UserRegist(ClientInfo.Instance.NetworkSettings);
                //アカウント番号取得完了時の処理
                userRegist.ReceiveAccountCompleted += new ReceiveAccountNumberCompleteEventHandler(register_ReceiveAccountCompleted);
                // The request runs asynchronously, and its result comes back through
                // register_ReceiveAccountCompleted.
                userRegist.AsyncRecieveAccountNumber(product);

                // If no result arrives within 60 000 ms, nothing is shown.
                if (_eventCompleted.WaitOne(60000))
                {
                    ValidateCallbackArgs(isCalledDirectly);
                }

                // Clears the shared result so a later run cannot reuse it.
                lock (syncObjcet)
                    _compEventArgs = null;
            }
            catch (Exception ex)
            {
                logger.Error(new MaintenanceCode(13403), "ユーザー登録画面起動時にエラーが発生しました。", ex);

            }
        }




        /// <summary>
        /// オンラインチェックの完了を通知する。
        /// </summary>
        /// <param name="isOnline">オンライン状態</param>
        void UpdateIsOnline_CallBack(bool isOnline)
        {

            //オンラインチェック完了しシグナルを通知
            if (_eventIsOnlineUpdated != null)
                _eventIsOnlineUpdated.Set();
        }

        /// <summary>
        /// Static and written under syncObjcet, so it is shared by all instances. Run clears it
        /// after every attempt.
        /// </summary>
        static ReceiveAccountNumberCompleteEventArgs _compEventArgs;

        #region callback

        #region register_ReceiveAccountCompleted

        /// <summary>
        /// Stores the result before signalling, so the waiting Run thread sees it when WaitOne
        /// returns.
        /// </summary>
        void register_ReceiveAccountCompleted(object sender, ReceiveAccountNumberCompleteEventArgs e)
        {
            lock (syncObjcet)
                _compEventArgs = e;

            if (_eventCompleted != null)
                _eventCompleted.Set();
        }

        /// <summary>
        /// 取得結果の妥当性をチェックし、表示すべきかどうかの判定を行います
        /// </summary>
        /// <param name="isCalledDirectly">直接呼出のフラグ</param>
        void ValidateCallbackArgs(bool isCalledDirectly)
        {
            // アカウント番号が登録済みの場合は表示しない
            if (_compEventArgs.AccountNo != null && _compEventArgs.AccountNo != 0)
            {
                // A non-zero account number means the user is already registered. A null or zero
                // number falls through to the cases below.
                if (isCalledDirectly && GetMessageDisplayedPermission())
                {
                    DialogService.ShowInformationMessageBox(Resources.M220);
                    DissolveMessageDisplayedPermission();
                }
                return;
            }

            // A successful lookup that found no account number always shows the guide.
            if (!_compEventArgs.HasError)
            {
                ShowWindow();
            }
            else if (_compEventArgs.Error is LicenseException)
            {
                //サーバー通信していないため、オフラインと同様の扱い
                logger.Warn(new MaintenanceCode(13404), "ライセンス認証サーバーとの通信に必要な情報がありません。");
                // A missing license detail shows the guide only when it was opened directly from
                // the menu.
                if (isCalledDirectly) ShowWindow();
                // Cleared again by Run after this method returns.
                lock (syncObjcet)
                    _compEventArgs = null;
            }
            else
            {
                logger.Error(new MaintenanceCode(13401), "ライセンス認証サーバーとの通信に失敗しました。");
                // Any other communication error always shows the guide for a direct call.
                if (isCalledDirectly)
                {
                    ShowWindow();
                }
                else
                {
                    // 直接呼出ではなく、試用期間中にライセンス認証を行った時に、オフラインのため、
                    // ユーザー登録が有効にできなかった場合

                    // 5回まではユーザー画面を表示する
                    if (product.GetOfflineUserRegistGuidedCount() < 5)
                    {
                        // Counts 0 to 4 each show the guide and add one, so it appears at most
                        // five times after activation or installation; from count 5 on it stays
                        // hidden.
                        ShowWindow();
                        product.IncrementOfflineUserRegistGuidedCount();
                    }
                    else
                    {
                        // This is logged each time the limit blocks the guide.
                        logger.Info(new MaintenanceCode(13402), "ユーザー登録画面の表示回数が上限を超えました。");
                    }
                }
            }
        }

        #endregion

        /// <summary>
        /// UserEntryViewを表示する
        /// </summary>
        void ShowWindow()
        {
            {
                // If a window already exists, this call returns at once instead of blocking.
                if (!NewInstance(product)) // 既にウィンドウが表示されている場合は何もしない
                {
                    return;
                }

                // When the window closes, its dispatcher shuts down, which ends Dispatcher.Run
                // below. The static reference is then cleared so a new window can be created.
                window.Closed += (sender, e) =>
                {
                    window.Dispatcher.InvokeShutdown();

                    lock (syncObjcet)
                        window = null;
                };

                // Show does not block by itself; the Dispatcher.Run call that follows keeps the
                // thread pumping messages for the window.
                window.Show();
                // Blocks until InvokeShutdown runs in the Closed handler, so Run does not return
                // while the guide is open.
                System.Windows.Threading.Dispatcher.Run();
            }
        }

        #endregion

        #region IDisposable

        protected virtual void Dispose(bool disposing)
        {
            // Idempotent: later calls return at once. The wait handles are closed only on an
            // explicit Dispose, never from the finalizer.
            lock (this)
            {
                if (_disposed)
                    return;

                if (disposing)
                {
                    if (_eventIsOnlineUpdated != null)
                    {
                        _eventIsOnlineUpdated.Close();
                        _eventIsOnlineUpdated = null;
                    }

                    if (_eventCompleted != null)
                    {
                        _eventCompleted.Close();
                        _eventCompleted = null;
                    }
                }

                _disposed = true;
            }
        }

        /// <summary>
        /// リソースを解放します。
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// デストラクタ
        /// </summary>
        ~UserEntryStartupProcess()
        {
            // Only marks the object as disposed; the event handles are left for their own
            // finalization.
            this.Dispose(false);
        }
        #endregion
    }
}

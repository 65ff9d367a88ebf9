/*
 * Decides whether to show a contract-term warning dialog, and records per product the user's
 * choice to hide it until a given term end. The five-argument Show calls IsHiddenMessage to check
 * the stored settings. It opens the modal dialog through the three-argument Show only when no
 * unexpired hide entry matches, then hands the settings to UpdateMessageSettings, which purges
 * expired entries, adds or updates this product's entry when the box was ticked, and saves.
 * Failures are logged or swallowed, so the caller gets no exception.
 */
using System;
using System.Linq;
using System.Windows.Interop;
using Obtato.YmActivate.AgreementTermMessageDialog.View;
using Obtato.YmActivate.AgreementTermMessageDialog.ViewModel;
using Obtato.IxroTo;
using Obtato.IxroTo.BizLogic.Activation;
using Obtato.IxroTo.Def;
using Obtato.IxroTo.Log;
using Obtato.YmUtil;

namespace Obtato.YmActivate.AgreementTermMessageDialog
{
    /// <summary>
    /// 契約期間メッセージダイアログ表示クラス
    /// </summary>
    public class AgreementTermMessageManager
    {
        /// <summary>
        /// One static logger serves every call; each log point passes its own maintenance code so
        /// entries can be told apart.
        /// </summary>
        private static Logger logger = new Logger();

        private Products _product;

        /// <summary>
        /// Captured once per call, so the hide check and the later purge compare against the same
        /// day even if midnight passes while the dialog is open.
        /// </summary>
        private DateTime _systemDate;

        private AgreementTermMessageManager(Products product, DateTime systemDate)
        {
            _product = product;
            _systemDate = systemDate;
        }

        #region public method

        /// <summary>
        /// 契約期間メッセージを表示します。
        /// </summary>
        /// <param name="message">メッセージ本文</param>
        /// <param name="mainWindowHandle">アクティベーションのメインウィンドウハンドル</param>
        /// <param name="isVisibleCheckHidden">「次回から実行時に表示しない」チェックボックスの表示状態</param>
        /// <param name="product">製品ID</param>
        /// <param name="termEnd">契約期間終了日</param>
        public static void Show(
            string message,
            IntPtr mainWindowHandle,
            bool isVisibleCheckHidden,
            Products product,
            DateTime termEnd)
        {
            // Any exception from reading, showing or saving is discarded here, so a settings
            // problem never stops the caller.
            try
            {
                if (isVisibleCheckHidden)
                {
                    // An instance is created only on this path, to carry the product and today's
                    // date through the check and the update.
                    var manager = new AgreementTermMessageManager(product, GetSystemDate());

                    // This stays false when a hide entry already exists, so the update then only
                    // purges and saves, leaving that entry as it is.
                    bool isHiddenElectedAtStartup = false;
                    AgreementTermMessageSettings settings;
                    // IsHiddenMessage assigns settings on both its success and failure paths, so
                    // it is always set when passed on below.
                    if (!manager.IsHiddenMessage(out settings))
                    {
                        //メッセージダイアログ表示
                        isHiddenElectedAtStartup = Show(message, mainWindowHandle, true);
                    }
                    //非表示設定情報更新
                    manager.UpdateMessageSettings(settings, termEnd, isHiddenElectedAtStartup);
                }
                else
                {
                    //メッセージダイアログ表示
                    Show(message, mainWindowHandle, false);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// 契約期間メッセージダイアログを表示します。
        /// </summary>
        /// <param name="message">メッセージ文</param>
        /// <param name="mainWindowHandle">アクティベーションのメインウィンドウハンドル</param>
        /// <param name="isVisibleCheckHidden">「次回から実行時に表示しない」チェックボックスの表示状態</param>
        /// <returns>「次回から実行時に表示しない」チェック状態</returns>
        public static bool Show(string message, IntPtr mainWindowHandle, bool isVisibleCheckHidden)
        {
            // Returns the checkbox state only after the modal dialog closes; if showing fails, it
            // logs and returns false, so no hide entry is recorded.
            try
            {
                logger.Info(new MaintenanceCode(10075), "契約期間メッセージダイアログを表示します。");
                //ダイアログのビューを生成
                var view = new AgreementTermMessageDialogView();

                //ダイアログのビューモデルを生成
                var viewmodel = new AgreementTermMessageDialogViewModel(message, isVisibleCheckHidden);

                //ビューモデルをビューのDataContextにセット
                view.DataContext = viewmodel;

                //アクティベーションウィンドウを親ウィンドウに設定
                ProxyEntryPoint.SetParentWindow(view, mainWindowHandle);

                //ビューを表示（モーダルダイアログとして表示）
                view.ShowDialog();

                // The box starts unchecked and the dialog cannot change it after closing, so this
                // is exactly what the user left ticked.
                return viewmodel.IsCheckHiddenMessege;
            }
            catch (Exception ex)
            {
                logger.Error(new MaintenanceCode(10076), "契約期間メッセージダイアログでエラーが発生しました。", ex);
                return false;
            }
        }

        #endregion

        #region private method

        /// <summary>
        /// 契約期間メッセージの非表示設定を取得します。
        /// </summary>
        /// <returns>true：非表示設定、false：非表示設定以外</returns>
        private bool IsHiddenMessage(out AgreementTermMessageSettings settings)
        {
            try
            {
                logger.Info(new MaintenanceCode(10077), "契約期間メッセージの非表示設定の取得を開始しました。");

                //契約期間メッセージ設定情報取得
                settings = AgreementTermMessageSettings.Open();

                // An entry hides the message only if its product matches and its TermEnd is not
                // before today: a TermEnd equal to today still hides it, while yesterday's does
                // not.
                var data = settings.MessageSettings.FirstOrDefault(
                    d => d.Product == _product && d.TermEnd >= _systemDate);
                if (data == null)
                {
                    logger.Info(new MaintenanceCode(10078, 1), "契約期間メッセージは非表示設定されていません。");
                    return false;
                }

                logger.Info(new MaintenanceCode(10078, 2), "契約期間メッセージは非表示設定されています。");
                return true;
            }
            catch (Exception ex)
            {
                logger.Error(new MaintenanceCode(10079), "契約期間メッセージの非表示設定の取得に失敗しました。", ex);
                // When reading fails, empty settings are returned so the caller can still update
                // and save, and Delete is attempted; a failed Delete is only logged.
                settings = AgreementTermMessageSettings.GetEmptyData();
                try
                {
                    AgreementTermMessageSettings.Delete();
                }
                catch (Exception e)
                {
                    logger.Error(new MaintenanceCode(10080), "契約期間メッセージ設定情報の削除に失敗しました。", e);
                }

                return false;
            }
        }

        /// <summary>
        /// 契約期間メッセージ表示設定を更新します。
        /// </summary>
        /// <param name="settings">契約期間メッセージ設定情報</param>
        /// <param name="termEnd">契約期間終了日</param>
        /// <param name="isHiddenMessage">契約期間メッセージ表示フラグ</param>
        private void UpdateMessageSettings(AgreementTermMessageSettings settings, DateTime termEnd, bool isHiddenMessage)
        {
            try
            {
                logger.Info(new MaintenanceCode(10081), "契約期間メッセージ設定情報の更新を開始しました。");

                //契約期間が終了した情報は削除
                settings.MessageSettings.RemoveAll(d => d.TermEnd < _systemDate);

                // Entries whose TermEnd is before today were just removed, the same bound
                // IsHiddenMessage uses; a new or updated entry is written only when the user
                // ticked the box.
                if (isHiddenMessage)
                {
                    //契約期間メッセージの非表示設定情報を追加または更新
                    settings = this.AddNewMessageData(settings, termEnd);
                }

                //設定情報を保存
                settings.Save();

                logger.Info(new MaintenanceCode(10082), "契約期間メッセージ設定情報の更新を終了しました。");
            }
            catch (Exception ex)
            {
                logger.Error(new MaintenanceCode(10083), "契約期間メッセージ設定情報の更新に失敗しました。", ex);
            }
        }

        /// <summary>
        /// 契約期間メッセージの非表示設定情報を追加または更新します。
        /// </summary>
        /// <param name="settings">契約期間メッセージ設定情報</param>
        /// <param name="termEnd">契約期間終了日</param>
        private AgreementTermMessageSettings AddNewMessageData(AgreementTermMessageSettings settings, DateTime termEnd)
        {
            // The lookup matches on product alone, so an existing entry is updated in place rather
            // than a second one added, keeping one entry per product if the stored list had none.
            var targetSetting = settings.MessageSettings.FirstOrDefault(d => d.Product == _product);
            if (targetSetting == null)
            {
                //契約期間メッセージの非表示設定情報を作成して契約期間設定情報に追加
                targetSetting = new MessageSetting { Product = _product, TermEnd = termEnd };
                settings.MessageSettings.Add(targetSetting);
            }
            else
            {
                //契約期間終了日を更新
                targetSetting.TermEnd = termEnd;
            }

            // Returns the same instance it was given, now changed in place.
            return settings;
        }

        private static DateTime GetSystemDate()
        {
            // DateTime.Today has its time part at midnight, so the TermEnd comparisons above work
            // at day granularity.
            return DateTime.Today;
        }

        #endregion
    }
}

/*
 * Translates an ActivateStatus into what the activation UI needs: a display label, the
 * ProductStartupStatus reported at startup, and whether activate and deactivate are offered. Each
 * mapping is a separate switch, so a new ActivateStatus value must be added to all four; a value
 * missing from a switch falls to that switch's default, which is the error label,
 * NotActivatedAndNotTrial, or false.
 */
using Obtato.IxroTo.BizLogic.Activation;

namespace Obtato.YmActivate
{
    /// <summary>
    /// ActivateStatusの拡張メソッドクラス
    /// </summary>
    public static class ActivateStatusExtention
    {
        /// <summary>
        /// ライセンス認証アクティベーションステータスから必要なステータス文字列を取得します。
        /// </summary>
        /// <param name="status">ライセンス認証アクティベーションステータス</param>
        /// <returns>ライセンス認証ステータス文字列</returns>
        public static string ToStatusString(this ActivateStatus status)
        {
            switch (status)
            {
                // Unknown and the two initial states get an empty label, so no status text is
                // shown for them.
                case ActivateStatus.Unknown:
                case ActivateStatus.InitTrial:
                case ActivateStatus.InitActivated:
                    return string.Empty;
                case ActivateStatus.Warrany:
                case ActivateStatus.WarrantyTrial:
                    return "認証済み";
                case ActivateStatus.TrialWarrany:
                case ActivateStatus.TrialExpired:
                case ActivateStatus.NotWarranty_Trial:
                case ActivateStatus.NotWarranty:
                    return "未認証";
                case ActivateStatus.Deactivating:
                    return "認証解除中";
                default:
                    // Any value not listed above shows the error label.
                    return "エラー";
            }
        }

        /// <summary>
        /// ライセンス認証管理アクティベーションステータスから必要なステータスを取得します。
        /// </summary>
        /// <param name="status">ライセンス認証管理アクティベーションステータス</param>
        /// <returns>スプラッシュステータス</returns>
        public static ProductStartupStatus ToProductStartupStatus(this ActivateStatus status)
        {
            switch (status)
            {
                // Unknown and the initial states count as activated at startup even though their
                // label is empty; for example, InitTrial yields an empty label but
                // ProductStartupStatus.Activated.
                case ActivateStatus.Unknown:
                case ActivateStatus.InitTrial:
                case ActivateStatus.InitActivated:
                case ActivateStatus.Warrany:
                case ActivateStatus.WarrantyTrial:
                    return ProductStartupStatus.Activated;
                // TrialWarrany is labelled not authenticated yet still reports Trial, so the label
                // and the startup status do not correspond one to one.
                case ActivateStatus.TrialWarrany:
                case ActivateStatus.NotWarranty_Trial:
                    return ProductStartupStatus.Trial;
                case ActivateStatus.TrialExpired:
                case ActivateStatus.NotWarranty:
                case ActivateStatus.Deactivating:
                    return ProductStartupStatus.NotActivatedAndNotTrial;
                default:
                    // This gives the same result as the explicit cases above, so an unlisted value
                    // is treated as neither activated nor trial.
                    return ProductStartupStatus.NotActivatedAndNotTrial;
            }
        }

        /// <summary>
        /// ライセンス認証するか判定します。
        /// </summary>
        /// <param name="status">ライセンス認証管理アクティベーションステータス</param>
        /// <returns>ライセンス認証可能ならtrue、それ以外はfalse</returns>
        public static bool CanExecLicenseActivate(this ActivateStatus status)
        {
            // Starts false, so any status not listed, including Unknown, InitTrial and
            // InitActivated, disallows activation.
            bool can = false;
            switch (status)
            {
                case ActivateStatus.TrialWarrany:
                case ActivateStatus.TrialExpired:
                case ActivateStatus.NotWarranty: 
                case ActivateStatus.NotWarranty_Trial:
                // WarrantyTrial and Deactivating appear in both this switch and the deactivate
                // switch, so both actions are offered for them; for example, Deactivating gives
                // the deactivating label, NotActivatedAndNotTrial, and true from both checks.
                case ActivateStatus.WarrantyTrial:
                case ActivateStatus.Deactivating:
                    can = true;
                    break;
            }
            return can;
        }

        /// <summary>
        /// ライセンス認証解除するか判定します。
        /// </summary>
        /// <param name="status">ライセンス認証管理アクティベーションステータス</param>
        /// <returns>ライセンス認証解除可能ならtrue、それ以外はfalse</returns>
        public static bool CanExecLicenseDeactivate(this ActivateStatus status)
        {
            // Deactivation is allowed only for the listed states; TrialWarrany, TrialExpired,
            // NotWarranty, NotWarranty_Trial and Unknown all return false.
            bool can = false;
            switch (status)
            {
                case ActivateStatus.InitTrial:
                case ActivateStatus.InitActivated:
                case ActivateStatus.Warrany:
                case ActivateStatus.WarrantyTrial:
                case ActivateStatus.Deactivating:
                    can = true;
                    break;
            }
            return can;
        }
    }
}

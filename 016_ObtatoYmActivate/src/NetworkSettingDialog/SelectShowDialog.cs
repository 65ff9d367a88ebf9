/*
 * Holds a product ID, a generation and a help parameter. Each ShowDialog call builds a fresh
 * NetworkSettingDialogView from them, shows it modally and returns that view's result.
 */
using Obtato.YmActivate.NetworkSettingDialog.Model;
using Obtato.YmActivate.NetworkSettingDialog.View;

namespace Obtato.YmActivate.NetworkSettingDialog
{
    /// <summary>
    /// 製品のネットワーク設定ダイアログを表示します。
    /// </summary>
    public class SelectShowDialog
    {
        private readonly string _productDetectId;
        private readonly uint _generation;
        private readonly HelpParameter _helpParameter;

        /// <param name="productDetectId">製品ID</param>
        /// <param name="generation">製品の世代</param>
        /// <param name="helpParameter">ヘルプのパラメーター</param>
        public SelectShowDialog(string productDetectId, uint generation, HelpParameter helpParameter)
        {
            _productDetectId = productDetectId;
            _generation = generation;
            _helpParameter = helpParameter;
        }

        /// <summary>ダイアログをモーダルで表示します。</summary>
        public bool? ShowDialog()
        {
            // A new view is created on every call, so each call gets its own window and the stored
            // values are reused unchanged.
            var view = new NetworkSettingDialogView(_productDetectId, _generation, _helpParameter);
            return view.ShowDialog();
        }
    }
}

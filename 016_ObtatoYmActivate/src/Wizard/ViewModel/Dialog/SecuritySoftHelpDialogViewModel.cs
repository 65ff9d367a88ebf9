/*
 * View model for the security software help dialog, whose single command opens a help page. The
 * page address comes from a resource string.
 */
using Obtato.YmActivate.Mvvm;
using Obtato.YmActivate.Properties;
using Obtato.YmActivate.Wizard.Utility;

namespace Obtato.YmActivate.Wizard.ViewModel.Dialog
{
	/// <summary>
	/// セキュリティソフトヘルプ
	/// </summary>
	public class SecuritySoftHelpDialogViewModel : DialogViewModelBase
	{
		/// <summary>
		/// アクセス可能にする設定方法を知るためのリポートの公開ページを開くコマンドの実装をセットアップします
		/// </summary>
		public SecuritySoftHelpDialogViewModel()
		{
			// Commands are built in the constructor, unlike in the other dialogs, so they exist
			// before Setup and in the designer.
			this.InitializeCommands();
			if (this.IsInDesignMode)
			{
				return;
			}
		}

		/// <summary>
		/// 各種コマンドを初期化します
		/// </summary>
		void InitializeCommands()
		{
			this.SecurityHelpCommand = new RelayCommand(() =>
			{
				// If the resource string is empty, Browser.Open returns without opening anything.
				Browser.Open(Resources.Url_Security);
			});
		}

		/// <summary>
		/// ヘルプを開くコマンド
		/// </summary>
		public RelayCommand SecurityHelpCommand { get; private set; }
	}
}

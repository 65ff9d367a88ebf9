/*
 * View model for a dialog with no behavior of its own; closing and setup come entirely from
 * DialogViewModelBase.
 */
namespace Obtato.YmActivate.Wizard.ViewModel.Dialog
{
	/// <summary>
	/// 番号メモダイアログ
	/// </summary>
	public class ActivationNoHelpDialogViewModel : DialogViewModelBase
    {
		/// <summary>
		/// 初期化します
		/// </summary>
		public ActivationNoHelpDialogViewModel()
    {
      if (IsInDesignMode)
        return;
    }


  }
}

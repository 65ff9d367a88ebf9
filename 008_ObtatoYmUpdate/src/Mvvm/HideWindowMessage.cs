namespace Obtato.YmUpdate.Mvvm
{
	/// <summary>
	/// 画面の表示状態を変更するメッセージ
	/// </summary>
	class HideWindowMessage
	{
		/// <summary>
		/// Initializes a new instance of the HideWindowMessage class.
		/// </summary>
		public HideWindowMessage()
		{
		}
	}
}

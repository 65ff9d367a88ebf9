namespace Obtato.YmUpdateBatch
{
	/// <summary>
	/// アップデート処理の現在フェーズ
	/// </summary>
	internal enum UpdatePhase
	{
		/// <summary>
		/// ダウンロードフェーズ
		/// </summary>
		Download,

		/// <summary>
		/// インストールフェーズ
		/// </summary>
		Install,
	}
}

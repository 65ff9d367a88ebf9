namespace Obtato.YmUpdate.ProcessInterface
{
	using System.IO;
	using Obtato.YmUpdateBatch.ProcessInterface;
	using Obtato.YmWorkflow.UpdateFireworks;

	/// <summary>
	/// ストレージを経由してプロセス間通信を行うクラス
	/// </summary>
	class XmlFileService : UpdateBatchService
	{
		// フィールド

		/// <summary>
		/// アップデートコンテキスト
		/// </summary>
		private UpdateBatchContext context;

		/// <summary>
		/// Initializes a new instance of the XmlFileService class.
		/// </summary>
		/// <param name="context">更新コンテキスト</param>
		public XmlFileService(UpdateBatchContext context)
		{
			this.context = context;
		}

		/// <summary>
		/// ファイル名を取得する
		/// </summary>
		public string FilePath { get; private set; }

		/// <summary>
		/// サービスの実行
		/// </summary>
		public override void Start()
		{
			var filename = string.Empty;
			do
			{
				filename = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
			} while (File.Exists(filename) || Directory.Exists(filename));

			ContextSerializer.Serialize(filename, this.context);

			this.FilePath = filename;
		}

		/// <summary>
		/// 利用リソースの解放
		/// </summary>
		/// <param name="disposing">破棄コードを使うかどうか</param>
		protected override void Dispose(bool disposing)
		{
		}
	}
}

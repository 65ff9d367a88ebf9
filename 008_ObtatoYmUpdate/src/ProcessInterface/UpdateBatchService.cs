namespace Obtato.YmUpdate.ProcessInterface
{
	using System;
	using System.ServiceModel;
	using Obtato.YmUpdateBatch.ProcessInterface;
	using Obtato.YmWorkflow.UpdateFireworks;

	abstract class UpdateBatchService : IDisposable
	{
		/// <summary>
		/// ここから始める場合
		/// </summary>
		public abstract void Start();
		/// <summary>
		/// デスクトラクタを使いたくない場合
		/// </summary>
		/// <param name="disposing">破棄中かどうか</param>
		protected abstract void Dispose(bool disposing);

		/// <summary>
		/// Initializes a new instance of the UpdateBatchService class.
		/// </summary>
		protected UpdateBatchService()
		{
			this.IsDisposed = false;
		}

		/// <summary>
		/// this.Dispose()が実行されていればtrue
		/// </summary>
		public bool IsDisposed { get; private set; }

		/// <summary>
		/// 利用リソースの解放
		/// </summary>
		public void Dispose()
		{
			if (!this.IsDisposed)
			{
				this.Dispose(true);
				this.IsDisposed = true;
			}
		}

	}
}

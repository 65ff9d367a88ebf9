namespace Obtato.YmUpdate.ProcessInterface
{
	using System;
	using System.Linq;
	using System.ServiceModel;
	using Obtato.YmWorkflow.ProcessInterface;
	using Obtato.YmWorkflow.Services;
	using Obtato.YmWorkflow.UpdateFireworks;

	/// <summary>
	/// 親プロセスのサービスとして名前付きパイプを受け入れるクラス
	/// </summary>
	class NamedPipeService : UpdateBatchService
	{
		// フィールド

		/// <summary>
		/// サービスのホスティングオブジェクト
		/// </summary>
		private ServiceHost host;

		/// <summary>
		/// Initializes a new instance of the NamedPipeService class.
		/// </summary>
		/// <param name="context">更新コンテキスト</param>
		public NamedPipeService(UpdateBatchContext context)
		{
			var serviceCore = new UpdateBatchServiceCore(context);
			serviceCore.CloseRequested += new EventHandler(ServiceCore_CloseRequested);

			this.host = new ServiceHost(serviceCore);

			var uri = new Uri("net.pipe://Obtato.YmUpdate/UpdateBatch/Parameters");
			var endpointBinding = new NetNamedPipeBinding(NetNamedPipeSecurityMode.Transport);

			host.AddServiceEndpoint(typeof(IUpdateBatchService), endpointBinding, uri);
		}

		/// <summary>
		/// サービスの開始
		/// </summary>
		public override void Start()
		{
			this.host.Open();
		}

		/// <summary>
		/// デスクトラクタを使いたくない場合
		/// </summary>
		/// <param name="disposing">破棄中かどうか</param>
		protected override void Dispose(bool disposing)
		{
			this.host.Close();
			this.host = null;
		}

		/// <summary>
		/// ホストで閉じるの要求されたらここから閉じる
		/// </summary>
		/// <param name="sender">sender</param>
		/// <param name="e">e</param>
		private void ServiceCore_CloseRequested(object sender, EventArgs e)
		{
			this.Dispose();
		}

		/// <summary>
		/// アップデートバッチサーバサイドサービスコア
		/// </summary>
		[ServiceBehavior(InstanceContextMode = InstanceContextMode.Single)]
		private class UpdateBatchServiceCore : IUpdateBatchService
		{
			/// <summary>
			/// closeを要求されているイベント
			/// </summary>
			public event EventHandler CloseRequested;

			/// <summary>
			/// Initializes a new instance of the UpdateBatchService class.
			/// </summary>
			/// <param name="context">更新コンテキスト</param>
			public UpdateBatchServiceCore(UpdateBatchContext context)
			{
				this.Context = context;
			}

			/// <summary>
			/// Gets _context
			/// </summary>
			public UpdateBatchContext Context { get; private set; }

			/// <summary>
			/// アップデートコードを取得する
			/// </summary>
			/// <returns>アップデートコード</returns>
			public UpdateBatchContext GetContext()
			{
				return this.Context;
			}

			/// <summary>
			/// インターネットトークンの取得
			/// </summary>
			/// <returns>インターネットトークン</returns>
			public string GetNetworkSecurityToken()
			{
				return WCFSecurityToken.GetToken();
			}

			/// <summary>
			/// 閉じるを要求する
			/// </summary>
			public void Close()
			{
				if (CloseRequested != null)
				{
					CloseRequested(this, EventArgs.Empty);
				}
			}
		}
	}
}

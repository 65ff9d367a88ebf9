using System.IO;

namespace Obtato.MessageCenter.Client.Center
{
	/// <summary>
	/// YMセンター情報を保持するクラス
	/// </summary>
	internal class ObtatoCenterData
	{
		/// <summary>
		/// ディレクトリから、インスタンスを生成します。
		/// </summary>
		/// <param name="directory">製品型番が格納されているディレクトリ</param>
		/// <param name="code">コード番号</param>
		/// <param name="AccountNumber">利用者番号</param>
        /// <param name="errorCode">異常終了時のエラーコード</param>
		/// <returns>インスタンス</returns>
        public static ObtatoCenterData LoadDirectory( string directory, int code, int AccountNumber, int errorCode )
		{
            return new ObtatoCenterData()
            {
                Code = code,
                AccountNumber = AccountNumber,
                ErrorCode = errorCode,
                FAQFilePath = Path.Combine(directory, "faq.xml"),
                InfoFilePath = Path.Combine(directory, "info.xml")
            };
		}

		/// <summary>
		/// インスタンスを生成します。
		/// </summary>
		private ObtatoCenterData()
		{
			this.IsLoaded = false;
		}

		/// <summary>
		/// コード番号(弥生コード、LAN市場コード)を取得します。
		/// </summary>
		public int Code { get; private set; }

		/// <summary>
		/// 利用者番号を取得します。
		/// </summary>
		public int AccountNumber { get; private set; }

		/// <summary>
		/// 異常終了時のエラーコードを取得します。
		/// </summary>  
		public int ErrorCode { get; private set; }

		/// <summary>
		/// FAQ情報を取得します。
		/// </summary>
		public ObtatoFAQ FAQ { get; private set; }

		/// <summary>
		/// インフォメーション情報を取得します。
		/// </summary>
		public ObtatoInfo Info { get; private set; }

		/// <summary>
		/// ファイルを読み込み済みかどうか取得します。
		/// </summary>
		private bool IsLoaded { get; set; }

		/// <summary>
		/// FAQファイルのパスを取得/設定します。
		/// </summary>
		private string FAQFilePath { get; set; }

		/// <summary>
		/// Infoファイルのパスを取得または設定する。
		/// </summary>
		private string InfoFilePath { get; set; }

		/// <summary>
		/// ファイルから情報を取得し、UIに表示できるデータソースにする。
		/// </summary>
		public void LoadFile()
		{
			if (false == this.IsLoaded)
			{
				this.FAQ = ObtatoFAQ.LoadFile(this.FAQFilePath);
				this.Info = ObtatoInfo.LoadFile(this.InfoFilePath);
                this.IsLoaded = true;
			}
		}
	}
}

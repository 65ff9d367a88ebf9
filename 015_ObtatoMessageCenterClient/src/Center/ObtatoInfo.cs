/*
 * Loads information notices from info.xml files through DataContractSerializer, either one file
 * per LoadFile call or one per numbered subfolder through LoadDirectory. Each ObtatoInfoMessage
 * stores its id, release date and status as the raw XML strings. It converts them on every
 * property read and returns null instead of throwing when a string does not convert. The release
 * date is tried first in a two-digit-year form, then as any invariant-culture date. Links get
 * query parameters through ParameterizedUrlConverter once SetUrlParameter has supplied the code
 * and customer number, and the static NavigateCommand opens them.
 */
using System;
using System.IO;
using System.Xml;
using System.Collections.Generic;
using System.Globalization;
using System.Collections.ObjectModel;
using System.Runtime.Serialization;
using System.Text.RegularExpressions;

namespace Obtato.MessageCenter.Client.Center
{
    /// <summary>
    /// YMセンターのインフォメーション情報を提供するクラス
    /// </summary>
    [DataContract( Name = "ObtatoMessage", Namespace = "" )]
    internal class ObtatoInfo
    {
        /// <summary>
        /// インフォメーションファイル名
        /// </summary>
        public const string FileName = "info.xml";

        /// <summary>
        /// ディレクトリからインスタンスを生成します
        /// </summary>
        /// <param name="directory">インフォメーションファイルを取得するディレクトリ</param>
        /// <returns>インスタンス</returns>
        public static ObtatoInfo[] LoadDirectory( string directory )
        {
            List<ObtatoInfo> list = new List<ObtatoInfo>();
            // Uses the same folder filter as the FAQ loader: names that match '????' and parse as
            // an int. A matching folder without info.xml throws from LoadFile and stops the scan.
            foreach (var dir in Directory.GetDirectories(directory, "????"))
            {
                int code;
                if ( int.TryParse( Path.GetFileName( dir ), out code ) )
                {
                    var infofile = LoadFile( Path.Combine( dir, ObtatoInfo.FileName ) );
                    // LoadFile returns null when the root element does not map to this contract;
                    // such files are skipped.
                    if ( null != infofile )
                    {
                        list.Add( infofile );
                    }
                }
            }

            return list.ToArray();
        }

        /// <summary>
        /// インフォメーションファイルを指定して、インスタンスを生成します。
        /// </summary>
        /// <param name="path">インフォメーションファイルのパス</param>
        /// <returns>生成したインスタンス</returns>
        public static ObtatoInfo LoadFile( string path )
        {
            // A missing file throws here, because LoadFile has no fallback of its own.
            using ( var stream = new FileStream( path, FileMode.Open, FileAccess.Read, FileShare.Read ) )
            {
                XmlReaderSettings settings = new XmlReaderSettings()
                {
                    IgnoreComments = true,
                    IgnoreWhitespace = true,
                };

                XmlReader reader = XmlReader.Create( stream, settings );
                DataContractSerializer serializer = new DataContractSerializer( typeof( ObtatoInfo ) );
                // The as cast yields null instead of throwing when the result is not an
                // ObtatoInfo.
                return serializer.ReadObject( reader ) as ObtatoInfo;
            }
        }

        /// <summary>
        /// YMセンターのインフォメーションメッセージのコレクションを取得します。
        /// </summary>
        [DataMember( Order = 0, Name = "ObtatoInfoMessage" )]
        public ObtatoInfoMessageCollection Collection { get; private set; }
    }

    /// <summary>
    /// YMセンターの個々のインフォメーション情報を保持するクラス
    /// </summary>
    [DataContract( Name = "message", Namespace = "" )]
    internal class ObtatoInfoMessage
    {
        /// <summary>
        /// リリース日の文字列パターン
        /// </summary>
        private const string ReleaseDatePattern = @"^(?<year>[0-9]{2})-(?<month>[0-9]{2})-(?<day>[0-9]{2})$";

        /// <summary>
        /// インフォメーションメッセージ番号
        /// </summary>
        public long? ID
        {
            get
            {
                long id;
                if ( long.TryParse( this.IDString, out id ) )
                {
                    return id;
                }
                else
                {
                    return null;
                }
            }
        }
        [DataMember( Order = 0, Name = "messageId" )]
        private string IDString { get; set; }

        /// <summary>
        /// 配布日
        /// </summary>
        public DateTime? ReleaseDate
        {
            get
            {
                try
                {
                    // A null ReleaseDateString makes Regex.Match throw, and the empty catch passes
                    // it on to the second attempt.
                    var match = Regex.Match( this.ReleaseDateString, ObtatoInfoMessage.ReleaseDatePattern );
                    if ( false == match.Success )
                    {
                        // Throwing here only jumps to the fallback parse below; the exception is
                        // swallowed.
                        throw new ArgumentException( "ReleaseDatePattern" );
                    }

                    // The year group is offset by 2000, so a two-digit year nn becomes 20nn. An
                    // out-of-range month or day, such as 13, makes the DateTime constructor throw
                    // and also falls through to the fallback.
                    int year = int.Parse( match.Groups["year"].Value ) + 2000;
                    int month = int.Parse( match.Groups["month"].Value );
                    int day = int.Parse( match.Groups["day"].Value );

                    return new DateTime( year, month, day );
                }
                catch
                {
                }

                try
                {
                    // Fallback for other forms, parsed with invariant culture. If this also fails,
                    // including for null, the getter returns null.
                    return DateTime.Parse( this.ReleaseDateString, CultureInfo.InvariantCulture );
                }
                catch
                {
                }

                return null;
            }
        }
        [DataMember( Order = 1, Name = "releaseDate" )]
        private string ReleaseDateString { get; set; }

        // ステータス(状態を示す値)
        public int? Status
        {
            get
            {
                int status;
                // A missing or non-numeric status reads as null.
                if ( int.TryParse( this.StatusString, out status ) )
                {
                    return status;
                }
                else
                {
                    return null;
                }
            }
        }
        [DataMember( Order = 2, Name = "status" )]
        private string StatusString { get; set; }

        // タイトル
        [DataMember( Order = 3, Name = "title" )]
        public string Title { get; private set; }

        /// <summary>
        ///URLを取得します。
        /// </summary>
        [DataMember( Order = 4, Name = "url" )]
        public string Url { get; private set; }

        /// <summary>
        /// URLのパラメータを付加して取得します。
        /// </summary>
        public string ParameterizedUrl
        {
            get
            {
                // Code and CustomerNumber stay 0 until SetUrlParameter runs, so an unconfigured
                // message gets route=mc0000 and regist_cust_code=0000000.
                return ParameterizedUrlConverter.Conveter(Url, Code, CustomerNumber);
            }
        }

        /// <summary>
        /// パラメータのWebサーバに送信する値
        /// </summary>
        private int Code { get; set; }

        /// <summary>
        /// パラメータのWebサーバに送信する値
        /// </summary>
        private int CustomerNumber { get; set; }

        /// <summary>
        /// パラメータを設定します
        /// </summary>
        /// <param name="code">コード番号</param>
        /// <param name="customerNumber">利用者番号</param>
        internal void SetUrlParameter(int code, int customerNumber)
        {
            // These values are not serialized, so they must be set again on the messages of each
            // newly loaded file.
            this.Code = code;
            this.CustomerNumber = customerNumber;
        }
		
		/// <summary>
		/// リンクをクリックしたときのコマンド
		/// </summary>
		public static DelegateCommand<string> NavigateCommand
		{
			get
			{
				return ObtatoInfoMessage.navigateCommand;
			}
		}
		/// <summary>
		/// Static, so one command instance is shared by all info messages; the target URL comes in
		/// as the command parameter.
		/// </summary>
		private static DelegateCommand<string> navigateCommand = new DelegateCommand<string>( ObtatoInfoMessage.RequestNavigate );
		
		/// <summary>
		/// ブラウザでリンクを開く
		/// </summary>
		/// <param name="url"></param>
		private static void RequestNavigate(string url)
		{
			try
			{
				// The returned Process, possibly null, is disposed immediately; nothing waits for
				// the opened application.
				using ( System.Diagnostics.Process.Start( new System.Diagnostics.ProcessStartInfo(url) ) )
				{
				}
			}
			catch ( Exception ex )
			{
				// Launch failures are logged with the same maintenance code as FAQ links and are
				// not rethrown.
				Log.Logger.Instance.Error( new Log.MaintenanceCode( 61405, 2000 ), Properties.Resources.L61405_2000, ex );
			}
		}
    }

    /// <summary>
    /// YMセンターのインフォメーション情報を保持するクラス
    /// </summary>
    [CollectionDataContract( Name = "ObtatoInfoMessage", ItemName = "message", Namespace = "" )]
    internal class ObtatoInfoMessageCollection : Collection<ObtatoInfoMessage>
    {
        public ObtatoInfoMessageCollection()
        {
        }

        /// <summary>
        /// Collection&lt;T&gt; wraps the given list as its backing store instead of copying the
        /// items.
        /// </summary>
        public ObtatoInfoMessageCollection( IList<ObtatoInfoMessage> list )
            : base( list )
        {
        }
    }
}

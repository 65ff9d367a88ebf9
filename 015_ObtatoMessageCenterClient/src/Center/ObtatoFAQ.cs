/*
 * Loads FAQ listings from faq.xml files. DataContractSerializer fills the message list, and a
 * second XmlReader pass picks up the allListUrl element, which is not a data member. LoadDirectory
 * scans numbered subfolders and gathers one ObtatoFAQ per folder. Each ObtatoFAQMessage keeps its
 * number and status as raw strings and parses them on read. It builds a parameterized link once
 * SetUrlParameter has supplied a code and customer number, and the shared static NavigateCommand
 * opens that link and logs any failure.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Xml;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Obtato.MessageCenter.Client.Center
{
    /// <summary>
    /// YMセンターのFAQ情報を提供するクラス
    /// </summary>
    [DataContract( Name = "ObtatoMessage", Namespace = "" )]
    internal class ObtatoFAQ
    {
        /// <summary>
        /// FAQファイル名
        /// </summary>
        public const string FileName = "faq.xml";

        /// <summary>
        /// ディレクトリからインスタンスを生成します。
        /// </summary>
        /// <param name="directory">FAQファイルを取得するディレクトリ</param>
        /// <returns>インスタンス</returns>
        public static ObtatoFAQ[] LoadDirectory( string directory )
        {
            List<ObtatoFAQ> list = new List<ObtatoFAQ>();
            // Only subfolders that match the '????' wildcard and whose whole name parses as an int
            // are read. A matching folder without a readable faq.xml makes LoadFile throw, which
            // ends the whole scan.
            foreach ( var dir in Directory.GetDirectories( directory, "????" ) )
            {
                int code;
                if ( int.TryParse( Path.GetFileName( dir ), out code ) )
                {
                    var faqfile = LoadFile( Path.Combine( dir, ObtatoFAQ.FileName ) );
                    // Null means the root element did not map to this contract; such files are
                    // dropped.
                    if ( null != faqfile )
                    {
                        list.Add( faqfile );
                    }
                }
            }

            return list.ToArray();
        }

        /// <summary>
        /// FAQファイルを指定して、インスタンスを生成.
        /// </summary>
        /// <param name="path">FAQファイルのパス</param>
        /// <returns>生成したインスタンス。</returns>
        public static ObtatoFAQ LoadFile(string path)
        {
            ObtatoFAQ message;

            System.Xml.XmlReaderSettings settings = new System.Xml.XmlReaderSettings()
            {
                IgnoreComments = true,
                IgnoreWhitespace = true,
            };

            // The first pass fills Collection. AllListUrl is not a data member, so it is still
            // null afterwards.
            using (var stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                XmlReader reader = XmlReader.Create( stream, settings );
                DataContractSerializer serializer = new DataContractSerializer(typeof(ObtatoFAQ));
                message = serializer.ReadObject(reader) as ObtatoFAQ;
            }

            if ( null == message )
            {
                return null;
            }

            // The second pass reopens the file and scans for the first allListUrl element anywhere
            // in the document, reusing the same settings. If none is found, AllListUrl stays null.
            using (var stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                XmlReader reader = XmlReader.Create(stream, settings);
                while ( false == reader.EOF && reader.Read() )
                {
                    if ( ( XmlNodeType.Element == reader.NodeType ) && ( "allListUrl" == reader.Name ) )
                    {
                        // ReadElementString returns the element's text and throws if it has child
                        // elements. The break means any later allListUrl elements are ignored.
                        message.AllListUrl = reader.ReadElementString();
                        break;
                    }
                }
            }

            return message;
        }

        /// <summary>
        /// すべてのFAQリストのURLを取得します。
        /// </summary>
        public string AllListUrl { get; private set; }

        /// <summary>
        /// YMセンターのFAQメッセージのコレクションを取得します。
        /// </summary>
        [DataMember(Order = 0, Name = "ObtatoFAQMessage")]
        public ObtatoFAQMessageCollection Collection { get; private set; }
    }

    /// <summary>
    /// YMセンターの個々のFAQ情報を保持するクラス
    /// </summary>
    [DataContract( Name = "message", Namespace = "" )]
    internal class ObtatoFAQMessage
    {
        // 製品名
        [DataMember( Order = 0, Name = "productType" )]
        public string Product { get; private set; }

        // メッセージ番号
        public long? ID
        {
            get
            {
                long id;
                // TryParse turns a missing or non-numeric number element into null instead of
                // throwing.
                if (long.TryParse(this.IDString, out id))
                {
                    return id;
                }
                else
                {
                    return null;
                }
            }
        }
        [DataMember(Order = 1, Name = "number")]
        private string IDString { get; set; }

        // ステータス(状態を示す値)
        public int? Status
        {
            get
            {
                int status;
                if (int.TryParse(this.StatusString, out status))
                {
                    return status;
                }
                else
                {
                    return null;
                }
            }
        }
        [DataMember(Order = 2, Name = "status")]
        private string StatusString { get; set; }

        // タイトル
        [DataMember(Order = 3, Name = "title")]
        public string Title { get; private set; }

        /// <summary>
        /// URLを取得します。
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
                // message yields route=mc0000 and regist_cust_code=0000000. A null Url makes the
                // converter's Regex.Replace throw.
                return ParameterizedUrlConverter.Conveter(Url, this.Code, this.CustomerNumber);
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
            // These values are not serialized, so they must be set after loading and before
            // ParameterizedUrl is read.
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
				return ObtatoFAQMessage.navigateCommand;
			}
		}
		/// <summary>
		/// One static command serves every FAQ message; the URL arrives as the command parameter,
		/// not from an instance.
		/// </summary>
		private static DelegateCommand<string> navigateCommand = new DelegateCommand<string>( ObtatoFAQMessage.RequestNavigate );

		/// <summary>
		/// ブラウザでリンクを開く
		/// </summary>
		/// <param name="url"></param>
		private static void RequestNavigate(string url)
		{
			try
			{
				// Process.Start hands the URL to the system's associated handler. The returned
				// Process, which may be null, is disposed at once because nothing tracks it.
				using ( System.Diagnostics.Process.Start( new System.Diagnostics.ProcessStartInfo(url) ) )
				{
				}
			}
			catch ( Exception ex )
			{
				// Launch failures, such as no registered handler, are logged and swallowed instead
				// of propagating to the caller.
				Log.Logger.Instance.Error( new Log.MaintenanceCode( 61405, 2000 ), Properties.Resources.L61405_2000, ex );
			}
		}
    }



    /// <summary>
    /// Maps an ObtatoFAQMessage element whose children are message elements onto this collection.
    /// </summary>
    [CollectionDataContract( Name = "ObtatoFAQMessage", ItemName = "message", Namespace = "" )]
    internal class ObtatoFAQMessageCollection : Collection<ObtatoFAQMessage>
    {
    }
}

/*
 * Keeps one lazily loaded record of when the center was last contacted. The record is stored as
 * XML through DataContractSerializer in CenterConnectInfo.dat, under a MessageCenter subdirectory
 * of the common directory. The first use of Instance reads that file, or falls back to an empty
 * record when the file is absent or unreadable. CanConnect uses the stored date to throttle
 * automatic connections, and UpdateLastConnectDate changes the date and rewrites the whole file.
 * The date is kept only as an invariant-culture string, parsed again on every read of
 * LastConnectDate.
 */
using System;
using System.IO;
using System.Globalization;
using System.Runtime.Serialization;
using System.Xml;
using Obtato.MessageCenter.Common;

namespace Obtato.MessageCenter.Client.Center
{
    [DataContract(Name = "CenterConnectInfo", Namespace = "")]
    internal sealed class ConnectionInfo
    {
        /// <summary>
        /// 最終接続日を更新し、格納しているファイルを更新します。
        /// </summary>
        /// <param name="lastConnectDate"></param>
        public static ConnectionInfo UpdateLastConnectDate(DateTime lastConnectDate)
        {
            // The setter writes LastConnectDateString, the only serialized member, so Save must
            // follow to keep the file in step. An I/O failure in Save reaches the caller after the
            // in-memory date has already changed.
            Instance.LastConnectDate = lastConnectDate;
            Instance.Save(FileName);

            return Instance;
        }

        /// <summary>
        /// 接続を開始するべきかどうかを取得します
        /// </summary>
        /// <param name="mode">遷移モード</param>
        /// <param name="now">現在</param>
        /// <returns>接続を開始するときはtrue</returns>
        public static bool CanConnect(RefreshMode mode, DateTime now)
        {
            // A missing or unparsable stored string reads as no value, so a first run or a corrupt
            // file permits a connection.
            if (Instance.LastConnectDate.HasValue == false)
            {
                return true;
            }

            // Automatic mode waits three hours from the last connect. A last connect at 09:00
            // gives false at 11:59 and true at 12:00.
            if (RefreshMode.Automatic == mode)
            {
                // 自動モードの場合には時間チェックを行う。
                return now >= Instance.LastConnectDate.Value + AutoConnectSuppressSpan;
            }

            // 手動モードの場合にはいつでも接続可能です
            return true;
        }

        /// <summary>
        /// ファイルから読み出し、インスタンスを生成します。
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        private static ConnectionInfo Load(string fileName)
        {

            XmlReaderSettings settings = new XmlReaderSettings()
            {
                IgnoreComments = true,
                IgnoreWhitespace = true,
            };

            // A missing file is not an error here; it yields an empty record. Malformed XML throws
            // from ReadObject and is caught by Instance.
            if (File.Exists(fileName))
            {
                using (var stream = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                    var reader = XmlReader.Create(stream, settings);
                    var serializer = new DataContractSerializer(typeof(ConnectionInfo));

                    return serializer.ReadObject(reader) as ConnectionInfo;
                }
            }
            else
            {
                return new ConnectionInfo();
            }
        }

        /// <summary>
        /// インスタンスを生成します。
        /// </summary>
        private ConnectionInfo()
        {
            // DataContractSerializer does not run this constructor when deserializing, so this
            // only affects records created in code.
            this.LastConnectDateString = null;
        }

        /// <summary>
        /// ファイルに格納します
        /// </summary>
        /// <param name="fileName"></param>
        private void Save(string fileName)
        {
            // FileMode.Create truncates any existing file, so each save writes the complete
            // record.
            using (var stream = new FileStream(fileName, FileMode.Create, FileAccess.Write, FileShare.Read))
            {
                XmlWriterSettings settings = new XmlWriterSettings()
                {
                    Encoding = System.Text.Encoding.UTF8,
                    Indent = true,
                    NewLineChars = Environment.NewLine,
                };

                var writer = System.Xml.XmlWriter.Create(stream, settings);
                var serializer = new DataContractSerializer(typeof(ConnectionInfo));

                // Flush and Close push the buffered XML into the stream before the using block
                // disposes the FileStream.
                serializer.WriteObject(writer, this);
                writer.Flush();
                writer.Close();
            }
        }

        /// <summary>
        /// 最終更新日を取得します。
        /// </summary>
        public DateTime? LastConnectDate 
        {
            get
            {
                try
                {
                    // DateTime.Parse throws on a null or malformed string, and the catch turns
                    // either case into null, which CanConnect treats as never connected.
                    return DateTime.Parse(this.LastConnectDateString, CultureInfo.InvariantCulture);
                }
                catch
                {
                    return null;
                }
            }
            private set
            {
                if (value.HasValue)
                {
                    // The invariant general format keeps only whole seconds, so a date read back
                    // from the file has no fractional part.
                    this.LastConnectDateString = value.Value.ToString(CultureInfo.InvariantCulture);
                }
                else
                {
                    this.LastConnectDateString = null;
                }
            }
        }

        /// <summary>
        /// インスタンスを取得します。
        /// </summary>
        private static ConnectionInfo Instance
        {
            get
            {
                // Load runs once. After that every caller shares this object, and changes reach
                // the file only through Save.
                if (ConnectionInfo.instance == null)
                {
                    try
                    {
                        ConnectionInfo.instance = ConnectionInfo.Load(ConnectionInfo.FileName);
                    }
                    catch
                    {
                        // Any read or parse failure, such as malformed XML or a locked file,
                        // becomes an empty record instead of an exception.
                        ConnectionInfo.instance = new ConnectionInfo();
                    }
                }

                return ConnectionInfo.instance;
            }
        }

        [DataMember(Name = "LastConnectDate", Order = 0)]
        private string LastConnectDateString { get; set; }

        private static readonly string FileName = GetConnectionInfoFileName();

        private static readonly TimeSpan ManualConnectSuppressSpan = new TimeSpan(0, 2, 0);

        /// <summary>
        /// Three hours; the only throttle CanConnect applies, and only in automatic mode.
        /// </summary>
        private static readonly TimeSpan AutoConnectSuppressSpan = new TimeSpan(3, 0, 0);

        private static ConnectionInfo instance = null;

        private static string GetConnectionInfoFileName()
        {
            return Path.Combine(ObtatoCommonDirectory.CreateSubDirectory("MessageCenter"), "CenterConnectInfo.dat");
        }
    }
}

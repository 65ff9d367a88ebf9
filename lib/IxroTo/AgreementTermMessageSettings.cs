/*
 * XML-serialized settings stored at a fixed path under roaming application data. Open loads them,
 * or returns an empty instance when the file is absent. Save writes them back, and Delete removes
 * the file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

namespace Obtato.IxroTo
{
    /// <summary>
    /// 契約期間メッセージの設定ファイル(アプリケーションデータ\Obtato\AgreementTermMessage.xml)です。
    /// </summary>
    public class AgreementTermMessageSettings
    {
        public AgreementTermMessageSettings()
        {
            // A non-null list lets callers add entries to an empty instance. The public
            // parameterless constructor is also what XmlSerializer requires.
            MessageSettings = new List<MessageSetting>();
        }

        /// <summary>製品ごとの設定</summary>
        public List<MessageSetting> MessageSettings { get; set; }

        /// <summary>設定ファイルのパス</summary>
        public static string FilePath
        {
            get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Obtato", "AgreementTermMessage.xml"); }
        }

        /// <summary>設定ファイルを読み込みます。ファイルがなければ空の設定を返します。</summary>
        public static AgreementTermMessageSettings Open()
        {
            if (!File.Exists(FilePath))
                return GetEmptyData();
            using (var stream = File.OpenRead(FilePath))
            {
                // A malformed file makes Deserialize throw InvalidOperationException, which is not
                // caught here.
                return (AgreementTermMessageSettings)new XmlSerializer(typeof(AgreementTermMessageSettings)).Deserialize(stream);
            }
        }

        /// <summary>空の設定を返します。</summary>
        public static AgreementTermMessageSettings GetEmptyData()
        {
            return new AgreementTermMessageSettings();
        }

        /// <summary>設定ファイルを削除します。</summary>
        public static void Delete()
        {
            if (File.Exists(FilePath))
                File.Delete(FilePath);
        }

        /// <summary>設定ファイルに保存します。</summary>
        public void Save()
        {
            // Creating the folder first lets Save run before the target folder exists. File.Create
            // then replaces any previous file.
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            using (var stream = File.Create(FilePath))
            {
                new XmlSerializer(typeof(AgreementTermMessageSettings)).Serialize(stream, this);
            }
        }
    }
}

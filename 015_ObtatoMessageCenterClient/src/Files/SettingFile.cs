/*
 * Base of the message center's own setting and state files: each is one XML file in the user's
 * application data (Obtato\MessageCenter), read once when first used and written by Save.
 */
namespace Obtato.MessageCenter.Client.Files
{
    using System;
    using System.IO;
    using System.Xml.Serialization;

    public abstract class SettingFile<T> where T : SettingFile<T>, new()
    {
        /// <summary>
        /// 保存先のフォルダ
        /// </summary>
        public static string Folder
        {
            get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Obtato", "MessageCenter"); }
        }

        /// <summary>
        /// ファイルから読み込みます。ない場合や読めない場合は既定値。
        /// </summary>
        protected static T Load(string fileName)
        {
            string path = Path.Combine(Folder, fileName);
            try
            {
                if (File.Exists(path))
                {
                    using (var stream = File.OpenRead(path))
                    {
                        return (T)new XmlSerializer(typeof(T)).Deserialize(stream);
                    }
                }
            }
            catch (InvalidOperationException)
            {
            }

            return new T();
        }

        protected abstract string FileName { get; }

        /// <summary>
        /// ファイルへ保存します。
        /// </summary>
        public void Save()
        {
            Directory.CreateDirectory(Folder);
            using (var stream = File.Create(Path.Combine(Folder, this.FileName)))
            {
                new XmlSerializer(typeof(T)).Serialize(stream, this);
            }
        }
    }
}

/*
 * Reports only whether the marker file exists in the settings folder; its contents are not read
 * here.
 */
namespace Obtato.MessageCenter.Client.Files
{
    using System.IO;

    /// <summary>
    /// TLS 1.2 の設定済みの印（TlsSetting.xml。あれば案内を表示しない）
    /// </summary>
    public static class TlsSettingFile
    {
        public static bool Exists()
        {
            return File.Exists(Path.Combine(SettingFile<ConfigFile>.Folder, "TlsSetting.xml"));
        }
    }
}

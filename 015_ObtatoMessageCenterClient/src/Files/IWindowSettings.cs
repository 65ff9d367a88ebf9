/*
 * Somewhere a window's placement can be kept and then persisted by Save.
 */
namespace Obtato.MessageCenter.Client.Files
{
    using Obtato.IxroTo.Win32;

    /// <summary>
    /// ウィンドウの配置の保存先
    /// </summary>
    public interface IWindowSettings
    {
        WindowPlacementDC Placement { get; set; }

        void Save();
    }
}

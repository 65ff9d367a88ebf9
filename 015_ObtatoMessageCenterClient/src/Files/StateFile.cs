/*
 * Persists the main window's placement in its own file as one lazily loaded instance, letting
 * window code save placement through IWindowSettings, whose Save the base class supplies.
 */
namespace Obtato.MessageCenter.Client.Files
{
    using Obtato.IxroTo.Win32;

    /// <summary>
    /// メインウィンドウの状態（State.xml）
    /// </summary>
    public class StateFile : SettingFile<StateFile>, IWindowSettings
    {
        private static StateFile instance;

        public static StateFile Instance
        {
            get { return instance ?? (instance = Load("State.xml")); }
        }

        protected override string FileName
        {
            get { return "State.xml"; }
        }

        /// <summary>
        /// ウィンドウの配置
        /// </summary>
        public WindowPlacementDC Placement { get; set; }
    }
}

using System;

namespace Obtato.MessageCenter.Plugin
{
    /// <summary>
    /// 貢献ツールのインターフェイス
    /// </summary>
    public interface IPlugin : IObserver<object>, IDisposable
    {
        /// <summary>
        /// プラグインの種類
        /// </summary>

        string PluginName { get; }

        /// <summary>
        /// 貢献ツールのバージョン
        /// </summary>
        string Version { get; }

        /// <summary>
        /// 貢献ツールの説明
        /// </summary>
        string Description { get; }

        /// <summary>
        /// サイドバーに表示する貢献ツールのURI
        /// </summary>
        Uri Uri { get; }

        /// <summary>
        /// サイドバーに表示するタイトル
        /// </summary>
        string SideBarTitle { get; }

        /// <summary>
        /// 処理開始
        /// </summary>

        void Run();

        /// <summary>
        /// 提供者へのサブスクライブ
        /// </summary>

        void Subscribe( IObservable<object> provider );
    }
}

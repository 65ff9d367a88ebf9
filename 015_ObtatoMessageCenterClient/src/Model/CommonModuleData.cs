/*
 * Holds the launcher entries the client reads from the registry: the backup tool and the first
 * installed product that has a startup path. Loading runs in the constructor and again on each
 * Refresh. Each property setter raises PropertyChanged, so bound WPF views update. The two lookups
 * are independent: a failure or empty result in one sets only that property to null.
 */
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Obtato.MessageCenter.Common;
using Obtato.MessageCenter.Client.Model.Launcher;

namespace Obtato.MessageCenter.Client.Model
{
    /// <summary>
    /// 共通モジュール情報の保持に用いる
    /// </summary>
    class CommonModuleData : INotifyPropertyChanged
    {
        /// <summary>
        /// バックアップツールランチャー情報
        /// </summary>
        private LauncherInfo backuptoolInfo;
        /// <summary>
        /// 起動ランチャー情報
        /// </summary>
        private InstalledInfo ymstartupInfo;

        /// <summary>
        /// 共通モジュールの情報を保持するクラスです
        /// </summary>
        public CommonModuleData()
        {
            // Loads at once, so both properties are set, possibly to null, when construction
            // finishes.
            this.Refresh();
        }

        /// <summary>
        /// 共通モジュールの情報をレジストリから再取得
        /// </summary>
        public void Refresh()
        {
            this.LoadFromRegistry();
        }

        /// <summary>
        /// バックアップツールランチャー情報の取得
        /// </summary>
        public LauncherInfo BackupToolInfo
        {
            get
            {
                return this.backuptoolInfo;
            }
            private set
            {
                this.backuptoolInfo = value;
                // Raised on every assignment, even when the value is unchanged, so each Refresh
                // notifies listeners.
                this.OnPropertyChanged("BackupToolInfo");
            }
        }

        /// <summary>
        /// スタートアップ情報の取得
        /// </summary>
        public InstalledInfo YmStartupInfo
        {
            get
            {
                return this.ymstartupInfo;
            }
            // Unlike BackupToolInfo, this setter is public, so callers can replace the value and
            // bindings are still notified.
            set
            {
                this.ymstartupInfo = value;
                this.OnPropertyChanged("YmStartupInfo");
            }
        }

        /// <summary>
        /// プロパティ値変更
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// ランチャーアプリのレジストリから情報を取得する
        /// </summary>
        private void LoadFromRegistry()
        {
            //------------------
            // バックアップCD用
            //------------------
            try
            {
                var infos = LauncherInfo15.LoadFromRegistry();
                // 9009:バックアップツールのコード
                infos = infos
                    .Where(i => (i.Generation == ProductGeneration.GEN2012) && (i.Code == 9009));
                // FirstOrDefault yields null when no GEN2012 entry with that code exists; if
                // several match, the first in registry order wins.
                this.BackupToolInfo = infos.FirstOrDefault();
            }
            catch
            {
                // Any exception from reading or filtering becomes null here, and the startup
                // lookup below still runs.
                this.BackupToolInfo = null;
            }

            //------------------
            // スタートアップ用
            //------------------
            try
            {
                var infos = InstalledInfo.ReadFromRegistry();
                // Entries with a null or empty StartupPath are skipped, so a non-null
                // YmStartupInfo set by this method has a startup path.
                infos = infos.Where(i => !string.IsNullOrEmpty(i.StartupPath));
                this.YmStartupInfo = infos.FirstOrDefault();
            }
            catch
            {
                this.YmStartupInfo = null;
            }
        }

        /// <summary>
        /// プロパティ値変更を通知します
        /// </summary>
        /// <param name="propertyName"></param>
        private void OnPropertyChanged(string propertyName)
        {
            // Nothing is raised when no handler is attached.
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}

/*
 * Holds the text and icon of the retry dialog shown when product applications are still running
 * during an update. IsRunningObtatoPrograms queries the running product apps, fills the message
 * properties and icon, and sends the process list through the messenger, while the
 * change-notifying setters let bound views refresh. When only hidden processes remain, the dialog
 * switches to a warning that asks for a Windows restart instead of a retry.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Windows.Media.Imaging;
using System.Windows.Interop;
using System.Windows.Threading;
using Obtato.YmUpdateBatch.Mvvm;
using Obtato.YmUtil;

namespace Obtato.YmUpdateBatch {
    internal class RetryViewModel : INotifyPropertyChanged {
        // 起動しているアプリケーションの数（非表示プロセスを除く）
        int _runningProcessDisplayCount = 0;
        public event PropertyChangedEventHandler PropertyChanged;

        public RetryViewModel() {
            this.CreateWarningImageSource();
            this.CreateInformationImageSource();
            // Both icons are built first so either can be assigned later; the information icon is
            // the default.
            this.IconImageSource = this.InformationImageSource;
        }

        string _message1 = null;
        public string Message1 {
            get {
                return _message1;
            }
            set {
                // Equal values return early, so no change event fires for them; the other setters
                // follow the same rule.
                if (_message1 == value) {
                    return;
                }
                _message1 = value;
                this.OnPropertyChanged("Message1");
            }
        }

        string _runningProcessList = null;
        public string RunningProcessList {
            get {
                return this._runningProcessList;
            }
            set {
                if (this._runningProcessList == value) {
                    return;
                }
                this._runningProcessList = value;
                this.OnPropertyChanged("RunningProcessList");
            }
        }

        string _message2 = null;
        public string Message2 {
            get {
                return this._message2;
            }
            set {
                if (this._message2 == value) {
                    return;
                }
                this._message2 = value;
                this.OnPropertyChanged("Message2");
            }
        }

        public string Title {
            get {
                return "Fabrikamオンラインアップデート";
            }
        }

        public BitmapSource WarningImageSource { get; private set; }
        public BitmapSource InformationImageSource { get; private set; }
        public BitmapSource IconImageSource { get; private set; }

        /// <summary>
        /// Returns false only when no product app runs at all; if every running app is hidden it
        /// still returns true and shows the warning text.
        /// </summary>
        public bool IsRunningObtatoPrograms() {
            var runningList = new List<ExeData>(AppProcessList.GetRunningProductApps());
            if (runningList.Count < 1) {
                return false;
            }

            this._runningProcessDisplayCount = 0;
            var sb = new System.Text.StringBuilder();

            for (var i = 0; i < runningList.Count; i++) {
                // Entries whose name starts with [hidden] are left off the list and out of the
                // count.
                if (runningList[i].ExeJapaneseName.StartsWith("[hidden]")) {
                    continue;
                }

                this._runningProcessDisplayCount++;
                // Each visible name sits on its own line indented two spaces; e.g. apps A and B
                // give "  A\r\n  B" once the trailing line break is trimmed.
                sb.Append("  ");
                sb.AppendLine(runningList[i].ExeJapaneseName);
            }

            if (0 < this._runningProcessDisplayCount) {
                this.IconImageSource = this.InformationImageSource;
                this.Message1 = "オンラインアップデートを続行するためには、\r\n起動中のFabrikam製品を終了する必要があります。\r\nアップデートを続行する場合は、この画面を残したまま、\r\n起動している以下のFabrikam製品";
                this.RunningProcessList = sb.ToString().TrimEnd('\r', '\n');
                Message2 = "を終了（×ボタンをクリック）してから、\r\n[再試行]ボタンをクリックしてください。";
            } else {
                // Only hidden apps are running: the warning icon is shown, and the list and second
                // message are cleared.
                this.IconImageSource = this.WarningImageSource;
                this.Message1 = "Fabrikam製品が正常に終了していません。\r\nWindowsを再起動して、再度Fabrikam製品から\r\nオンラインアップデートを行ってください。";
                this.RunningProcessList = "";
                this.Message2 = "";
            }
            // Sent in both cases, with an empty list in the warning case.
            Messenger.Default.Send<ProcessRunningMessage>(this, new ProcessRunningMessage(this.RunningProcessList));

            return true;
        }

        private void OnPropertyChanged(string propertyName) {
            // The handler is copied to a local first, so a subscriber removed between the check
            // and the call cannot cause a null invocation.
            var changed = this.PropertyChanged;
            if (changed != null) {
                changed(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        
        /// <summary>
        /// Converts the system icon handle into a WPF bitmap; Int32Rect.Empty takes the whole icon.
        /// </summary>
        private void CreateWarningImageSource() {
            System.Drawing.Icon icon = System.Drawing.SystemIcons.Warning;

            this.WarningImageSource = System.Windows.Interop.Imaging.CreateBitmapSourceFromHIcon(
                icon.Handle,
                System.Windows.Int32Rect.Empty,
                System.Windows.Media.Imaging.BitmapSizeOptions.FromEmptyOptions());
        }
        private void CreateInformationImageSource() {
            System.Drawing.Icon icon = System.Drawing.SystemIcons.Information;

            this.InformationImageSource = System.Windows.Interop.Imaging.CreateBitmapSourceFromHIcon(
                icon.Handle,
                System.Windows.Int32Rect.Empty,
                System.Windows.Media.Imaging.BitmapSizeOptions.FromEmptyOptions());
        }

    }
}

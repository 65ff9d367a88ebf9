/*
 * One update module from the update list, built from a server ModuleEntry or by data-contract
 * deserialization. Its data members travel between processes. IsSelected and IsVisible are UI
 * state that raises PropertyChanged only on a real change. The required level and the segment
 * string are turned into flags and a Segment, which IsInstallableSegment compares with the user's
 * segment.
 */
using System.ComponentModel;
using System.Runtime.Serialization;
using Obtato.IxroTo.BizLogic.OnlineUpdate;
using Obtato.YmServer;
using Obtato.YmWorkflow.Downloader;

namespace Obtato.YmWorkflow.UpdateFireworks
{
    /// <summary>
    /// 更新リストのアップデートモジュールです。小文字の名前はサーバーの応答データの項目です。
    /// required は 0: 任意、1: 必須、2: 緊急 です。
    /// </summary>
    [DataContract]
    public class UpdateModuleInfo : IDownloadableModule, INotifyPropertyChanged
    {
        private bool isSelected;
        /// <summary>
        /// Not a data member; HiddenModuleList is what persists which modules are hidden.
        /// </summary>
        private bool isVisible = true;

        public UpdateModuleInfo()
        {
        }

        public UpdateModuleInfo(ModuleEntry entry)
        {
            module_id = entry.module_id;
            module_name = entry.module_name;
            required = entry.required;
            segment = entry.segment;
            cmd_line_info = entry.cmd_line_info;
            FileName = entry.file_name;
            Url = UpdateServer.GetModuleUrl(entry.file_name);
            // A null or empty mskb_name leaves MSKBInfo null, which makes IsMSKB false.
            if (!string.IsNullOrEmpty(entry.mskb_name))
                MSKBInfo = new MSKBInfo { MSKBName = entry.mskb_name };
        }

        [DataMember] public long module_id { get; set; }
        [DataMember] public string module_name { get; set; }
        [DataMember] public int required { get; set; }
        [DataMember] public string segment { get; set; }
        [DataMember] public string cmd_line_info { get; set; }
        [DataMember] public string Url { get; set; }
        [DataMember] public string FileName { get; set; }
        [DataMember] public MSKBInfo MSKBInfo { get; set; }

        /// <summary>必要契約ランク</summary>
        public Segment Segment
        {
            // Parsed from the stored string on each read, so changing segment changes the result.
            get { return Segment.Parse(segment); }
        }

        /// <summary>必須以上かどうか</summary>
        public bool IsMoreThanRequired
        {
            // Example: required 1 or 2 gives true here and 0 gives false; IsUrgent below is true
            // only from 2.
            get { return required >= 1; }
        }

        /// <summary>緊急かどうか</summary>
        public bool IsUrgent
        {
            get { return required >= 2; }
        }

        /// <summary>Microsoft 社の更新プログラムかどうか</summary>
        public bool IsMSKB
        {
            get { return MSKBInfo != null; }
        }

        /// <summary>選択状態</summary>
        public bool IsSelected
        {
            get { return isSelected; }
            set
            {
                // Equal values return early, so no event fires for a set that changes nothing.
                if (isSelected == value)
                    return;
                isSelected = value;
                OnPropertyChanged("IsSelected");
            }
        }

        /// <summary>一覧に表示するかどうか</summary>
        public bool IsVisible
        {
            get { return isVisible; }
            set
            {
                if (isVisible == value)
                    return;
                isVisible = value;
                OnPropertyChanged("IsVisible");
            }
        }

        /// <summary>選択を変更してよいか確かめるコマンド</summary>
        public CheckingCommand Checking { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// 利用者の契約ランクで導入できるかどうか。ランクのないモジュール、パッケージとバージョンアップ製品は誰でも導入でき、
        /// それ以外は利用者のランクが必要契約ランク以上なら導入できます。
        /// </summary>
        public bool IsInstallableSegment(Segment userSegment)
        {
            Segment own = Segment;
            // Example: module rank 2 with user rank 3 gives true; user rank 1 or no user segment
            // gives false; a module with no segment or rank 0 always gives true.
            if (own == null || own.Rank == 0)
                return true;
            return userSegment != null && userSegment.Rank >= own.Rank;
        }

        [OnDeserialized]
        private void OnDeserialized(StreamingContext context)
        {
            // Deserialization skips constructors and field initializers, so without this every
            // received module would start hidden.
            isVisible = true;
        }

        protected virtual void OnPropertyChanged(string propertyName)
        {
            // Copying the handler first means a subscriber removed on another thread cannot leave
            // a null delegate between the check and the call.
            var handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}

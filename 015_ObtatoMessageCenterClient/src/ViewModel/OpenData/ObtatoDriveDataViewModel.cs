/*
 * One shared data item (an OL-linked data or a drive file) in the shared-data list. Its state
 * shown to the user is worked out from who holds the item's lock and whether an upload is pending.
 * Expanding, selecting, reading and date changes are reported to the list through events; expanding
 * an item with unread comments sends their read mark.
 */
namespace Obtato.MessageCenter.Client
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Threading;
    using Obtato.Drive.OLRenkei.Interface;
    using Obtato.Drive.OLRenkei.Interface.DotNet35;
    using Obtato.MessageCenter.Client.Model;
    using Obtato.MessageCenter.Client.OLRenkei.Model;

    /// <summary>
    /// 共有データ 1 件
    /// </summary>
    public class ObtatoDriveDataViewModel : ViewModelBase
    {
        /// <summary>
        /// メッセージの自動更新の間隔
        /// </summary>
        private static readonly TimeSpan AutoRefreshInterval = TimeSpan.FromSeconds(30);

        /// <summary>
        /// Its Message object supplies read marks, comment lists, diff refresh and posting for this
        /// item.
        /// </summary>
        private readonly OpenDataViewModel owner;

        /// <summary>
        /// Replaced whole by Update; every property reads the current model, so none of them cache
        /// a value.
        /// </summary>
        private ObtatoDriveDataModel model;

        /// <summary>
        /// Compared with ExclusiveUserId in DataState to tell the user's own lock from another
        /// user's lock; Update replaces it.
        /// </summary>
        private string userId;

        private bool isExpanded;

        private bool isSelected;

        /// <summary>
        /// Set while selection events are being raised, so that re-entrant changes to IsSelected
        /// raise no further events.
        /// </summary>
        private bool isRaisingSelection;

        /// <summary>
        /// True while the comment list for CommentKey is not marked read. The constructor fills it
        /// from HasUnreadComments, so owner.Message must already be usable when the item is built.
        /// </summary>
        private bool readFlg;

        /// <summary>
        /// Set by the list for the whole group; the setter raises PropertyChanged on every
        /// assignment.
        /// </summary>
        private bool groupReadFlg;

        private DateTime? groupMaxDateTime;

        /// <summary>
        /// Null whenever auto refresh is not running.
        /// </summary>
        private DispatcherTimer autoRefreshTimer;

        public ObtatoDriveDataViewModel(string userId, ObtatoDriveDataModel model, OpenDataViewModel owner)
        {
            this.userId = userId;
            this.model = model;
            this.owner = owner;
            this.readFlg = this.HasUnreadComments;
            // Closing the detail only clears the selection, which raises IsUnselectedChanged.
            this.CloseDatailCommand = new DelegateCommand(() => this.IsSelected = false);
            this.PostMessageCommand = new DelegateCommand<object>(this.PostMessage);
        }

        public event EventHandler IsExpandedChanged;

        public event EventHandler IsSelectedChanged;

        public event EventHandler IsUnselectedChanged;

        public event EventHandler IsReadChanged;

        public event EventHandler IsDateTimeChanged;

        public byte Kind
        {
            get { return this.model.Kind; }
        }

        /// <summary>
        /// データID（OL連携ではサービス契約ID）
        /// </summary>
        public string DataId
        {
            // Same value as FileId; both read model.FileId.
            get { return this.model.FileId; }
        }

        public string FileId
        {
            get { return this.model.FileId; }
        }

        public string BusinessGroupId
        {
            get { return this.model.BusinessGroupId; }
        }

        public string BusinessGroupName
        {
            get { return this.model.BusinessGroupName; }
        }

        /// <summary>
        /// 一覧でまとめる単位（事業グループ）
        /// </summary>
        public string GroupKey
        {
            // Same value as BusinessGroupId.
            get { return this.model.BusinessGroupId; }
        }

        /// <summary>
        /// 並び順の第 1 キー（事業グループ）
        /// </summary>
        public string SortKey1
        {
            get { return this.model.BusinessGroupName; }
        }

        /// <summary>
        /// 並び順の第 2 キー（データの種類）
        /// </summary>
        public byte SortKey2
        {
            get { return this.model.Kind; }
        }

        /// <summary>
        /// 並び順の第 3 キー（ファイル名）
        /// </summary>
        public string SortKey3
        {
            get { return this.model.FileName; }
        }

        /// <summary>
        /// 並び順の第 4 キー（フォルダー）
        /// </summary>
        public string SortKey4
        {
            get { return this.model.Location; }
        }

        /// <summary>
        /// 並び順の第 5 キー（ファイルの種類）
        /// </summary>
        public string SortKey5
        {
            // For example, "data.xlsx" gives ".xlsx". A null name is treated as empty, which gives
            // an empty extension.
            get { return System.IO.Path.GetExtension(this.model.FileName ?? string.Empty); }
        }

        public string DIDataName
        {
            get { return this.model.FileName; }
        }

        public string DisplayDataName
        {
            get { return this.model.FileName; }
        }

        public string DisplayOfficeName
        {
            get { return this.model.BusinessGroupName; }
        }

        public byte ProcessingState
        {
            get { return this.model.ProcessingState; }
        }

        public string ExclusiveUserObtatoId
        {
            get { return this.model.ExclusiveUserObtatoId; }
        }

        public string ExclusiveUserLastName
        {
            get { return this.model.ExclusiveUserLastName; }
        }

        public string ExclusiveUserFirstName
        {
            get { return this.model.ExclusiveUserFirstName; }
        }

        public DateTime? CommitDateTime
        {
            get { return this.model.CommitDateTime; }
        }

        /// <summary>
        /// データの状態（反映待ち、自分または他の人の監査中・編集中、未使用）
        /// </summary>
        public ObtatoDriveDataState DataState
        {
            get
            {
                // The checks run in order and the first match wins. A pending or running upload
                // overrides any lock. With no lock holder, an item with a commit time is Related
                // and one without is NotRelated. A holder equal to userId gives Audit for OL data
                // or Edited for other data; any other holder gives the ByOther variants. For
                // example, Kind Ol, holder "u1", userId "u1" and no upload gives Audit.
                if (this.model.ProcessingState == Obtato.Drive.OLRenkei.Interface.ProcessingState.WaitingToProcess
                    || this.model.ProcessingState == Obtato.Drive.OLRenkei.Interface.ProcessingState.Processing)
                {
                    return ObtatoDriveDataState.Upload;
                }

                bool isOl = this.model.Kind == DataKind.Ol;
                if (string.IsNullOrEmpty(this.model.ExclusiveUserId))
                {
                    return this.model.CommitDateTime.HasValue ? ObtatoDriveDataState.Related : ObtatoDriveDataState.NotRelated;
                }

                if (this.model.ExclusiveUserId == this.userId)
                {
                    return isOl ? ObtatoDriveDataState.Audit : ObtatoDriveDataState.Edited;
                }

                return isOl ? ObtatoDriveDataState.AuditByOther : ObtatoDriveDataState.EditedByOther;
            }
        }

        public bool IsExpanded
        {
            get { return this.isExpanded; }
            set
            {
                // Setting the same value does nothing, so an item that is already expanded does
                // not send its read mark again.
                if (this.isExpanded == value)
                {
                    return;
                }

                this.isExpanded = value;
                this.OnPropertyChanged("IsExpanded");
                // The order is PropertyChanged, then IsExpandedChanged, then, only on expand, the
                // read mark. Collapsing sends nothing.
                Raise(this.IsExpandedChanged);
                if (value)
                {
                    this.owner.Message.SendMessageRead(this.Kind.ToString(), this.DataId);
                    // ReadFlg is read again from the message store after the mark is sent, so it
                    // drops only if the store now reports the comments as read. When it changes,
                    // IsReadChanged is raised.
                    this.ReadFlg = this.HasUnreadComments;
                }
            }
        }

        public bool IsSelected
        {
            get { return this.isSelected; }
            set
            {
                if (this.isSelected == value)
                {
                    return;
                }

                // The field and PropertyChanged are updated before any event, so handlers see the
                // new value.
                this.SetIsSelected(value);
                // Only re-entry on this same item is caught. If a handler sets this item's
                // IsSelected again, the value is stored and announced, but no nested selection
                // event is raised.
                if (this.isRaisingSelection)
                {
                    // 一覧が選択の通知の中で選択し直す（SelectedItem）ときは、もう通知しない
                    return;
                }

                // The finally block clears the flag even when a handler throws, so later
                // selections still raise events.
                this.isRaisingSelection = true;
                try
                {
                    // True raises IsSelectedChanged and false raises IsUnselectedChanged; only one
                    // of the two is raised per change.
                    Raise(value ? this.IsSelectedChanged : this.IsUnselectedChanged);
                }
                finally
                {
                    this.isRaisingSelection = false;
                }
            }
        }

        /// <summary>
        /// 未読のコメントがあるかどうか
        /// </summary>
        public bool ReadFlg
        {
            get { return this.readFlg; }
            set
            {
                // An unchanged value raises neither PropertyChanged nor IsReadChanged.
                if (this.readFlg == value)
                {
                    return;
                }

                this.readFlg = value;
                this.OnPropertyChanged("ReadFlg");
                Raise(this.IsReadChanged);
            }
        }

        /// <summary>
        /// 同じグループのどれかに未読のコメントがあるかどうか
        /// </summary>
        public bool GroupReadFlg
        {
            get { return this.groupReadFlg; }
            set
            {
                // No equality check, so every assignment raises PropertyChanged.
                this.groupReadFlg = value;
                this.OnPropertyChanged("GroupReadFlg");
            }
        }

        /// <summary>
        /// 同じグループの最新の反映日時
        /// </summary>
        public DateTime? GroupMaxDateTime
        {
            get { return this.groupMaxDateTime; }
            set
            {
                this.groupMaxDateTime = value;
                this.OnPropertyChanged("GroupMaxDateTime");
            }
        }

        /// <summary>
        /// 詳細で選択中のタブ
        /// </summary>
        public int SelectDataTab { get; set; }

        /// <summary>
        /// 詳細を閉じる
        /// </summary>
        public DelegateCommand CloseDatailCommand { get; private set; }

        /// <summary>
        /// 選択状態をイベントなしで設定します。
        /// </summary>
        public void SetIsSelectedInternal()
        {
            // Only ever selects. It updates the field and PropertyChanged but raises neither
            // selection event, so the list is not notified.
            this.SetIsSelected(true);
        }

        /// <summary>
        /// OL連携の最新の状態を反映します。
        /// </summary>
        public void UpdateOLRenkei(string userId, ObtatoDriveDataModel data)
        {
            // OL data is taken as delivered apart from the group fill-in that Update does.
            this.Update(userId, data);
        }

        /// <summary>
        /// ドライブ連携の最新の状態を反映します。
        /// </summary>
        public void UpdateYDRenkei(string userId, ObtatoDriveDataModel data, bool isSameGroup)
        {
            // Missing group id and name are filled from the current model, and Kind is forced to
            // the current kind. The caller's data object is changed in place.
            data.BusinessGroupId = data.BusinessGroupId ?? this.model.BusinessGroupId;
            data.BusinessGroupName = data.BusinessGroupName ?? this.model.BusinessGroupName;
            data.Kind = this.model.Kind;
            this.Update(userId, data);
        }

        /// <summary>
        /// アップロードの状態が変わったことを通知します。
        /// </summary>
        public void UpdateUploadSate()
        {
            // Only DataState is announced, so bindings re-run the state checks against the current
            // model.
            this.OnPropertyChanged("DataState");
        }

        /// <summary>
        /// メッセージ欄の表示中、メッセージを定期的に更新します。
        /// </summary>
        public void StartAutoRefreshing(object view)
        {
            // Any earlier timer is stopped first, so an item runs at most one timer.
            this.EndAutoRefreshing();
            this.autoRefreshTimer = new DispatcherTimer { Interval = AutoRefreshInterval };
            // The DispatcherTimer ticks on its dispatcher's thread every 30 seconds. Messages is
            // announced only when RefreshDiffMessage returns true.
            this.autoRefreshTimer.Tick += (s, e) =>
            {
                if (this.owner.Message.RefreshDiffMessage(this.Kind.ToString(), this.DataId))
                {
                    this.OnPropertyChanged("Messages");
                }
            };
            this.autoRefreshTimer.Start();
        }

        public void EndAutoRefreshing()
        {
            if (this.autoRefreshTimer != null)
            {
                this.autoRefreshTimer.Stop();
                // Clearing the reference makes a second call do nothing.
                this.autoRefreshTimer = null;
            }
        }

        /// <summary>
        /// このデータのコメント（表示のたびに取り直す写し）
        /// </summary>
        public IList<DataMessageDetail> Messages
        {
            // Every get builds a new list from the store, so editing the returned list does not
            // change the stored comments.
            get { return this.owner.Message.GetMessages(this.CommentKey).ToList(); }
        }

        /// <summary>
        /// 一覧のコメントに未読があるかどうか
        /// </summary>
        private bool HasUnreadComments
        {
            // Reads IsAlreadyRead from the collection the store returns for this item's key.
            get { return !this.owner.Message.GetMessages(this.CommentKey).IsAlreadyRead; }
        }

        /// <summary>
        /// コメントのキー（データの種類:データID）
        /// </summary>
        private string CommentKey
        {
            // For example, Kind 1 and DataId "A01" give "1:A01". The calls that send read marks,
            // refresh and post pass the kind and id separately rather than this key.
            get { return string.Format("{0}:{1}", this.Kind, this.DataId); }
        }

        /// <summary>
        /// コメントを投稿するコマンド（引数: 入力したテキスト）
        /// </summary>
        public DelegateCommand<object> PostMessageCommand { get; private set; }

        private void PostMessage(object text)
        {
            // The argument is cast with "as", so a non-string argument reaches FormedMessage as
            // null.
            this.owner.Message.PostMessage(this.Kind.ToString(), this.DataId, new FormedMessage(text as string));
            // Announced after posting so the view fetches a fresh copy that includes the new
            // comment.
            this.OnPropertyChanged("Messages");
        }

        private void Update(string userId, ObtatoDriveDataModel data)
        {
            // Worked out before the model is replaced. Two null commit times count as unchanged.
            bool dateChanged = data.CommitDateTime != this.model.CommitDateTime;
            this.userId = userId;
            data.BusinessGroupId = data.BusinessGroupId ?? this.model.BusinessGroupId;
            data.BusinessGroupName = data.BusinessGroupName ?? this.model.BusinessGroupName;
            this.model = data;
            // An empty property name tells bindings that all properties changed, which covers
            // every getter that reads the new model.
            this.OnPropertyChanged(string.Empty);
            if (dateChanged)
            {
                // Raised after the property notices, so list handlers see the new dates when they
                // re-sort or regroup.
                Raise(this.IsDateTimeChanged);
            }
        }

        private void SetIsSelected(bool value)
        {
            this.isSelected = value;
            this.OnPropertyChanged("IsSelected");
        }

        /// <summary>
        /// Skips the call when nothing is subscribed.
        /// </summary>
        private void Raise(EventHandler handler)
        {
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }
    }
}

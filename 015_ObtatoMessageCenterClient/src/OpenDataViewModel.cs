/*
 * Backs a list of drive data rows with commands to open, download, discard, take over or revert a
 * row; each command builds an operation object and hands it CtrlProgress, and most also pass an
 * update callback. Incoming lists go through UpdateList, which rebuilds the row view models under
 * obtatoDriveDataLock and carries over expand state. It also recomputes each group's read flag and
 * latest date, and reselects the last shown row. SetGroupAndSort then wraps a sorted copy of the
 * rows in a fresh grouped view. Selection, the detail pane and LastSelectedData are kept in step
 * through the SelectedItem setter and ShowData.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Windows;
using System.Windows.Data;
using System.ComponentModel;
using Obtato.CommonApp.CCProxy.Communication.Util;
using Obtato.CommonApp.CCProxy.Communication;
using Obtato.MessageCenter.Client.Center;
using Obtato.MessageCenter.Client.Model;
using Obtato.MessageCenter.Client.OLRenkei;
using Obtato.MessageCenter.Client.YDRenkei;
using System.Windows.Threading;
using Obtato.Drive.OLRenkei.Interface.DotNet35;
using Obtato.Drive.OLRenkei.Interface.DTO;
using Obtato.MessageCenter.Client.Ymc.OpeLog;
using Obtato.MessageCenter.Client.OLRenkei.Model;
using Obtato.MessageCenter.Client.Properties;

namespace Obtato.MessageCenter.Client
{
    // Common: the OL renkei helper class, not the namespace Obtato.MessageCenter.Common
    using Common = Obtato.MessageCenter.Client.OLRenkei.Common;

    /// <summary>
    /// Row state lives in obtatoDriveDataViewModels, while the bound grouped view is
    /// CollectionDataList. That view is rebuilt from a sorted copy instead of tracking the list, so
    /// any change to the set or order of rows needs SetGroupAndSort or SortDataList afterwards
    /// before it shows up.
    /// </summary>
    public class OpenDataViewModel : ViewModelBase
    {
        //ObtatoDrive用#-------------------------------------------------------------------
        private bool isUploadStart = false;
        /// <summary>
        /// Replaced wholesale by UpdateList and ClearObtatoDriveDataList. The row instances inside
        /// are the same objects as in CollectionDataList's source copy, so edits to a row object
        /// reach the view's items, while additions, removals and reordering need a rebuilt view.
        /// </summary>
        private IList<ObtatoDriveDataViewModel> obtatoDriveDataViewModels = new List<ObtatoDriveDataViewModel>();
        /// <summary>
        /// Taken by ClearObtatoDriveDataList, UpdateList, UpdateOLData and UpdateYDData around
        /// swapping or walking the row list; the selection, ShowData and UpdateGroup paths read the
        /// list without taking it.
        /// </summary>
        private readonly object obtatoDriveDataLock = new object();
        private ICollectionView collectionDataList;
        private Visibility progress;
        private bool isBusy = false;
        private Visibility _FilteringDataNotExistMessageVisibility;
        private Visibility _ShareDataNotExistMessageVisibility;
        private Visibility fileItemListVisibility;
        private Visibility sortItemListVisibility;
        private int sortItemSelectIndex;
        private int filterItemSelectIndex;
        private ObtatoDriveDataViewModel selectedItem;
        private bool isOpenDetail;
        /// <summary>
        /// Set only while UpdateGroupExpanded runs, so the IsExpanded writes it makes on other rows
        /// of the group, and any IsExpandedChanged they raise back here, don't start a nested group
        /// update.
        /// </summary>
        private bool updateExpanded;

        /// <summary>
        /// コメント投稿コマンド
        /// </summary>
        public DelegateCommand<object> PostCommentCommand { get; private set; }
	    /// <summary>
	    /// GetListコマンド
	    /// </summary>
        public DelegateCommand<object> GetListCommand { get; private set; }
	    /// <summary>
	    /// DataOpenコマンド
	    /// </summary>
        public DelegateCommand<object> OpenDataCommand { get; private set; }
	    /// <summary>
	    /// DataOpenコマンド(YD用)
	    /// </summary>
        public DelegateCommand<object> OpenDataCommandYD { get; private set; }
	    /// <summary>
	    /// 破棄コマンド【共有データ】
	    /// </summary>
        public DelegateCommand<object> DiscardCommand { get; private set; }
	    /// <summary>
	    /// 管理者権限による強制破棄コマンド【共有データ】
	    /// </summary>
        public DelegateCommand<object> InteceptCommand { get; private set; }
	    /// <summary>
	    /// 取り戻しコマンド【共有データ】
	    /// </summary>
        public DelegateCommand<object> RevertCommand { get; private set; }
	    /// <summary>
	    /// ダウンロードコマンド【共有データ】
	    /// </summary>
        public DelegateCommand<object> DownloadCommand { get; private set; }
	    /// <summary>
	    /// ダウンロードコマンド【YD】
	    /// </summary>
        public DelegateCommand<object> DownloadCommandYD { get; private set; }

        /// <summary>
        /// ヘルプページを開くコマンド
        /// </summary>
        public DelegateCommand<object> HelpPageCommand { get; private set; }   

	    public string ConfOpeHelpUrl {get; private set;}
	    public string OpenFromYDriveHelpUrl {get; private set;}
        public string ShareDataDescriptionUrl { get; private set; }

        public ObtatoDataMessageModel Message { get; private set; }

        /// <summary>
        /// A getter with side effects: besides the result, it sets which of the two empty-list
        /// messages is visible, so callers raise its change notification to get both recomputed.
        /// Example: rows present, filter index 1 and no row with ReadFlg gives true, with only the
        /// filtering message shown.
        /// </summary>
        public bool IsNotExistData
        {
            get
            {
                // While the progress bar shows, report data as present and leave both message
                // visibilities as they were.
                if (this.Progress == Visibility.Visible)
                {
                    return false;
                }

                bool isNotExisData = false;
                // An empty list shows the no-shared-data message whatever filter is selected.
                if (this.ObtatoDriveDataViewModels.Count == 0)
                {
                    isNotExisData = true;
                    this.FilteringDataNotExistMessageVisibility = Visibility.Hidden;
                    this.ShareDataNotExistMessageVisibility = Visibility.Visible;
                }
                else if (this.FilterItemSelectIndex != 0)
                {
                    // Counts rows whose group holds a read-flagged row, so the count is zero
                    // exactly when no row at all has ReadFlg. Example: groups A, A, B with ReadFlg
                    // only on the second A row counts 2, so data is reported as present.
                    var cnt = 0;
                    foreach (var item in this.ObtatoDriveDataViewModels)
                    {
                        if (this.ObtatoDriveDataViewModels.Any(y => y.GroupKey == item.GroupKey && y.ReadFlg))
                        {
                            cnt++;
                        }
                    }

                    if (cnt == 0)
                    {
                        isNotExisData = true;
                        this.FilteringDataNotExistMessageVisibility = Visibility.Visible;
                    }
                    else
                    {
                        isNotExisData = false;
                        this.FilteringDataNotExistMessageVisibility = Visibility.Hidden;
                    }

                    this.ShareDataNotExistMessageVisibility = Visibility.Hidden;
                }
                else
                {
                    isNotExisData = false;
                    this.FilteringDataNotExistMessageVisibility = Visibility.Hidden;
                    this.ShareDataNotExistMessageVisibility = Visibility.Hidden;
                }

                return isNotExisData;
            }
        }

        /// <summary>
        /// Consumed by ShowData: when true, the next ShowData call resets it to false and returns
        /// null without recording or selecting anything.
        /// </summary>
        public bool UnreadDataMessage { get; set; }

        public IPublicURLManager UrlManager { get; private set; }

        public SortItemModel SortItem { get; private set; }
        public FilterItemModel FilterItem { get; private set; }

        public YDCasheMoniter YdCasheMoniter { get; private set; }
        public YDUpdateMoniter YdUpMoniter { get; private set; }
		
        ///コンストラクタ  --------------------------------------------------------------
        public OpenDataViewModel()
        {
            // Message must exist before any GetList run, since execGetListCommand sets its refresh
            // flag and UpdateList calls its Refresh.
            this.Message = new ObtatoDataMessageModel();
            ///**********************
            ///**** Drive用 ******
            ///**********************
            PostCommentCommand = new DelegateCommand<object>(o => this.execPostCommentCommand(o) );
            GetListCommand = new DelegateCommand<object>(o => this.execGetListCommand(o) );
            // Only HelpPageCommand has a can-execute check that can return false; the row commands
            // stay enabled and their execute methods ignore any parameter that isn't an
            // ObtatoDriveDataViewModel.
            OpenDataCommand = new DelegateCommand<object>(o => this.execOpenDataCommand(o), o => this.canExecOpenDataCommand(o));
            OpenDataCommandYD = new DelegateCommand<object>(o => this.execOpenDataCommandYD(o), o => this.canExecOpenDataCommandYD(o));
            DiscardCommand = new DelegateCommand<object>(o => this.execDiscardCommand(o), o => this.canExecDiscardCommand(o));
            InteceptCommand = new DelegateCommand<object>(o => this.inteceptCommand(o), o => this.canInteceptCommand(o));
            RevertCommand = new DelegateCommand<object>(o => this.revertCommand(o), o => this.canRevertCommand(o));
            DownloadCommand = new DelegateCommand<object>(o => this.downloadCommand(o), o => this.canDownloadCommand(o));
            DownloadCommandYD = new DelegateCommand<object>(o => this.downloadCommandYD(o), o => this.canDownloadCommandYD(o));
            HelpPageCommand = new DelegateCommand<object>(o => this.execHelpPageCommand(o), o => this.canExecHelpPageCommand(o));
            // The help and description URLs are read from the shared URL manager once, below;
            // these properties are not reassigned afterwards.
            this.UrlManager = Obtato.CommonApp.CCProxy.Communication.Util.PublicURLManager.Singleton;

            this.UnreadDataMessage = false;

            //Progressバーはデフォルトで非表示
            this.progress = Visibility.Hidden;

            this.isBusy = false;

			this.ConfOpeHelpUrl = UrlManager.WhatsConfOpURL;
            this.OpenFromYDriveHelpUrl = UrlManager.OpenFromYDriveURL;
            this.ShareDataDescriptionUrl = UrlManager.RedirectPageShareDataDescriptionURL;

            // SelectedSortItem and SelectedFilterItem index these lists with the selection
            // indexes, which start at 0, so both lists need an entry at index 0 before the first
            // sort or filter lookup.
            this.SortItem = new SortItemModel();
            this.FilterItem = new FilterItemModel();
        }

        ///プロパティ  --------------------------------------------------------------

        #region ==== Drive用 ====
        /// <summary>
        /// Drive一覧
        /// </summary>
        public IList<ObtatoDriveDataViewModel> ObtatoDriveDataViewModels
        {
            get
            {
                return this.obtatoDriveDataViewModels;
            }
            set
            {
                // The setter only notifies; the grouped view keeps showing the old rows until
                // SetGroupAndSort or SortDataList runs.
                this.obtatoDriveDataViewModels = value;
                OnPropertyChanged(() => this.ObtatoDriveDataViewModels);
            }
        }

        /// <summary>
        /// ObtatoDrive一覧(OpenDataViewModel内にて作成)のすべての行データを削除する
        /// </summary>
        public void ClearObtatoDriveDataList()
        {
            // Clears the current list object, then installs a new empty list through the property
            // so bindings are notified, and rebuilds an empty grouped view. The null check covers
            // a list set to null through the property.
            lock (this.obtatoDriveDataLock)
            {
                if (this.ObtatoDriveDataViewModels != null)
                {
                    this.ObtatoDriveDataViewModels.Clear();
                    this.ObtatoDriveDataViewModels = new List<ObtatoDriveDataViewModel>();
                    SetGroupAndSort();
                }
            }
            // With LastSelectedData dropped, a later ShowData or ShowDataAndExpand without an
            // argument finds nothing to reselect.
            LastSelectedData = null;
        }

        /// <summary>
        /// ObtatoDriveDataView用のリフレッシュコールバック
        /// </summary>
        /// <remarks>Mainウィンドウがリフレッシュ完了したときに、OpenDataViewをリフレッシュさせる為に使用する。</remarks>
        public Action ObtatoDriveDataRefreshCallback { get; set; }

        public ICollectionView CollectionDataList
        {
            get
            {
                return collectionDataList;
            }
            set
            {
                collectionDataList = value;
                OnPropertyChanged(() => this.CollectionDataList);
                // IsNotExistData is re-raised on every view rebuild, so the empty-list messages
                // are recomputed after each data change.
                OnPropertyChanged(() => this.IsNotExistData);
            }
        }

        /// <summary>
        /// Resets the panel to its default state: detail closed, filter and sort back to index 0,
        /// and every row collapsed. Setting SortItemSelectIndex rebuilds CollectionDataList when
        /// rows exist, so the loop below walks the rebuilt view.
        /// </summary>
        public void CloseDispExpand()
        {
            if (CollectionDataList != null)
            {
                this.IsOpenDetail = false;
                this.FilterItemSelectIndex = 0;
                this.SortItemSelectIndex = 0;

                // LastSelectedData is captured before the collapse and written back afterwards, so
                // whatever the row updates set meanwhile, it ends up as it was.
                ObtatoDriveDataViewModel selectedItem = this.LastSelectedData;

                // In views built here, SourceCollection is the sorted copy, whose items are the
                // same instances as in the row list, so collapsing them collapses the real rows.
                foreach (var itemData in CollectionDataList.SourceCollection.Cast<ObtatoDriveDataViewModel>())
                {
                    itemData.IsExpanded = false;
                }

                this.LastSelectedData = selectedItem;
            }
        }

        /// <summary>
        /// フィルター項目変更
        /// </summary>
        public event EventHandler FilterItemChanged;
        private void OnFilterItemChanged()
        {
            if (FilterItemChanged != null)
            {
                this.FilterItemChanged.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// 並び替え項目変更
        /// </summary>
        public event EventHandler SortItemChanged;
        /// <summary>
        /// Raised from the SortItemSelectIndex setter after SortDataList has rebuilt the view, so
        /// handlers see the new order.
        /// </summary>
        private void OnSortItemChanged()
        {
            if (SortItemChanged != null)
            {
                this.SortItemChanged.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// IsNotExistData reads this value; CtrlProgress re-raises IsNotExistData after changing
        /// it.
        /// </summary>
        public Visibility Progress
        {
            get
            {
                return this.progress;
            }
            set
            {
                this.progress = value;
                base.OnPropertyChanged(() => this.Progress);
            }
        }

        public bool IsBusy
        {
            get
            {
                return this.isBusy;
            }
            set
            {
                this.isBusy = value;
                base.OnPropertyChanged(() => this.IsBusy);
            }
        }

        public Visibility FilteringDataNotExistMessageVisibility
        {
            get
            {
                return this._FilteringDataNotExistMessageVisibility;
            }
            set
            {
                this._FilteringDataNotExistMessageVisibility = value;
                base.OnPropertyChanged(() => this.FilteringDataNotExistMessageVisibility);
            }
        }

        public Visibility ShareDataNotExistMessageVisibility
        {
            get
            {
                return this._ShareDataNotExistMessageVisibility;
            }
            set
            {
                this._ShareDataNotExistMessageVisibility = value;
                base.OnPropertyChanged(() => this.ShareDataNotExistMessageVisibility);
            }
        }
        public Visibility FileItemListVisibility
        {
            get
            {
                return this.fileItemListVisibility;
            }
            set
            {
                this.fileItemListVisibility = value;
                base.OnPropertyChanged(() => this.FileItemListVisibility);
            }
        }

        public Visibility SortItemListVisibility
        {
            get
            {
                return this.sortItemListVisibility;
            }
            set
            {
                this.sortItemListVisibility = value;
                base.OnPropertyChanged(() => this.SortItemListVisibility);
            }
        }

        /// <summary>
        /// コメントを投稿する
        /// </summary>
        private void execPostCommentCommand(object source)
        {
        }

        /// <summary>
        /// Any parameter that isn't a RefreshMode, null included, counts as Manual. Manual sets
        /// Message.IsRefreshAll, which per the note in UpdateList makes the next Message.Refresh
        /// set MinTime to null.
        /// </summary>
        private void execGetListCommand(object param)
        {
            RefreshMode mode;
            if (param == null || !(param is RefreshMode))
            {
                mode = RefreshMode.Manual;
            }
            else
            {
                mode = (RefreshMode)param;
            }

            var dt = Common.Instance.DtVersion;
            var call = new DelegateCtrlProgress(CtrlProgress);

            //強制更新の場合、リフレッシュフラグ有効
            if (mode == RefreshMode.Manual)
            {
                this.Message.IsRefreshAll = true;
            }

            //GetListの実行
            var gl = new GetList(dt, this.UpdateList, call);
            // UpdateList receives the result, and CtrlProgress drives the progress bar while
            // GetList runs.
            gl.WaitExecute();
        }

        /// <summary>
        /// Wired as the YDUpdateMoniter list-update delegate in StartUploadMonitor; the parameter
        /// is cast straight to Dispatcher and handed to GetList. Unlike the manual path, it never
        /// sets Message.IsRefreshAll.
        /// </summary>
        private void execGetListCommandYd(object param)
        {
            var dispatcher = (Dispatcher)param;
            var dt = Common.Instance.DtVersion;
            var call = new DelegateCtrlProgress(CtrlProgress);

            //GetListの実行
            var gl = new GetList(dt, this.UpdateList, call, dispatcher);
            gl.WaitExecute();
        }

        /// <summary>
        /// The row is selected before the open starts, which through the SelectedItem setter marks
        /// the row and records it as LastSelectedData; UpdateOLData receives the changed row data.
        /// </summary>
        private void execOpenDataCommand(object param)
        {
            if (param == null || !(param is ObtatoDriveDataViewModel))
            {
                return;
            }

            var dt = Common.Instance.DtVersion;
            var ydd = (ObtatoDriveDataViewModel)param;
            var call = new DelegateCtrlProgress(CtrlProgress);
            
            this.SelectedItem = ydd;

            var open = new Open(dt, ydd, this.UpdateOLData, call);
            open.ProductId = "";
            open.OwnerWindow = Application.Current.MainWindow;
            open.Execute();
        }

        /// <summary>
        /// Taking over a lock goes ahead only when the row's exclusive user is the logged-in user;
        /// any other holder just gets a warning naming them. The question defaults to No, and only
        /// a result other than No continues.
        /// </summary>
        private void inteceptCommand(object param)
        {
            if (param == null || !(param is ObtatoDriveDataViewModel))
            {
                return;
            }

            var li = Common.GetLoginInfo();
            var ydd = (ObtatoDriveDataViewModel)param;
            var excUserObtatoId = ydd.ExclusiveUserObtatoId;
            //自分自身の場合
            if (li.ObtatoId.Equals(excUserObtatoId))
            {
                if (MessageBox.Show(Obtato.MessageCenter.Client.Properties.Resources.M003, "サンプル マイポータル", MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.No) != MessageBoxResult.No)
                {
                    var dt = Common.Instance.DtVersion;
                    var call = new DelegateCtrlProgress(CtrlProgress);

                    //GrabLockからOpenの呼出が安全なのでGrabLockに対して処理を行っています。
                    var gl = new GrabLock(dt, ydd, this.UpdateOLData, call);
                    gl.ProductId = "";
                    gl.OwnerWindow = Application.Current.MainWindow;
                    gl.Execute();
                }
            }
            //自分以外の場合
            else
            {
                var userName = string.Format(Obtato.MessageCenter.Client.Properties.Resources.M012, ydd.ExclusiveUserLastName, ydd.ExclusiveUserFirstName);
                MessageBox.Show(userName, "サンプル マイポータル", MessageBoxButton.OK, MessageBoxImage.Warning, MessageBoxResult.OK);
            }
        }

        /// <summary>
        /// Same shape as the other OL row commands: a BackTemporarySave operation owned by the main
        /// window, reporting progress through CtrlProgress and row changes through UpdateOLData.
        /// </summary>
        private void revertCommand(object param)
        {
            if (param == null || !(param is ObtatoDriveDataViewModel))
            {
                return;
            }

            var ydd = (ObtatoDriveDataViewModel)param;
            var dt = Common.Instance.DtVersion;
            var call = new DelegateCtrlProgress(CtrlProgress);

            var bts = new BackTemporarySave(dt, ydd, this.UpdateOLData, call);
            bts.ProductId = "";
            bts.OwnerWindow = Application.Current.MainWindow;
            bts.Execute();
        }

        /// <summary>
        /// No update callback is passed, so a finished download doesn't touch the row list from
        /// here.
        /// </summary>
        private void downloadCommand(object param)
        {
            if (param == null || !(param is ObtatoDriveDataViewModel))
            {
                return;
            }

            var ydd = (ObtatoDriveDataViewModel)param;
            var dt = Common.Instance.DtVersion;
            var call = new DelegateCtrlProgress(CtrlProgress);

            var dl = new Download(dt, ydd, call);
            dl.ProductId = "";
            dl.OwnerWindow = Application.Current.MainWindow;
            dl.Execute();
        }

        #region YDRenkei
        /// <summary>
        /// DataOpenコマンド実行(YD連携用)
        /// </summary>
        private void execOpenDataCommandYD(object param)
        {
            if (param == null || !(param is ObtatoDriveDataViewModel))
            {
                return;
            }

            // OPELOG Drive画面から会計への連携
            OpeLogger18.Instance.WriteOperationLog("DMP030-010", null);

            // BusinessGroupId and FileId arrive as decimal strings; long.Parse turns "42" into 42
            // and throws FormatException on anything non-numeric.
            var ydd = (ObtatoDriveDataViewModel)param;
            var call = new DelegateCtrlProgress(CtrlProgress);
            var businessGroupId = long.Parse(ydd.BusinessGroupId);
            var fileId = long.Parse(ydd.FileId);

            // Selected before YDOpen runs, as in the OL open; UpdateYDData receives the changed
            // data.
            this.SelectedItem = ydd;

            var open = new YDOpen(businessGroupId, fileId, ydd, this.UpdateYDData, call);
            open.Execute();
        }

        /// <summary>
        /// ダウンロードコマンド実行(YD連携用)
        /// </summary>
        private void downloadCommandYD(object param)
        {
            if (param == null || !(param is ObtatoDriveDataViewModel))
            {
                return;
            }

            var ydd = (ObtatoDriveDataViewModel)param;

            //ダウンロード先取得
            var saveFileDialog = new System.Windows.Forms.SaveFileDialog();
            saveFileDialog.FileName = ydd.DIDataName;
            saveFileDialog.Filter = "すべてのファイル(*.*)|*.*";
            saveFileDialog.FilterIndex = 1;
            // The default folder is an Obtato folder under the user's documents when it exists,
            // otherwise the documents folder itself; the suggested file name is the row's
            // DIDataName.
            var path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "Obtato");
            if (Directory.Exists(path))
            {
                saveFileDialog.InitialDirectory = path;
            }
            else
            {
                saveFileDialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            }
            // Cancelling returns before anything is parsed or started.
            if (saveFileDialog.ShowDialog() != System.Windows.Forms.DialogResult.OK)
            {
                return;
            }
            var savePath = saveFileDialog.FileName;
            var call = new DelegateCtrlProgress(CtrlProgress);
            var fileId = long.Parse(ydd.FileId);

            // The chosen path goes to YDDownload with no list-update callback, so the row list
            // isn't refreshed from here.
            var download = new YDDownload(long.Parse(ydd.BusinessGroupId), fileId, savePath, ydd, call);
            download.Execute();
        }
        #endregion YDRenkei

        /// <summary>
        /// Discard runs only after an explicit Yes on a question naming the row's exclusive user;
        /// No is the default button.
        /// </summary>
        private void execDiscardCommand(object param)
        {
            if (param == null || !(param is ObtatoDriveDataViewModel))
            {
                return;
            }

            var ydd = (ObtatoDriveDataViewModel)param;
            var excUserObtatoId = ydd.ExclusiveUserObtatoId;

            if (MessageBox.Show(string.Format(Obtato.MessageCenter.Client.Properties.Resources.M002, ydd.ExclusiveUserLastName, ydd.ExclusiveUserFirstName), "サンプル マイポータル", MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.No) == MessageBoxResult.Yes)
            {
                var dt = Common.Instance.DtVersion;
                var call = new DelegateCtrlProgress(CtrlProgress);

                var disCmd = new Discard(dt, ydd, this.UpdateOLData, call);
                disCmd.ProductId = "";
                disCmd.OwnerWindow = Application.Current.MainWindow;
                disCmd.Execute();
            }
        }

        #region ==== 集計系メソッド ====

        #region ==== コントロールプログレス ====
        /// <summary>
        /// プログレスバー制御
        /// </summary>
        /// <param name="dispFlg">表示フラグ</param>
        public void CtrlProgress(bool dispFlg)
        {
            // Every operation gets this as its DelegateCtrlProgress. Showing sets Progress and
            // IsBusy together. The closing IsNotExistData notification lets bindings see no-data
            // as false while busy and get a fresh result once the bar hides.
            if (dispFlg == true)
            {
                this.Progress = Visibility.Visible;
                this.IsBusy = true;
            }
            else
            {
                this.Progress = Visibility.Hidden;
                this.IsBusy = false;
            }
            this.OnPropertyChanged(() => this.IsNotExistData);
        }

        /// <summary>
        /// ObtatoDrive画面情報更新
        /// </summary>
        public void UpdateList(object sender, BgUpdateEventArgs e)
        {
            // A non-null OlydLstDataList means a full list arrived and replaces all rows. Null
            // means only upload progress changed, so existing OL rows with a pending upload just
            // refresh their upload state. Both branches end by notifying IsNotExistData and
            // rebuilding the grouped view.
            var lInfo = Common.GetLoginInfo();

            if (e.OlydLstDataList != null)  //Obtato Drive一覧
            {
                // Flattens groups into one model per file and copies the group's id, name and kind
                // onto each; for example, two groups holding 3 and 0 files yield 3 models.
                var entityDataList = new List<ObtatoDriveDataModel>();
                foreach (OLYDDataList ll in e.OlydLstDataList)
                {
                    foreach (OLYDData ld in ll.OLYDData)
                    {
                        var dm = new ObtatoDriveDataModel();

                        dm.BusinessGroupId = ll.BusinessGroupId;
                        dm.BusinessGroupName = ll.BusinessGroupName;
                        dm.Kind = ll.Kind;

                        dm.FileId = ld.FileId;
                        dm.FileName = ld.FileName;
                        dm.Location = ld.Location;
                        dm.CommonState = ld.CommonState;
                        dm.ProcessingState = ld.ProcessingState;
                        dm.ExclusiveDateTime = ld.ExclusiveDateTime;
                        dm.ExclusiveUserId = ld.ExclusiveUserId;
                        dm.ExclusiveUserObtatoId = ld.ExclusiveUserObtatoId;
                        dm.ExclusiveUserBnsGrpId = ld.ExclusiveUserBnsGrpId;
                        dm.ExclusiveUserBnsGrpName = ld.ExclusiveUserBnsGrpName;
                        dm.ExclusiveUserBnsGrpNameKana = ld.ExclusiveUserBnsGrpNameKana;
                        dm.ExclusiveUserLastName = ld.ExclusiveUserLastName;
                        dm.ExclusiveUserFirstName = ld.ExclusiveUserFirstName;
                        dm.ExclusiveUserLastNameKana = ld.ExclusiveUserLastNameKana;
                        dm.ExclusiveUserFirstNameKana = ld.ExclusiveUserFirstNameKana;
                        dm.ExclusiveUserNickname = ld.ExclusiveUserNickname;
                        dm.CommitDateTime = ld.CommitDateTime;
                        dm.CommitUserId = ld.CommitUserId;
                        dm.CommitUserObtatoId = ld.CommitUserObtatoId;
                        dm.CommitUserBnsGrpId = ld.CommitUserBnsGrpId;
                        dm.CommitUserBnsGrpName = ld.CommitUserBnsGrpName;
                        dm.CommitUserBnsGrpNameKana = ld.CommitUserBnsGrpNameKana;
                        dm.CommitUserLastName = ld.CommitUserLastName;
                        dm.CommitUserFirstName = ld.CommitUserFirstName;
                        dm.CommitUserLastNameKana = ld.CommitUserLastNameKana;
                        dm.CommitUserFirstNameKana = ld.CommitUserFirstNameKana;
                        dm.CommitUserNickname = ld.CommitUserNickname;
                        entityDataList.Add(dm);
                    }
                }
                lock (this.obtatoDriveDataLock)
                {
                    //更新対象日時を更新する。
                    //リフレッシュフラグがONならば、 MaxTime=更新日時 MinTime=nullとなる。
                    //リフレッシュフラグがOFFならば、 MaxTime=更新日時
                    //          前回更新日時がnullならば、 MinTime=null
                    //          前回更新日時が有効ならば、 MinTime=前回更新日時
                    this.Message.Refresh();

                    //YDの値を更新
                    List<ObtatoDriveDataViewModel> weekList = new List<ObtatoDriveDataViewModel>();
                    // Each new row is built with the login user id and this view model, and is
                    // wired to the handlers here so its expand, select, unselect, read and date
                    // changes update group-level state.
                    foreach (ObtatoDriveDataModel dataModel in entityDataList)
                    {
                        ObtatoDriveDataViewModel driveDataVm = new ObtatoDriveDataViewModel(lInfo.UserId, dataModel, this);
                        weekList.Add(driveDataVm);
                        driveDataVm.IsExpandedChanged += new EventHandler(this.yddVM_IsExpandedChanged);
                        driveDataVm.IsSelectedChanged += new EventHandler(this.yddVM_IsSelectedChanged);
                        driveDataVm.IsUnselectedChanged += new EventHandler(this.yddVM_IsUnselectedChanged);
                        driveDataVm.IsReadChanged += new EventHandler(this.yddVM_IsReadChanged);
                        driveDataVm.IsDateTimeChanged += new EventHandler(this.yddVM_IsDateTimeChanged);

                        // 一覧データが存在した場合は、開閉状態を精算一覧の状態に合わせる
                        var work = this.obtatoDriveDataViewModels.FirstOrDefault(entity =>
                            entity.DataId == driveDataVm.DataId
                            && entity.BusinessGroupId == driveDataVm.BusinessGroupId
                        );
                        // A row that matches an old one on DataId and BusinessGroupId keeps its
                        // expanded state; rows new to the list keep their own initial state.
                        if (work != null)
                        {
                            driveDataVm.IsExpanded = work.IsExpanded;
                        }
                    }
                    // Swaps the field, not the property, so no ObtatoDriveDataViewModels
                    // notification fires here; the display changes only when SetGroupAndSort runs
                    // at the end.
                    this.obtatoDriveDataViewModels = weekList;

                    // The callback runs inside the lock and after the swap, so it sees the new
                    // rows.
                    if (this.ObtatoDriveDataRefreshCallback != null)
                    {
                        this.ObtatoDriveDataRefreshCallback();
                    }

                    // Group read flags and latest dates are recomputed over the whole new list,
                    // since each row's group values depend on the other rows in its group.
                    this.UpdateGroupRead();

                    this.UpdateGroupDateTime();

                    // Finds LastSelectedData again in the new list by its ids, because the old
                    // instances were replaced. The expand itself is queued on the dispatcher at
                    // idle priority, so it doesn't run inside this lock.
                    ShowDataAndExpand();
                }
            }
            else
            {
                //Upload中で変化があったものを更新する
                lock (this.obtatoDriveDataLock)
                {
                    // Only config entries with an UploadRequest count. Each one is matched to OL
                    // rows by comparing ServiceContractId with DataId, and every match refreshes
                    // its upload state.
                    foreach (ConfigFileData data in ConfigFileInfo.GetDataList(Common.EncodeString(lInfo.UserId)).Where(t => t.UploadRequest != null).ToList())
                    {
                        foreach (ObtatoDriveDataViewModel item in this.obtatoDriveDataViewModels)
                        {
                            if (item.Kind == DataKind.Ol && data.ServiceContractId == item.DataId)
                            {
                                item.UpdateUploadSate();
                            }
                        }
                    }
                }
            }
            // Runs for both branches, after the lock is released.
            this.OnPropertyChanged(() => this.IsNotExistData);
            SetGroupAndSort();
        }

        /// <summary>
        /// Upload監視開始
        /// </summary>
        public void StartUploadMonitor()
        {
            // isUploadStart lets the monitors start at most once. Without a main window the method
            // returns without setting the flag, so a later call can still start them.
            if ((this.isUploadStart == false) && Application.Current.MainWindow != null )
            {
                var dt = Common.Instance.DtVersion;
                var call = new DelegateCtrlProgress(CtrlProgress);

                this.isUploadStart = true;
                // Upload reports list changes through UpdateList and row changes through
                // UpdateOLData.
                var up = new Upload(dt, this.UpdateList, this.UpdateOLData, call);
                up.Execute();

                // キャッシュ監視開始
                this.YdCasheMoniter = new YDCasheMoniter();
                this.YdCasheMoniter.Execute();

                // 更新監視開始
                YDUpdateMoniter.DelegateListUpdate listUpdate = new YDUpdateMoniter.DelegateListUpdate(execGetListCommandYd);
                // ShowMainWindow is passed by its current value, so it must be assigned before
                // this call for the monitor to receive it; list updates come back through
                // execGetListCommandYd.
                this.YdUpMoniter = new YDUpdateMoniter(listUpdate, call, this.ShowMainWindow);
                this.YdUpMoniter.Execute();

                Log.Logger.Instance.Info("アップロード監視を開始しました。", null);
            }
        }
        #endregion コントロールプログレス

        /// <summary>
        /// ObtatoDrive一覧データリストをソートする
        /// (プロパティYayoiDriveDataListを元に、ソートを行う)
        /// </summary>
        private void SortDataList()
        {
            // Unlike SetGroupAndSort, an empty row list leaves the current view untouched, so
            // changing the sort with no rows keeps whatever view was last built.
            if (obtatoDriveDataViewModels == null || obtatoDriveDataViewModels.Count() == 0)
            {
                return;
            }

            //表示の更新
            var collectionView = CollectionViewSource.GetDefaultView(this.SortObtatoDriveDataList);

            collectionView.GroupDescriptions.Clear();
            collectionView.SortDescriptions.Clear();
            //グループ表示のディスクリプタを再追加
            collectionView.GroupDescriptions.Add(new PropertyGroupDescription("GroupKey"));

            this.CollectionDataList = collectionView;
        }

        /// <summary>
        /// Every order starts with SortKey1 and then SortKey2, so the chosen sort only decides
        /// order among rows tied on those two. LINQ ordering is stable, so rows equal on all keys
        /// keep their list order. Example for New: two tied rows committed at 10:00 and 09:00 come
        /// out 10:00 first; under Old, 09:00 comes first.
        /// </summary>
        public List<ObtatoDriveDataViewModel> SortObtatoDriveDataList
        {
            get
            {
                // SelectedSortItem indexes SortItemList with SortItemSelectIndex, so the index
                // must be in range whenever this list is built.
                switch (this.SelectedSortItem.Type)
                {
                    // 新しい順 (最終更新日時降順)
                    case SortType.New:
                        return
                            this.obtatoDriveDataViewModels
                            .OrderBy(m => m.SortKey1)
                            .ThenBy(m => m.SortKey2)
                            .ThenByDescending(m => m.CommitDateTime)
                            .ThenBy(m => m.SortKey3)
                            .ThenBy(m => m.SortKey4)
                            .ToList();

                    // 古い順 (最終更新日時昇順)
                    case SortType.Old:
                        return
                            this.obtatoDriveDataViewModels
                            .OrderBy(m => m.SortKey1)
                            .ThenBy(m => m.SortKey2)
                            .ThenBy(m => m.CommitDateTime)
                            .ThenBy(m => m.SortKey3)
                            .ThenBy(m => m.SortKey4)
                            .ToList();

                    // ファイル名 (ファイル名あいうえお順)
                    case SortType.FileName:
                        // FileName, FolderName and FileType differ only in which of SortKey3,
                        // SortKey4 and SortKey5 comes first; all three end with the newest commit
                        // first.
                        return
                            this.obtatoDriveDataViewModels
                            .OrderBy(m => m.SortKey1)
                            .ThenBy(m => m.SortKey2)
                            .ThenBy(m => m.SortKey3)
                            .ThenBy(m => m.SortKey4)
                            .ThenBy(m => m.SortKey5)
                            .ThenByDescending(m => m.CommitDateTime)
                            .ToList();

                    // フォルダ名 (フォルダ名あいうえお順)
                    case SortType.FolderName:
                        return
                            this.obtatoDriveDataViewModels
                            .OrderBy(m => m.SortKey1)
                            .ThenBy(m => m.SortKey2)
                            .ThenBy(m => m.SortKey4)
                            .ThenBy(m => m.SortKey3)
                            .ThenBy(m => m.SortKey5)
                            .ThenByDescending(m => m.CommitDateTime)
                            .ToList();

                    // ファイル種類
                    case SortType.FileType:
                        return
                            this.obtatoDriveDataViewModels
                            .OrderBy(m => m.SortKey1)
                            .ThenBy(m => m.SortKey2)
                            .ThenBy(m => m.SortKey5)
                            .ThenBy(m => m.SortKey3)
                            .ThenBy(m => m.SortKey4)
                            .ThenByDescending(m => m.CommitDateTime)
                            .ToList();
                    // Any other sort type orders the same way as FileName.
                    default:
                        return
                            this.obtatoDriveDataViewModels
                            .OrderBy(m => m.SortKey1)
                            .ThenBy(m => m.SortKey2)
                            .ThenBy(m => m.SortKey3)
                            .ThenBy(m => m.SortKey4)
                            .ThenBy(m => m.SortKey5)
                            .ThenByDescending(m => m.CommitDateTime)
                            .ToList();
                }
            }
        }

        /// <summary>
        /// ObtatoDriveDataViewModelのIsExpandedプロパティが変更された時に呼ばれるイベントハンドラ
        /// </summary>
        private void yddVM_IsExpandedChanged(object sender, EventArgs e)
        {
            // Expanding or collapsing one row spreads to its whole group; while a group update is
            // already running, the flag stops the rows it touches from starting another.
            var yddVM = sender as ObtatoDriveDataViewModel;
            if (yddVM == null)
            {
                return;
            }

            // アイコンならここでグループ全体の開き状態を変更しておく
            if (this.updateExpanded != true)
            {
                this.UpdateGroupExpanded(yddVM);
            }
        }

        /// <summary>
        /// ObtatoDriveDataViewModelのIsSelectedが変更された時に呼ばれるイベントハンドラ
        /// </summary>
        private void yddVM_IsSelectedChanged(object sender, EventArgs e)
        {
            // SelectedItem is set to null and then to the row, so listeners get two notifications
            // and see a change even when the same row is chosen again. Opening the detail then
            // marks the row through SetIsSelectedInternal.
            var yddVM = sender as ObtatoDriveDataViewModel;
            if (yddVM == null)
            {
                return;
            }

            this.SelectedItem = null;
            this.SelectedItem = yddVM;
            this.IsOpenDetail = true;
        }

        /// <summary>
        /// ObtatoDriveDataViewModelのIsUnselectedが変更された時に呼ばれるイベントハンドラ
        /// </summary>
        private void yddVM_IsUnselectedChanged(object sender, EventArgs e)
        {
            // Unselecting a row only closes the detail pane; SelectedItem and LastSelectedData
            // keep their values.
            if (!(sender is ObtatoDriveDataViewModel))
            {
                return;
            }

            this.IsOpenDetail = false;
        }

        /// <summary>
        /// ObtatoDriveDataViewModelのIsReadChangedが変更された時に呼ばれるイベントハンドラ
        /// </summary>
        private void yddVM_IsReadChanged(object sender, EventArgs e)
        {
            if (!(sender is ObtatoDriveDataViewModel))
            {
                return;
            }

            // Any row's read state can flip its group's flag, so all rows are recomputed.
            this.UpdateGroupRead();
        }

        /// <summary>
        /// ObtatoDriveDataViewModelのIsDateTimeChangedが変更された時に呼ばれるイベントハンドラ
        /// </summary>
        private void yddVM_IsDateTimeChanged(object sender, EventArgs e)
        {
            if (!(sender is ObtatoDriveDataViewModel))
            {
                return;
            }

            // A changed date can move its group's latest date, so all rows are recomputed.
            this.UpdateGroupDateTime();
        }

        /// <summary>
        /// OpenDataからの更新通知を受け取る
        /// </summary>
        public void UpdateOLData(object sender, BgUpdateEventArgs e)
        {
            // Only rows of kind Ol whose DataId equals the incoming FileId are updated; the same
            // file in several groups updates each of them. The view is rebuilt afterwards so the
            // grouped, sorted display reflects the updated rows.
            var olData = ToYDDM(e.OlydData);
            var userId = Common.GetLoginInfo().UserId;
            lock (this.obtatoDriveDataLock)
            {
                foreach (var ydd in this.obtatoDriveDataViewModels)
                {
                    if (ydd.Kind == DataKind.Ol && ydd.DataId == olData.FileId)
                    {
                        ydd.UpdateOLRenkei(userId, olData);
                    }
                }
            }
            SetGroupAndSort();
        }

        /// <summary>
        /// OpenDataからの更新通知を受け取る
        /// </summary>
        public void UpdateYDData(object sender, BgUpdateEventArgs e)
        {
            // Only the first group and its first file are read, so the event must carry at least
            // one of each or the [0] indexing throws.
            var yddData = ToYDDM(e.OlydLstDataList[0].OLYDData[0]);

            var groupKey = string.Empty;

            // Builds the group key to compare with rows: kind 10 gives "10-0", and kind 20 gives
            // kind and business group id, for example "20-5". Any other kind leaves the key empty.
            if (e.OlydLstDataList[0].Kind == 10)
            {
                groupKey = string.Format("{0}-{1}", e.OlydLstDataList[0].Kind, 0);
            }
            else if (e.OlydLstDataList[0].Kind == 20)
            {
                groupKey = string.Format("{0}-{1}", e.OlydLstDataList[0].Kind, e.OlydLstDataList[0].BusinessGroupId);
            }

            var userId = Common.GetLoginInfo().UserId;
            lock (this.obtatoDriveDataLock)
            {
                foreach (var ydd in this.obtatoDriveDataViewModels)
                {
                    if (ydd.Kind == DataKind.ObtatoDriveOwn || ydd.Kind == DataKind.ObtatoDriveCommon)
                    {
                        if (ydd.DataId == yddData.FileId)
                        {
                            // Own and common YD rows with the same FileId are all updated, but the
                            // last argument is true only for the row whose GroupKey equals the key
                            // built above.
                            ydd.UpdateYDRenkei(userId, yddData, groupKey == ydd.GroupKey);
                        }
                    }
                }
            }
            SetGroupAndSort();
        }

        /// <summary>
        /// 受け取ったデータのコピーを作成
        /// </summary>
        private ObtatoDriveDataModel ToYDDM(OLYDData olydData)
        {
            // Copies only the file-level fields; BusinessGroupId, BusinessGroupName and Kind stay
            // at their defaults, unlike the models UpdateList builds.
            return new ObtatoDriveDataModel()
            {
                FileId = olydData.FileId,
                FileName = olydData.FileName,
                Location = olydData.Location,
                CommonState = olydData.CommonState,
                ProcessingState = olydData.ProcessingState,
                ExclusiveDateTime = olydData.ExclusiveDateTime,
                ExclusiveUserId = olydData.ExclusiveUserId,
                ExclusiveUserObtatoId = olydData.ExclusiveUserObtatoId,
                ExclusiveUserBnsGrpId = olydData.ExclusiveUserBnsGrpId,
                ExclusiveUserBnsGrpName = olydData.ExclusiveUserBnsGrpName,
                ExclusiveUserBnsGrpNameKana = olydData.ExclusiveUserBnsGrpNameKana,
                ExclusiveUserLastName = olydData.ExclusiveUserLastName,
                ExclusiveUserFirstName = olydData.ExclusiveUserFirstName,
                ExclusiveUserLastNameKana = olydData.ExclusiveUserLastNameKana,
                ExclusiveUserFirstNameKana = olydData.ExclusiveUserFirstNameKana,
                ExclusiveUserNickname = olydData.ExclusiveUserNickname,
                CommitDateTime = olydData.CommitDateTime,
                CommitUserId = olydData.CommitUserId,
                CommitUserObtatoId = olydData.CommitUserObtatoId,
                CommitUserBnsGrpId = olydData.CommitUserBnsGrpId,
                CommitUserBnsGrpName = olydData.CommitUserBnsGrpName,
                CommitUserBnsGrpNameKana = olydData.CommitUserBnsGrpNameKana,
                CommitUserLastName = olydData.CommitUserLastName,
                CommitUserFirstName = olydData.CommitUserFirstName,
                CommitUserLastNameKana = olydData.CommitUserLastNameKana,
                CommitUserFirstNameKana = olydData.CommitUserFirstNameKana,
                CommitUserNickname = olydData.CommitUserNickname
            };
        }

        /// <summary>
        /// Rebuilds the grouped view from a freshly sorted copy using the same steps as
        /// SortDataList, but also for an empty list. Clearing the rows therefore still replaces the
        /// view and raises IsNotExistData through the CollectionDataList setter. Called after each
        /// data change.
        /// </summary>
        private void SetGroupAndSort()
        {
            //表示の更新
            var collectionView = CollectionViewSource.GetDefaultView(this.SortObtatoDriveDataList);

            collectionView.GroupDescriptions.Clear();
            collectionView.SortDescriptions.Clear();
            //グループ表示のディスクリプタを再追加
            collectionView.GroupDescriptions.Add(new PropertyGroupDescription("GroupKey"));

            this.CollectionDataList = collectionView;
        }
        #endregion ==== 集計系メソッド ====

        /// <summary>
        /// ヘルプページを開くコマンド
        /// </summary>
        private void execHelpPageCommand(object param)
        {
            // The can-execute check already disables the command for non-strings; this repeats the
            // check before the string is used.
            if (param == null || !(param is string))
            {
                return;
            }
            
            ShowWebUtility.ShowWeb((param as string), 61405, 2001, Properties.Resources.L61405_2001);
        }

        /// <summary>
        /// DataOpenコマンドを実行できるか
        /// </summary>
        private bool canExecOpenDataCommand(object source)
        {
            // Always true, so the command stays enabled; execOpenDataCommand filters out bad
            // parameters instead.
            return true;
        }

        /// <summary>
        /// DataOpenコマンド(YD用)を実行できるか
        /// </summary>
        private bool canExecOpenDataCommandYD(object source)
        {
            return true;
        }

        /// <summary>
        /// デタッチもしくは破棄を実行できるか
        /// </summary>
        private bool canExecDiscardCommand(object source)
        {
            return true;
        }

        /// <summary>
        /// 管理者権限による強制破棄できるか
        /// </summary>
        private bool canInteceptCommand(object param)
        {
            return true;
        }
        /// <summary>
        /// 取り戻しコマンドを実行できるか
        /// </summary>
        private bool canRevertCommand(object param)
        {
            return true;
        }

        /// <summary>
        /// ダウンロードコマンドを実行できるか
        /// </summary>
        private bool canDownloadCommand(object param)
        {
            return true;
        }

        /// <summary>
        /// ダウンロードコマンド(YD用)を実行できるか
        /// </summary>
        private bool canDownloadCommandYD(object param)
        {
            return true;
        }

        /// <summary>
        /// Enabled only for a string parameter, which execHelpPageCommand passes on to
        /// ShowWebUtility.ShowWeb.
        /// </summary>
        private bool canExecHelpPageCommand(object source)
        {
            if (source == null || !(source is string))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Resolves which row to show. A pending UnreadDataMessage swallows the call, and a null
        /// argument falls back to LastSelectedData. The result is the row in the current list with
        /// the same DataId and BusinessGroupId, with SelectDataTab carried over. Looking up by ids
        /// matters because UpdateList replaces row instances.
        /// </summary>
        public ObtatoDriveDataViewModel ShowData(ObtatoDriveDataViewModel data = null)
        {
            if (this.UnreadDataMessage)
            {
                this.UnreadDataMessage = false;
                return null;
            }

            if (data == null)
            {
                data = this.LastSelectedData;
            }

            if (data == null)
            {
                return null;
            }

            // Recorded before the lookup, so LastSelectedData changes even when the row is no
            // longer in the list and null is returned.
            this.LastSelectedData = data;

            // VM 対象データの取得
            var target = this.ObtatoDriveDataViewModels.FirstOrDefault(m
                => m.DataId == data.DataId
                && m.BusinessGroupId == data.BusinessGroupId
            );

            // targetをnullで返ってきた場合は処理終了
            if (target == null)
            {
                return target;
            }

            // LastSelectedData is data at this point, so this copies the tab from the passed
            // instance onto the current one; when both are the same object, nothing changes.
            target.SelectDataTab = this.LastSelectedData.SelectDataTab;

            return target;
        }

        /// <summary>
        /// When the row can't be found, any open detail on the current selection is closed and the
        /// selection is cleared. Otherwise selection and expansion are queued at idle priority, so
        /// they run after the current dispatcher work.
        /// </summary>
        public void ShowDataAndExpand(ObtatoDriveDataViewModel data = null)
        {
            var target = this.ShowData(data);

            if (target == null)
            {
                // 表示中かもしれないので消すほう
                if (this.SelectedItem != null)
                {
                    this.SelectedItem.CloseDatailCommand.Execute();
                    this.SelectedItem = null;
                }
                return;
            }

            Action action = () =>
            {
                this.SelectedItem = target;
                target.IsExpanded = true;
            };
            Application.Current.Dispatcher.BeginInvoke(action, DispatcherPriority.ApplicationIdle);
        }

        /// <summary>
        /// Same lookup as ShowDataAndExpand, but it also opens the detail pane, and it leaves the
        /// current selection alone when nothing is found.
        /// </summary>
        public void ShowDataAndOpenDatail(ObtatoDriveDataViewModel data = null)
        {
            var target = this.ShowData(data);

            if (target == null)
            {
                return;
            }

            Action action = () =>
            {
                this.SelectedItem = target;
                target.IsExpanded = true;
                this.IsOpenDetail = true;
            };
            Application.Current.Dispatcher.BeginInvoke(action, DispatcherPriority.ApplicationIdle);
        }

        /// <summary>
        /// 最後に詳細表示したデータ
        /// </summary>
        public ObtatoDriveDataViewModel LastSelectedData { get; set; }

        /// <summary>
        /// 表示中かどうかを取得する
        /// </summary>
        public Func<bool> IsDispFunc { get; set; }

        /// <summary>
        /// メインウィンドウを表示する時のデリゲート
        /// </summary>
        public DelegateShowMainWindow ShowMainWindow { get; set;}
        #endregion ==== Drive用 ====

        #region ==== 並び替え、フィルター ===
        /// <summary>
        /// Indexed directly by SortItemSelectIndex, with no range check here.
        /// </summary>
        public SortItem SelectedSortItem
        {
            get
            {
                return this.SortItem.SortItemList[this.SortItemSelectIndex];
            }
        }
        /// <summary>
        /// Setting always rebuilds, even to the same index: it notifies, closes any open detail,
        /// rebuilds the view through SortDataList, then raises SortItemChanged.
        /// </summary>
        public int SortItemSelectIndex
        {
            get
            {
                return sortItemSelectIndex;
            }
            set
            {
                sortItemSelectIndex = value;
                OnPropertyChanged(() => this.SortItemSelectIndex);
                OnPropertyChanged(() => this.SelectedSortItem);
                if (this.IsOpenDetail == true)
                {
                    this.IsOpenDetail = false;
                }
                SortDataList();
                OnSortItemChanged();
            }
        }

        public FilterItem SelectedFilterItem
        {
            get
            {
                return this.FilterItem.FilterItemList[this.FilterItemSelectIndex];
            }
        }
        /// <summary>
        /// Changing the filter notifies, including IsNotExistData so the filtering message is
        /// recomputed, and closes the detail; it doesn't rebuild CollectionDataList.
        /// </summary>
        public int FilterItemSelectIndex
        {
            get
            {
                return filterItemSelectIndex;
            }
            set
            {
                filterItemSelectIndex = value;
                OnPropertyChanged(() => this.FilterItemSelectIndex);
                OnPropertyChanged(() => this.SelectedFilterItem);
                OnPropertyChanged(() => this.IsNotExistData);
                if (this.IsOpenDetail == true)
                {
                    this.IsOpenDetail = false;
                }
            }
        }
        #endregion

        /// <summary>
        /// Keeps IsSelected on rows in step with this property: it clears every row's flag, then
        /// marks the row in the current list whose DataId and GroupKey match the value. The stored
        /// value is the instance passed in, not the row found. Unless UnreadDataMessage is pending,
        /// a non-null value is also recorded as LastSelectedData through isSelectedChanged and
        /// ShowData.
        /// </summary>
        public ObtatoDriveDataViewModel SelectedItem
        {
            get
            {
                return this.selectedItem;
            }
            set
            {
                // The Any check skips the clearing loop when no row is selected.
                if (obtatoDriveDataViewModels.Any(a => a.IsSelected))
                {
                    foreach (ObtatoDriveDataViewModel ydd in obtatoDriveDataViewModels)
                    {
                        ydd.IsSelected = false;
                    }
                }

                if (value != null)
                {
                    // Matched on GroupKey here, whereas ShowData and UpdateList match on
                    // BusinessGroupId.
                    var row = obtatoDriveDataViewModels.Where(i => i.DataId == value.DataId && i.GroupKey == value.GroupKey).FirstOrDefault();
                    if (row != null)
                    {
                        row.IsSelected = true;
                    }
                }

                this.selectedItem = value;
                OnPropertyChanged(() => this.SelectedItem);
                isSelectedChanged(value);
            }
        }

        public bool IsOpenDetail
        {
            get
            {
                return isOpenDetail;
            }
            set
            {
                isOpenDetail = value;
                OnPropertyChanged(() => this.IsOpenDetail);
                // Opening the detail with a selection marks the selected row through
                // SetIsSelectedInternal; closing it leaves row state alone.
                if (value == true && this.SelectedItem != null)
                {
                    this.SelectedItem.SetIsSelectedInternal();
                }
            }
        }

        /// <summary>
        /// ShowData's result is ignored; the call is made for its LastSelectedData update and
        /// SelectDataTab copy.
        /// </summary>
        private void isSelectedChanged(ObtatoDriveDataViewModel vm)
        {
            if (vm == null)
            {
                return;
            }

            this.ShowData(vm);
        }

        /// <summary>
        /// Pushes one row's IsExpanded onto every row with the same GroupKey. Example: expanding
        /// one of three rows keyed "20-5" expands all three, and any IsExpandedChanged those writes
        /// raise returns early, because updateExpanded stays set until the loop ends.
        /// </summary>
        public void UpdateGroupExpanded(ObtatoDriveDataViewModel data)
        {
            if (this.updateExpanded)
            {
                return;
            }

            this.updateExpanded = true;

            foreach (var item in this.ObtatoDriveDataViewModels.Where(y => y.GroupKey == data.GroupKey))
            {
                item.IsExpanded = data.IsExpanded;
            }

            this.updateExpanded = false;
        }

        /// <summary>
        /// GroupReadFlg becomes true for every row whose group holds at least one row with ReadFlg.
        /// Example: groups A, A, B with ReadFlg on one A row set true on both A rows and false on
        /// B. Each row scans the whole list, so cost grows with the square of the row count.
        /// </summary>
        public void UpdateGroupRead()
        {
            foreach (var item in this.ObtatoDriveDataViewModels)
            {
                item.GroupReadFlg = this.ObtatoDriveDataViewModels.Any(y => y.GroupKey == item.GroupKey && y.ReadFlg);
            }
            // The filter branch of IsNotExistData depends on the read flags, so it is re-raised
            // here.
            this.OnPropertyChanged(() => this.IsNotExistData);
        }

        public void UpdateGroupDateTime()
        {
            foreach (var item in this.ObtatoDriveDataViewModels)
            {
                // Each row gets the latest CommitDateTime in its group. The group always contains
                // the row itself, so Max never sees an empty sequence. Example: group dates 09:00
                // and 10:00 give 10:00 to both rows.
                item.GroupMaxDateTime = this.ObtatoDriveDataViewModels.Where(y => y.GroupKey == item.GroupKey).Max(c => c.CommitDateTime);
            }
        }
    }
}

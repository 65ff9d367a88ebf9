/*
 * Lets the user pick a saved history entry for a service contract from the cloud API, downloads it
 * into the local cache and reopens it in the accounting product. Main runs a chain of guard checks
 * (data-type state, product activation, startup UI state, user id, config entry, pending upload,
 * local edits). Each failing check ends the run by throwing OLRenkeiClientException, which the
 * catch blocks hand to Common.ErrorProcess. It then fetches the history list and shows the
 * selection dialog, whose choice lands in ChoiceData. GetTempTemporarySaveData downloads that
 * entry, rewrites the config entry and calls ExecuteKaikeiDt. The static OLRenkeiFunc.IsBusy flag
 * blocks overlapping runs and is cleared in finally, which also raises OnUpdate with ViewData once
 * a download has got that far.
 */
using System;
using Obtato.MessageCenter.Client.OLRenkei.Model;
using System.Windows;
using Obtato.MessageCenter.Client.ViewModel.OpenData.SaveSelectDialog;
using Obtato.MessageCenter.Client.View.OpenData.SaveSelectDialog;
using Obtato.MessageCenter.Client.ViewModel.OpenData;
using Obtato.Drive.OLRenkei.Interface.DTO;
using System.IO;

namespace Obtato.MessageCenter.Client.OLRenkei
{
	/// <summary>
	/// 回収起動完了ワーカー
	/// </summary>
	public class BackTemporarySave : OLRenkeiFunc
	{
		/// <summary>
		/// ログイン情報
		/// </summary>
		private LoginInfo loginInfo = null;

		protected new System.EventHandler<BgUpdateEventArgs> single;

		#region プロパティ

		/// <summary>
		/// DataTypeバージョン
		/// </summary>
		private string DtVersion { get; set; }

		/// <summary>
		/// サービス契約ID
		/// </summary>
		private string ServiceContractId { get; set; }

		/// <summary>
		/// プロダクトID
		/// </summary>
		public string ProductId { get; set; }

		/// <summary>
		/// オーナーウインドウ
		/// </summary>
		public System.Windows.Window OwnerWindow { get; set; }

		/// <summary>
		/// Function code passed to every API call and to Common.ErrorProcess in this class.
		/// </summary>
		protected override int FuncCode
		{
			get
			{
				return 800;
			}
		}
		
		/// <summary>
		/// ログイン情報
		/// </summary>
		private LoginInfo LoginInfo
		{
			// Reads the login info from Common on every access and replaces the cached field only
			// when the new value is not Equal to it, so after a read the field holds the latest
			// value. GetConfigData, DelConfigData and later steps use the field directly, so this
			// property must be read first; Main does so when it encodes the user id.
			get
			{
				if (this.loginInfo == null)
				{
					this.loginInfo = Common.GetLoginInfo();
				}
				else
				{
					LoginInfo tmpLogin = Common.GetLoginInfo();

					if (!this.loginInfo.Equals(tmpLogin))
					{
						this.loginInfo = tmpLogin;
					}
				}

				return this.loginInfo;
			}
		}

		/// <summary>
		/// 選択データ
		/// </summary>
		public ChoiceList ChoiceData { get; private set; }

		/// <summary>
		/// クラウド情報
		/// </summary>
		public OLYDData ViewData { get; private set; }

		#endregion プロパティ

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="dtVersion"></param>
		/// <param name="yddvm"></param>
		/// <param name="end"></param>
		/// <param name="ctrlProgress"></param>
        public BackTemporarySave(string dtVersion, ObtatoDriveDataViewModel yddvm, System.EventHandler<BgUpdateEventArgs> end, DelegateCtrlProgress ctrlProgress)
            : base(yddvm, true, end, ctrlProgress)
        {
            // Main overwrites this from Common.Instance.DtVersion after KaikeiAeCheckInitialize,
            // so the passed value only holds until Main runs.
            this.DtVersion = dtVersion;
            // The contract id is taken once from the view model. GetTempTemporarySaveData instead
            // receives the id on the chosen entry, for the download and the config deletion.
            this.ServiceContractId = YDDVM.DataId;

            ShowProgressStatus = ShowProgress.Dependent;
        }

        /// <summary>
        /// ビジー状態チェック
        /// </summary>
        /// <returns>する場合true、しない場合false</returns>
        protected override bool IsStartBusy()
        {
            // Returns false here; Main does its own IsBusy check instead.
            return false;
        }

        #region 主処理

        /// <summary>
        /// 主処理
        /// </summary>
        protected override void Main()
        {
			// This return is outside the try, so the finally block does not run and IsBusy stays
			// with the worker that set it.
			if (OLRenkeiFunc.IsBusy)
			{
				return;
			}

			try
			{
				OLRenkeiFunc.IsBusy = true;

				CreateProgressView();

				Common.Instance.KaikeiAeCheckInitialize();
				this.DtVersion = Common.Instance.DtVersion;
				// CheckDtState(true) is called later, but only when the local data has been
				// edited.
				if (!Common.CheckDtState(false))
				{
					throw new OLRenkeiClientException(OLRenkeiOutputMessage.ClientErrorMessageCode.E83302);
				}

				if (!Common.Instance.IsKaikeiProductActivated())
				{
					InvokeFunction<MessageBoxResult>(new Func<MessageBoxResult>(
						() => { return MessageBox.Show(Application.Current.MainWindow, Properties.Resources.M009, "ミライ マイポータル", MessageBoxButton.OK, MessageBoxImage.Warning); }
					));
					throw new OLRenkeiClientException(OLRenkeiOutputMessage.ClientErrorMessageCode.EZZZZ);
				}

				if (Common.CheckYmStartupUiState())	// エラー表示の済んでいる場合、ダイアログを表示しない
				{
					InvokeFunction<MessageBoxResult>(new Func<MessageBoxResult>(
						() => { return MessageBox.Show(Application.Current.MainWindow, Properties.Resources.M018, "ミライ マイポータル", MessageBoxButton.OK, MessageBoxImage.Warning); }
					));
					throw new OLRenkeiClientException(OLRenkeiOutputMessage.ClientErrorMessageCode.EZZZZ);
				}

				// 設定ファイル情報をローカルから取得
				String encUserId = Common.EncodeString(LoginInfo.UserId);
				// A null or empty encoded id stops the run with E83900, since ConfigFileInfo is
				// opened with this encoded id.
				if (encUserId == null || encUserId == string.Empty)
				{
					throw new OLRenkeiClientException(OLRenkeiOutputMessage.ClientErrorMessageCode.E83900);
				}
				// Reads this contract's entry from the per-user config file; a missing entry is
				// reported as E83013.
				ConfigFileData configData = GetConfigData(this.ServiceContractId);
				if (configData == null)
				{
					throw new OLRenkeiClientException(OLRenkeiOutputMessage.ClientErrorMessageCode.E83013);
				}
				
				// A pending upload request on the entry blocks the restore, and the user is told
				// with M005.
				if (configData.UploadRequest != null)
				{
					InvokeFunction<MessageBoxResult>(new Func<MessageBoxResult>(
						() => { return MessageBox.Show(Application.Current.MainWindow, Properties.Resources.M005, "ミライ マイポータル", MessageBoxButton.OK, MessageBoxImage.Information); }
					));
					throw new OLRenkeiClientException(OLRenkeiOutputMessage.ClientErrorMessageCode.EZZZZ);
				}

				// When the local data has been edited, the restore requires CheckDtState(true). If
				// the folder of the cached file still exists, it also needs an explicit OK in a
				// dialog that defaults to Cancel, and anything but OK ends the run.
				if (Obtato.MessageCenter.Client.ViewModel.OpenData.ObtatoDriveDataViewModelExt.IsEdited(this.YDDVM))
				{
					if (!Common.CheckDtState(true))
					{
						InvokeFunction<MessageBoxResult>(new Func<MessageBoxResult>(
							() => { return MessageBox.Show(Application.Current.MainWindow, Properties.Resources.M006, "ミライ マイポータル", MessageBoxButton.OK, MessageBoxImage.Warning); }
						));
						throw new OLRenkeiClientException(OLRenkeiOutputMessage.ClientErrorMessageCode.EZZZZ);
					}
					if (Directory.Exists(Path.GetDirectoryName(configData.FilePath)))
					{
						if (InvokeFunction<MessageBoxResult>(new Func<MessageBoxResult>(
							() => { return MessageBox.Show(Application.Current.MainWindow, Properties.Resources.M008, "ミライ マイポータル", MessageBoxButton.OKCancel, MessageBoxImage.Warning, MessageBoxResult.Cancel); })) != MessageBoxResult.OK)
						{
							throw new OLRenkeiClientException(OLRenkeiOutputMessage.ClientErrorMessageCode.EZZZZ);
						}
					}

				}

				// 回収起動選択リスト情報取得
				ResponseCollection<Obtato.Drive.OLRenkei.Interface.DTO.ChoiceList> choiseLst = ObtatoDriveApi.GetHistolyList(this.FuncCode, this.DtVersion, this.LoginInfo.AccessToken, this.ServiceContractId, configData.ExclusiveInfo.Exclusivekey);
				// The list request carries the exclusive key stored in the config entry; a null
				// response ends the run with EZZZZ.
				if (choiseLst == null)
				{
					throw new OLRenkeiClientException(OLRenkeiOutputMessage.ClientErrorMessageCode.EZZZZ);
				}

				// Progress is closed before the modal selection dialog and created again once it
				// returns.
				CloseProgressView();
				
				
				// 回収起動選択ダイアログ表示
				Func<bool> selectDialogFuncOld = () => TemporarySaveSelectDialogView(choiseLst);
				// The delegate's bool comes back through InvokeAction as an object and is unboxed
				// here; false means the dialog was cancelled.
				if (!(bool)InvokeAction(selectDialogFuncOld))
				{
					throw new OLRenkeiClientException(OLRenkeiOutputMessage.ClientErrorMessageCode.EZZZZ);
				}

				CreateProgressView();

				// Activation is checked a second time after the dialog, with the same M009 message
				// and exit as before.
				if (!Common.Instance.IsKaikeiProductActivated())
				{
					InvokeFunction<MessageBoxResult>(new Func<MessageBoxResult>(
						() => { return MessageBox.Show(Application.Current.MainWindow, Properties.Resources.M009, "ミライ マイポータル", MessageBoxButton.OK, MessageBoxImage.Warning); }
					));
					throw new OLRenkeiClientException(OLRenkeiOutputMessage.ClientErrorMessageCode.EZZZZ);
				}

				// Built with the user id from the cached field, which the LoginInfo reads above
				// have already filled.
				OLRenkeiStateInfoCreateWapper ws = new OLRenkeiStateInfoCreateWapper(this.FuncCode, this.loginInfo.UserId);

				// 回収起動情報取得
				// ビジネスロジック～のDLL呼び出し
				GetTempTemporarySaveData(LoginInfo.AccessToken, ChoiceData.ServiceContractId,
					configData.ExclusiveInfo.Exclusivekey, ChoiceData.SequenceNo);

				// 復元ファイル取得～ローカル保存
				ws.Execute(() =>
				{
					// 設定ファイル更新（取込情報）
					Common.UpdateConfigFileImportInfo(this.LoginInfo, this.ServiceContractId);

					// 共有フォルダ監視
					Common.WatchImport(this.loginInfo, this.ServiceContractId);
				});
				
				OLRenkeiFunc.IsBusy = false;
				CloseProgressView();
			}
			catch (OLRenkeiClientException e)
			{
				// Client errors keep their own code; any other exception is wrapped as E83900 with
				// the original as its inner exception.
				Common.ErrorProcess(this.FuncCode, e);
			}
            catch (Exception e)
            {
                Common.ErrorProcess(this.FuncCode, new OLRenkeiClientException(OLRenkeiOutputMessage.ClientErrorMessageCode.E83900, e));
            }
			finally
			{
				// Runs on every exit from the try, including errors. It closes progress through
				// InvokeAction, releases IsBusy, and raises OnUpdate only if ViewData was set.
				Action ca = () =>
				{
					this.CloseProgressView();
				};

				InvokeAction(ca);

				OLRenkeiFunc.IsBusy = false;

				// ViewData is set right after the history response arrives and before the cache
				// file is written, so OnUpdate still fires if a later step of the restore throws.
				if (this.ViewData != null)
				{
					OnUpdate(new BgUpdateEventArgs(ViewData));
				}
			}
        }
		
        /// <summary>
        /// ローカルから設定ファイル情報取得
        /// </summary>
		/// <param name="serviceContractId">サービス契約ID</param>
		/// <returns>取得設定ファイル</returns>
		private ConfigFileData GetConfigData(string serviceContractId)
		{
			ConfigFileData retData = null;
			
			// Opened with the encoded user id from the cached login field. It runs Begin, GetData
			// and End, with no Commit, unlike DelConfigData; a missing entry yields null.
			using (ConfigFileInfo cfi = new ConfigFileInfo(Common.EncodeString(loginInfo.UserId)))
			{
				cfi.Begin();
				retData = cfi.GetData(serviceContractId);
				cfi.End();
			}

			return retData;
		}

		/// <summary>
		/// ダイアログ表示
		/// </summary>
		/// <param name="resList">回収起動リスト</param>
		/// <returns>OKの場合、true:キャンセルの場合、false</returns>
		private bool TemporarySaveSelectDialogView(ResponseCollection<Obtato.Drive.OLRenkei.Interface.DTO.ChoiceList> resList)
		{
			// 選択ダイアログ作成
			DialogSaveSelectWindow downloadWindow = new DialogSaveSelectWindow();
			// The dialog lists the entries of the history response together with the BK001
			// resource text.
			DialogSaveSelectWindowViewModel downloadWindowVM = new DialogSaveSelectWindowViewModel(resList.Collection, Properties.Resources.BK001);
			downloadWindow.DataContext = downloadWindowVM;
			downloadWindow.Owner = OwnerWindow;
			
			// ダイアログ表示
			bool? ret = downloadWindow.ShowDialog();

			// キャンセルの場合、false返却
			if (ret == false)
			{
				// Only an explicit false from ShowDialog counts as cancel.
				return false;
			}

			// 選択行格納
			this.ChoiceData = downloadWindowVM.SelectedItem;

			// ChoiceData now holds the picked entry; Main reads its ServiceContractId and
			// SequenceNo for the download.
			return true;
		}

		/// <summary>
		/// 復元用のビジネスロジック～ローカルファイル作成処理
		/// </summary>
		/// <param name="accessToken"></param>
		/// <param name="serviceContractId"></param>
		/// <param name="exclusivekey"></param>
		/// <param name="sequenceNo"></param>
		private void GetTempTemporarySaveData(string accessToken, string serviceContractId, string exclusivekey, int sequenceNo)
		{
			// Filled through the API's out parameter and closed in finally once the cache file has
			// been written.
			Stream resStm = null;

			// ビジネスロジック～のDLL呼ぶ
            ResponseStream response = ObtatoDriveApi.GetAuditDataHistoly(this.FuncCode, this.DtVersion, accessToken, serviceContractId, exclusivekey, sequenceNo, out resStm);
			// A null response ends the run with E83900 before ViewData or any file is touched.
			if (response == null)
			{
				throw new OLRenkeiClientException(OLRenkeiOutputMessage.ClientErrorMessageCode.E83900);
			}

            // The response is stamped with the key passed in, so the cache and config-update calls
            // that receive the response carry this key.
            response.ExclusiveKey = exclusivekey;

			this.ViewData = response.OLYDData;
			// After the download, the order is: write the cache file from the stream, delete the
			// old config entry for the chosen contract, write the new exclusive info, then open
			// the accounting data. A throw at any step skips the later ones.
			try
			{
				// ローカルファイル作成
				Common.UpdateCacheFile(response, resStm, this.loginInfo);
			}
			finally
			{
				// ストリームを切る
				resStm.Close();
			}

			// ローカルの旧設定ファイル削除
			this.DelConfigData(serviceContractId);

			// ファイル取得後、設定ファイル更新（排他情報）
			Common.UpdateConfigFileExclusiveInfo(response, this.loginInfo, this.ServiceContractId);

			// 会計DT連携化
			ExecuteKaikeiDt(response, exclusivekey);
		}

		/// <summary>
		/// 会計DT連携化
		/// </summary>
		/// <param name="resStream">受信ストリーム情報</param>
		/// <param name="exclusivekey">排他キー</param>
		private void ExecuteKaikeiDt(ResponseStream resStream, string exclusivekey)
		{
			int dataType;

			// dataType comes from the sizes of the first two stream entries. An empty first entry
			// with a non-empty second gives 0, and two non-empty entries give 1. Every other case
			// gives 2, including both empty or only the first non-empty. Example: sizes 0 and 500
			// give 0; sizes 300 and 0 give 2.
			if (resStream.StreamInfo[0].FileSize == 0 && resStream.StreamInfo[1].FileSize != 0)
			{
				dataType = 0;
			}
			else if (resStream.StreamInfo[0].FileSize != 0 && resStream.StreamInfo[1].FileSize != 0)
			{
				dataType = 1;
			}
			else
			{
				dataType = 2;
			}


			try
			{
				// Any failure while opening is rethrown as E83301, with the original as its inner
				// exception.
				Common.OpenKaikeiDT(dataType, this.loginInfo.UserId, exclusivekey);
			}
			catch (Exception e)
			{
				throw new OLRenkeiClientException(OLRenkeiOutputMessage.ClientErrorMessageCode.E83301, e);
			}
		}

		/// <summary> 設定ファイルの削除 </summary>
		/// <param name="serviceContractId">サービス契約ID</param>
		private void DelConfigData(string serviceContractId)
		{
			// This write path calls Commit before End, which the read in GetConfigData does not.
			using (ConfigFileInfo cfi = new ConfigFileInfo(Common.EncodeString(loginInfo.UserId)))
			{
				cfi.Begin();
				cfi.DeleteData(serviceContractId);
				cfi.Commit();
				cfi.End();
			}
		}
		#endregion 主処理
	}
}

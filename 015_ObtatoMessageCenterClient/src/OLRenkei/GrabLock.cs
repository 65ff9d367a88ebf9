/*
 * Takes over the cloud accounting data for a service contract when no local config entry exists
 * for it, caches the data and opens it in the accounting product. Main runs the same data-type,
 * activation and startup UI checks as BackTemporarySave. It then calls TakeOverAudit only if
 * ConfigFileInfo has no entry for the contract, and otherwise stops with E83015. TakeOverAudit
 * downloads the data, writes the cache file and exclusive info, opens the data, then updates
 * import info and starts watching. viewData is set as soon as the response arrives, so finally in
 * Main can raise OnUpdate.
 */
using System;
using System.IO;
using Obtato.MessageCenter.Client.OLRenkei.Model;
using System.Windows;

namespace Obtato.MessageCenter.Client.OLRenkei
{
	/// <summary>
	/// 取込ワーカー
	/// </summary>
	public class GrabLock : OLRenkeiFunc
	{
		/// <summary>
		/// ログイン情報
		/// </summary>
		private LoginInfo loginInfo = null;

		/// <summary>
		/// クラウド情報
		/// </summary>
		protected Obtato.Drive.OLRenkei.Interface.DTO.OLYDData viewData = null;

		#region プロパティ

		/// <summary>
		/// DataTypeバージョン
		/// </summary>
		public string DtVersion { get; private set; }

		/// <summary>
		/// サービス契約ID
		/// </summary>
		public string ServiceContractId { get; set; }

		/// <summary>
		/// プロダクトID
		/// </summary>
		public string ProductId { get; set; }

		/// <summary>
		/// オーナーウインドウ
		/// </summary>
		public System.Windows.Window OwnerWindow { get; set; }

		/// <summary>
		/// ファンクションコード取得
		/// </summary>
		protected override int FuncCode
		{
			get
			{
				// Passed to every API call and to Common.ErrorProcess in this class.
				return 700;
			}
		}

		#endregion プロパティ

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="dtVersion">DataTypeバージョン</param>
		/// <param name="yddvm">会計情報</param>
		/// <param name="lst">終了イベント</param>
		/// <param name="ctrlProgress">進捗制御</param>
		public GrabLock(string dtVersion, ObtatoDriveDataViewModel yddvm, System.EventHandler<BgUpdateEventArgs> lst, DelegateCtrlProgress ctrlProgress)
			: base(yddvm, true, lst, ctrlProgress)
		{
			this.DtVersion = dtVersion;
			this.ServiceContractId = YDDVM.DataId;

			ShowProgressStatus = ShowProgress.Show;
		}

		/// <summary>
		/// リソース解放
		/// </summary>
		public override void Dispose()
		{
			base.Dispose();
		}

		#region 主処理

		/// <summary>
		/// 主処理
		/// </summary>
		protected override void Main()
		{
			// Cleared at the start, so finally raises OnUpdate only for data fetched in this run.
			this.viewData = null;
			try
			{
				Common.Instance.KaikeiAeCheckInitialize();
				// Replaces the constructor's version with the one read after
				// KaikeiAeCheckInitialize.
				this.DtVersion = Common.Instance.DtVersion;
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

				this.loginInfo = Common.GetLoginInfo();
				
				// A null result means no local config entry exists for this contract yet, which is
				// the only case that proceeds; an existing entry stops the run with E83015.
				if (ConfigFileInfo.GetData(Common.EncodeString(this.loginInfo.UserId), this.ServiceContractId) == null)
				{
					this.TakeOverAudit();
				}
				else
				{
					throw new OLRenkeiClientException(OLRenkeiOutputMessage.ClientErrorMessageCode.E83015);
				}

				return;
			}
			catch (OLRenkeiClientException e)
			{
				Common.ErrorProcess(this.FuncCode, e);
			}
            catch (Exception e)
            {
                Common.ErrorProcess(this.FuncCode, new OLRenkeiClientException(OLRenkeiOutputMessage.ClientErrorMessageCode.E83900, e));
            }
			finally
			{
				Action ca = () => 
				{
					this.CloseProgressView();
				};

				InvokeAction(ca);
                
				// The shared IsBusy flag is cleared here on every exit from the try.
				OLRenkeiFunc.IsBusy = false;

				if (this.viewData != null)
				{
					OnUpdate(new BgUpdateEventArgs(this.viewData));
				}
			}

		}

		/// <summary>
		/// 取込開始
		/// </summary>
		private void TakeOverAudit()
		{
			Stream resStm = null;
			try
			{
				// ファイル受取処理
				OLRenkeiStateInfoCreateWapper ws = new OLRenkeiStateInfoCreateWapper(this.FuncCode, this.loginInfo.UserId);

				// 会計データファイル取得
				Obtato.Drive.OLRenkei.Interface.DTO.ResponseStream response = ObtatoDriveApi.GetAuditDataIntercept(this.FuncCode, this.DtVersion,
					this.loginInfo.AccessToken, this.ServiceContractId, out resStm);
				// Set before the cache write, so OnUpdate in Main still fires if a later step
				// throws.
				this.viewData = response.OLYDData;

				// ローカルファイル作成
				Common.UpdateCacheFile(response, resStm, this.loginInfo);

				// Closed here once the cache is written; the close in finally covers failures
				// before this point.
				resStm.Close();
				// 設定ファイル更新（排他情報）
				Common.UpdateConfigFileExclusiveInfo(response, this.loginInfo, this.ServiceContractId);

				// The rule differs from BackTemporarySave. An empty first entry gives 0 whatever
				// the second holds, two non-empty entries give 1, and a non-empty first with an
				// empty second gives 2. Example: sizes 0 and 0 give 0 here.
				int dataType;

				// 会計データ開封チェック
				if (response.StreamInfo[0].FileSize == 0)
				{
					dataType = 0;
				}
				else if (response.StreamInfo[1].FileSize > 0)
				{
					dataType = 1;
				}
				else
				{
					dataType = 2;
				}

				// This open uses the exclusive key carried by the response, and any failure is
				// wrapped as E83301.
				try
				{
					// 会計開封処理
					Common.OpenKaikeiDT(dataType, this.loginInfo.UserId, response.ExclusiveKey);
				}
				catch (Exception e)
				{
					throw new OLRenkeiClientException(OLRenkeiOutputMessage.ClientErrorMessageCode.E83301, e);
				}

				// ファイル取得後、設定ファイル更新（取込情報）
				ws.Execute(() =>
				{
					// 設定ファイル更新（取込情報）
					Common.UpdateConfigFileImportInfo(this.loginInfo, this.ServiceContractId);

					// 共有フォルダ監視
					Common.WatchImport(this.loginInfo, this.ServiceContractId);
				});
			}
			finally
			{
				if (resStm != null)
				{
					resStm.Close();
				}
			}
		}

		#endregion 主処理
	}
}

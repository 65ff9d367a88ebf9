/*
 * Lets the user pick an archived file for a service contract from the cloud API and save it
 * locally as a .KDO file. Main takes the shared IsBusy flag, fetches the list and shows the
 * selection dialog with progress hidden. GetDownloadData then streams the first response entry
 * into a temporary zip, asks for a save path, extracts the zip and moves its first file there.
 * Errors reach Common.ErrorProcess, with non-client exceptions wrapped as E83900, and finally
 * closes progress and clears IsBusy. Temporary files live under a CC folder in the system temp
 * path, which is removed on exit.
 */
using System;
using System.IO;
using System.Linq;
using Obtato.MessageCenter.Client.OLRenkei.Model;
using Obtato.MessageCenter.Client.ViewModel.OpenData.DownloadDialog;
using Obtato.MessageCenter.Client.View.OpenData.DownloadDialog;
using System.Collections.Generic;
using Obtato.Drive.OLRenkei.Interface.DTO;
using System.Windows;

namespace Obtato.MessageCenter.Client.OLRenkei
{
	/// <summary>
	/// ダウンロードワーカー
	/// </summary>
	public class Download : OLRenkeiFunc
	{
		/// <summary>
		/// ログイン情報
		/// </summary>
		private LoginInfo loginInfo = null;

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
		/// 事務所名
		/// </summary>
		private string OfficeName { get; set; }

		/// <summary>
		/// プロダクトID
		/// </summary>
		public string ProductId { get; set; }

		/// <summary>
		/// オーナーウインドウ
		/// </summary>
		public System.Windows.Window OwnerWindow { get; set; }

		/// <summary> ファンクションコード取得 </summary>
		protected override int FuncCode
		{
			get
			{
				// Passed to every API call and to Common.ErrorProcess in this class.
				return 900;
			}
		}

		#endregion プロパティ

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="dtVersion">バージョン</param>
		/// <param name="yddvm">クラウド情報</param>
		/// <param name="ctrlProgress">進捗制御</param>
		public Download(string dtVersion, ObtatoDriveDataViewModel yddvm, DelegateCtrlProgress ctrlProgress)
			: base(yddvm, true, null, ctrlProgress)
		{
			// The base receives no end handler, and this class never calls OnUpdate.
			this.DtVersion = dtVersion;
			this.ServiceContractId = YDDVM.DataId;
			// The office name is passed on to the selection dialog's view model.
			this.OfficeName = YDDVM.BusinessGroupName;

			ShowProgressStatus = ShowProgress.Dependent;
		}
		
		/// <summary>
		/// リソース解放
		/// </summary>
		public override void Dispose()
		{
			base.Dispose();
		}

		/// <summary>
		/// ビジー状態チェック
		/// </summary>
		/// <returns>する場合true、しない場合false</returns>
		protected override bool IsStartBusy()
		{
			return false;
		}
		#region 主処理

		/// <summary>
		/// 主処理
		/// </summary>
		protected override void Main()
		{
			List<ChoiceList> downloadDataList;
			int sequenceNo = 0;
			string fileName = string.Empty;
			
			// This return is outside the try, so finally does not clear the flag that another
			// worker holds.
			if (OLRenkeiFunc.IsBusy)
			{
				return;
			}

			try
			{
				OLRenkeiFunc.IsBusy = true;

				CreateProgressView();

				// Login info is read once per run and kept in the field for the list and download
				// calls.
				this.loginInfo = Common.GetLoginInfo();

				// ダウンロードデータ一覧の取得
				downloadDataList = this.GetDownloadDataList();

				// Progress is hidden while the dialog is up and created again once it returns,
				// before the result is checked.
				CloseProgressView();
				// 取得データ指定
				Func<bool> selectDownloadData = () => this.SelectDownloadData(downloadDataList, out sequenceNo, out fileName);
				bool isSelected = (bool)InvokeAction(selectDownloadData);
				CreateProgressView();

				// An empty list, a cancelled dialog or no selection all end with EZZZZ.
				if (!isSelected)
				{
					throw new OLRenkeiClientException(OLRenkeiOutputMessage.ClientErrorMessageCode.EZZZZ);
				}
                
				// ダウンロード／保存
                this.GetDownloadData(sequenceNo, fileName);
				
				// The finally block still runs on this return.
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
				CloseProgressView();
				OLRenkeiFunc.IsBusy = false;
			}
		}

		/// <summary>
		/// ダウンロード一覧データを取得
		/// </summary>
		/// <returns></returns>
		private List<ChoiceList> GetDownloadDataList()
		{
			// ビジネスロジック～のDLL呼ぶ
			ResponseCollection<Obtato.Drive.OLRenkei.Interface.DTO.ChoiceList> response
				= ObtatoDriveApi.GetAchieveList(this.FuncCode, this.DtVersion,
					this.loginInfo.AccessToken, this.ServiceContractId);

			// Returns the collection as it is; an empty list is handled in SelectDownloadData.
			return response.Collection;
		}

		/// <summary>
		/// ダイアログ表示
		/// </summary>
		/// <param name="downloadDataList">ダウンロードデータ一覧</param>
		/// <param name="sequenceNo">選択された通し番号</param>
		/// <param name="fileName">選択されたファイル名</param>
		/// <returns>選択された場合true</returns>
		private bool SelectDownloadData(List<ChoiceList> downloadDataList, out int sequenceNo, out string fileName)
		{
			
			// The out parameters are set first, so the early returns leave 0 and an empty name.
			sequenceNo = 0;
			fileName = string.Empty;

			// With no entries the dialog is skipped. A WinForms message box shows M004 and false
			// is returned, which Main turns into EZZZZ.
			if (downloadDataList.Count == 0)
			{
				Func<System.Windows.Forms.DialogResult> downLoadNoData
					= () => System.Windows.Forms.MessageBox.Show(Properties.Resources.M004, "ミライ マイポータル", System.Windows.Forms.MessageBoxButtons.OK,System.Windows.Forms.MessageBoxIcon.Information);
				InvokeAction(downLoadNoData);
				return false;
			}
			
			// ダウンロードリスト選択ダイアログ作成
			DialogDownloadWindow downloadWindow = new DialogDownloadWindow();
			DialogDownloadWindowViewModel downloadWindowVM
				= new DialogDownloadWindowViewModel(downloadDataList, this.OfficeName);
			downloadWindow.DataContext = downloadWindowVM;
			downloadWindow.Owner = this.OwnerWindow;

			// ダウンロードリスト選択ダイアログ表示
			bool? ret = downloadWindow.ShowDialog();
			// Only an explicit false from ShowDialog counts as cancel.
			if (ret == false)
			{
				return false;
			}

			// 通し番号取得
			sequenceNo = downloadWindowVM.SelectedItem.SequenceNo;
			// ファイル名取得
			fileName = downloadWindowVM.SelectedItem.FileName;
			
			// SequenceNo picks the entry to download, and FileName seeds the save dialog.
			return true;
		}

		/// <summary>
		/// ビジネスロジック～ローカルファイル作成処理
		/// </summary>
		private void GetDownloadData(int sequenceNo, string fileName)
		{
			// Both are checked in finally, so cleanup runs however far the method got.
			Stream resStm = null;
			string tempPath = null;

			try
			{
				// ビジネスロジック～のDLL呼ぶ
				ResponseStream response
					= ObtatoDriveApi.DownloadAchieveData(this.FuncCode, this.DtVersion,
						this.loginInfo.AccessToken, this.ServiceContractId, sequenceNo, out resStm);

				// テンポラリファイル作成
				tempPath = Path.GetTempPath() + @"CC\";
				// GetTempPath ends with a separator, so tempPath is a CC subfolder of the temp
				// folder. The zip is written there under a random name.
				string fileRandomName = Path.GetRandomFileName();
				try
				{
					// CreateDirectory leaves an existing folder as it is; a failure here becomes
					// E83033.
					DirectoryInfo di = Directory.CreateDirectory(tempPath);
				}
				catch (Exception e)
				{
					throw new OLRenkeiClientException(OLRenkeiOutputMessage.ClientErrorMessageCode.E83033, e);
				}

				// Only the first response entry, index 0, is written to the temporary file.
				int fileCount = 0;

				try
				{
					// ここでファイルストリームに書き込み
					if (response.StreamInfo[fileCount].FileSize != 0)
					{
						// テンポラリファイルストリーム作成
						using (FileStream fsOut = File.Create(tempPath + fileRandomName))
						{
							// 分割数
							int bufSize = 1024000;
							// 書き込み済みのストリーム長
							long retStreamLength = 0;
							// Copies exactly FileSize bytes in chunks of at most 1,024,000; each
							// pass requests the smaller of the current chunk and the remaining
							// bytes. Example: with FileSize 2,500,000 and full reads, two requests
							// of 1,024,000 write 2,048,000. The next request is 452,000, and after
							// that bufSize becomes 0 and the loop ends.
							byte[] buf = new byte[bufSize];
							// 残りがバッファを下回る場合、残りの量に合わせる
							bufSize = ((response.StreamInfo[fileCount].FileSize - retStreamLength) > bufSize) ? bufSize : (int)(response.StreamInfo[fileCount].FileSize - retStreamLength);
							while (bufSize > 0) // 残りが0になった時ストリームを終了
							{
								// 読み込み
								int thisTime = resStm.Read(buf, 0, bufSize);
								if (thisTime != 0)
								{
									// 書き込み
									fsOut.Write(buf, 0, thisTime);

									// 書き込んだサイズを加算
									retStreamLength += thisTime;
								}
								else
								{
									// A zero-byte read before FileSize is reached means the stream
									// ended early; it surfaces as E83051 through the catch below.
									throw new EndOfStreamException();
								}

								bufSize = ((response.StreamInfo[fileCount].FileSize - retStreamLength) > bufSize) ? bufSize : (int)(response.StreamInfo[fileCount].FileSize - retStreamLength);
							}
							
						}
					}
				}
				catch (Exception e)
				{
					throw new OLRenkeiClientException(OLRenkeiOutputMessage.ClientErrorMessageCode.E83051, e);
				}

				// A null name from the list becomes empty, which then yields just ".KDO" before
				// GetFileNameForSave.
				if (fileName == null)
				{
					fileName = string.Empty;
				}

				// 拡張子チェック
				if (!fileName.EndsWith(".KDO", StringComparison.OrdinalIgnoreCase))
				{
					// The check ignores case: "data" becomes "data.KDO", while "data.kdo" is kept
					// as it is.
					fileName += ".KDO";
				}

				fileName = Common.GetFileNameForSave(fileName);

				System.Windows.Forms.SaveFileDialog saveDialog = new System.Windows.Forms.SaveFileDialog();
				// 初期ファイル名指定
				saveDialog.FileName = fileName;

				saveDialog.Filter = "ミライ会計オンラインファイル(*.kdo)|*.kdo|すべてのファイル(*.*)|*.*";
				// デフォルト選択指定
				saveDialog.InitialDirectory = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
				// FilterIndex is 1-based, so the .kdo filter is preselected.
				saveDialog.FilterIndex = 1;

				// ダイアログ表示
				Func<System.Windows.Forms.DialogResult> saveDialogFunc = () => saveDialog.ShowDialog();
				// Cancel or any other non-OK result ends the run with EZZZZ; finally still removes
				// the temp folder.
				if ((System.Windows.Forms.DialogResult)InvokeAction(saveDialogFunc) != System.Windows.Forms.DialogResult.OK)
				{
					throw new OLRenkeiClientException(OLRenkeiOutputMessage.ClientErrorMessageCode.EZZZZ);
				}

				fileName = saveDialog.FileName;
				// ファイル上書き指定されている場合
				try
				{
					// An existing target is removed first because File.Move throws when the
					// destination exists; a failed delete becomes E83032.
					if (File.Exists(fileName))
					{
						File.Delete(fileName);
					}
				}
				catch (Exception e)
				{
					throw new OLRenkeiClientException(OLRenkeiOutputMessage.ClientErrorMessageCode.E83032, e);
				}

				// blankのkdoファイル保存を防ぐためにDataList.Count == 0のときファイル保存処理しない
				if (response.StreamInfo[0].FileSize != 0)
				{
					// When the first entry is empty, nothing is written to the chosen path.
					// Otherwise the zip is extracted into a second random folder under tempPath,
					// and the first file that Directory.GetFiles returns is moved to the chosen
					// name.
					string downloadPath = tempPath + Path.GetRandomFileName();
					DirectoryInfo tempDownloadDirInfo = Directory.CreateDirectory(downloadPath);
					// zipファイル解凍
					Common.ExtractZip(tempPath + fileRandomName, downloadPath);

					// テンポラリファイル移動
					File.Move(Directory.GetFiles(downloadPath).First(), fileName);
				}
				try
				{
					// Deleting tempPath recursively removes the zip and the extraction folder
					// together; a failure here is reported as E83032.
					Directory.Delete(tempPath, true);
				}
				catch (Exception e)
				{
					throw new OLRenkeiClientException(OLRenkeiOutputMessage.ClientErrorMessageCode.E83032, e);
				}
			}
			finally
			{
				if (resStm != null)
				{
					resStm.Close();
				}
				// After an earlier exception the temp folder is removed here, and errors are
				// swallowed so they do not replace the exception already in flight.
				if (tempPath != null && Directory.Exists(tempPath))
				{
					try
					{
						Directory.Delete(tempPath, true);
					}
					catch (Exception)
					{
					}
				}
			}
		}

		#endregion 主処理
	}
}

/*
 * Runs one downloaded update module and reports whether its install succeeded. Install picks one
 * of three paths. For segment M it writes a product data file, starts the module on a background
 * worker and waits for a named event that the DLM sets. For MSKB modules it runs the patch and
 * maps the exit code to success, failure or a reboot request. Otherwise it runs the module and
 * records its install status in the registry. FireInstall serves the last two paths, and a reboot
 * ends the batch with AbortException instead of a return value.
 */
using System;
using System.Linq;
using System.Diagnostics;
using System.ComponentModel;
using System.Windows;
using System.Windows.Threading;
using System.Threading;
using System.IO;
using Microsoft.Win32;
using Obtato.YmWorkflow;
using Obtato.YmUtil;
using Obtato.YmUtil.Toolkit;
using Obtato.IxroTo.BizLogic.OnlineUpdate;
using Obtato.YmWorkflow.UpdateFireworks;
using Obtato.YmWorkflow.ProcessInterface;
using Obtato.IxroTo.BizLogic.ProductApp;
using Obtato.IxroTo.Log;
using Obtato.IxroTo.BizLogic.Client;

namespace Obtato.YmUpdateBatch
{
    internal class UpdateInstaller
    {
        private static readonly Logger log = new Logger();
        /// <summary>
        /// 製品情報評価ファイル名
        /// </summary>
        const string ProductDataFileName = "YmProduct.dat";

        /// <summary>
        /// DLMからのシグナルを待つミリ秒数
        /// </summary>
        const int DLMSignalWaitMilliseconds = 60000;

        /// <summary>
        /// Exit codes of the MSKB installer process, compared in InstallMSKBModule; any other code
        /// is treated as failure.
        /// </summary>
        const int MSKBInstallSuccessCode = 0;
        const int MSKBRebootRequiredCode = 3010;
        const int MSKBRebootSelectedByUserCode = 1073807364;

        /// <summary>
        /// One instance handles one module; the constructor only stores its inputs, so Install
        /// needs no other setup.
        /// </summary>
        public UpdateInstaller(UpdateBatchContext context, UpdateModuleInfo module, String outputPath)
        {
            Context = context;
            Module = module;
            OutputPath = outputPath;
        }

        public UpdateBatchContext Context { get; private set; }
        public UpdateModuleInfo Module { get; private set; }
        public String OutputPath { get; private set; }

        public bool Install()
        {
            // OMVはDLMでパッケージが展開されるだけなので、インストールのプロセスが異なる
            if (Module.Segment == Segment.M)
            {
                // If writing the data file or starting the process throws, the exception is
                // swallowed and control falls through to the MSKB and regular paths below; a
                // timeout, by contrast, returns false here.
                try
                {
                    var YmProduct = CreateProductData();
                    return InstallOMV (YmProduct);
                }
                catch
                {
                    // 例外の継続
                }
            }

            // MSKB results are logged inside InstallMSKBModule, so no extra warning is written
            // here.
            if (Module.IsMSKB)
            {
                return InstallMSKBModule();
            }

            // InstallUpdateModule returns false only after an exception, so this warning marks an
            // aborted install, not a nonzero exit code.
            var result = InstallUpdateModule();
            if (!result)
            {
                log.Warn(new MaintenanceCode(20323), String.Format("{0} のインストールが中断されました。", Module.module_name));
            }
            return result;
        }

        /// <summary>
        /// Builds the product data for the DLM and serializes it before returning, so the file
        /// exists before InstallOMV starts the module.
        /// </summary>
        private YmProduct CreateProductData()
        {
            var dataPath = Path.Combine(FilePath.GetObtatoAppDataDir("Archive"), ProductDataFileName);
            try
            {
                var productInfo = Context.Product;
                var ymProduct = new YmProduct();
                ymProduct.AccountNo = 0;
                ymProduct.Password = string.Empty;

                if (productInfo.AccountInfo != null)
                {
                    // A missing account number or password becomes 0 or an empty string rather
                    // than null.
                    ymProduct.AccountNo = productInfo.AccountInfo.Number.HasValue ? (int)productInfo.AccountInfo.Number.Value : 0;
                    ymProduct.Password = productInfo.AccountInfo.Password != null ? productInfo.AccountInfo.Password : string.Empty;
                }
    
                ymProduct.ProductID = (int)productInfo.GetCurrentGradeDefInfo().ProductID;
                ymProduct.ProductRegistry = productInfo.ModuleDefInfo.ApplicationRegkey;
                ymProduct.ModuleID = Module.module_id;
                ymProduct.RequiredValue = Module.required;
                // Source 1 matches the value UpdateInstallerRegistryWriter writes for the other
                // modules.
                ymProduct.SourceValue = 1; // 固定値(1)
                ymProduct.Segment = Module.segment;
                ymProduct.OUCompletedUrl = Context.UrlList.COUIF04020;
                ymProduct.ProductVersion = productInfo.GetProductFileVersion();

                ymProduct.GatheringCategory = productInfo.ModuleDefInfo.GatheringCategory.ToArray();
                ymProduct.Generation = 0;

                var now = DateTime.Now;
                // The event name gets a random suffix from 0 to 999998, seeded with the current
                // millisecond plus minute; e.g. minute 5 and millisecond 300 give seed 305.
                // InstallOMV opens an event under this same name.
                var rand = new Random(now.Millisecond + DateTime.Now.Minute);
                ymProduct.OUWaitEventName = string.Format("Global\\YmUpdate_DLM_{0}", rand.Next(999999));

                YmProductSerializer.Serialize(ymProduct, dataPath);
                return ymProduct;
            }
            catch
            {
                // On any failure the partly written file is deleted and the exception rethrown,
                // which Install then swallows.
                File.Delete(dataPath);
                throw;
            }
        }
        

        /// <summary>
        /// Returns true only if the DLM sets the event within DLMSignalWaitMilliseconds and false
        /// on timeout; the exit of the started process is never awaited.
        /// </summary>
        private bool InstallOMV(YmProduct ymproduct)
        {
            var worker = new BackgroundWorker();
            worker.DoWork += (sender, e) =>
            {
                Thread.Sleep(100);
                var processInfo = new ProcessStartInfo(OutputPath);
                // The process handle is released at once; only the event reports completion.
                using (Process.Start(processInfo))
                {

                }
            };

            worker.RunWorkerCompleted += (sender, e) =>
            {
                // Disposes the worker once DoWork finishes or throws, since nothing else keeps a
                // reference to it.
                if (e.Error != null)
                {
                    log.Warn(new MaintenanceCode(20323), String.Format("{0} のインストールが中断されました。（{1}）", Module.module_name, e.Error.Message));
                }
                worker.Dispose();
            };

            // The manual-reset event exists before the worker starts the module, so a signal sent
            // right after launch is not lost and stays set for WaitOne.
            using (EventWaitHandle ewh = new EventWaitHandle(false, EventResetMode.ManualReset, ymproduct.OUWaitEventName))
            {
                worker.RunWorkerAsync();
                var result = ewh.WaitOne(DLMSignalWaitMilliseconds);
                return result;
            }
        }
        private bool InstallMSKBModule()
        {
            string mskbName = Module.MSKBInfo.MSKBName;
            string message = String.Format("MSKB[{0}]のインストールを開始します。", mskbName);
            log.Info(new MaintenanceCode(20300), message);

            // Both the success code and MSKBRebootRequiredCode count as a completed install; the
            // latter then ends the batch.
            int exitCode = FireInstall();
            if (exitCode == MSKBInstallSuccessCode || exitCode == MSKBRebootRequiredCode)
            {
                message = String.Format("MSKB[{0}]のインストールが完了しました。（戻り値：{1}）", mskbName, exitCode);
                log.Info(new MaintenanceCode(20310), message);

                if (exitCode == MSKBRebootRequiredCode)
                {
                    // 再起動を要求し、プロセスを終了
                    MessagePresenter.ShowRequiredRebootForMSKBMessage(null);
                    // Throwing instead of returning stops the remaining work and carries
                    // RebootRequired out as the batch exit code.
                    throw new AbortException(BatchExitCode.RebootRequired);
                }
                return true;
            }
            else if (exitCode == MSKBRebootSelectedByUserCode)
            {
                message = String.Format("MSKB[{0}]のインストールが中断されました（ユーザーによりOS再起動が要求された可能性がある）。（戻り値：{1}）", mskbName, exitCode);
                log.Warn(new MaintenanceCode(20312), message);

                MessagePresenter.ShowRequiredRebootForMSKBMessage(null);
                throw new AbortException(BatchExitCode.RebootRequired);
            }
            else
            {
                // Any other exit code is logged and the method returns false, so Install reports
                // failure for this module.
                message = String.Format("MSKB[{0}]のインストールでエラーが発生しました。（戻り値：{1}）", mskbName, exitCode);
                log.Info(new MaintenanceCode(20311), message);
            }
            return false;
        }

        /// <summary>
        /// アップデートインストーラーを実行したら、
        /// 対象アプリケーション向けの更新用プログラムを起動して
        /// アップデートのインストールを実行します。
        /// </summary>
        private bool InstallUpdateModule()
        {
            try
            {
                log.Info(new MaintenanceCode(20320), String.Format("{0} のインストールを開始します。", Module.module_name));

                // The exit code is only logged; success depends on the process finishing and the
                // registry write not throwing, and any exception yields false.
                int exitCode = FireInstall();
                UpdateInstallerRegistryWriter.WriteRegistry(Module);

                log.Info(new MaintenanceCode(20321), String.Format("{0} のインストールが完了しました。（戻り値：{1}）", Module.module_name, exitCode));
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        private int FireInstall()
        {
            var networkSettings = ClientInfo.Instance.NetworkSettings;
            var info = "";
            ProcessStartInfo processInfo = null;
            // info serves only as a flag that the mode is one of the two online update modes.
            if (Context.Mode == FireworkMode.OnlineUpdate || Context.Mode == FireworkMode.OnlineUpdateFromRegister)
            {
                info = "-auto";
            }
            // Arguments are passed only when cmd_line_info is non-empty, auto-install is enabled
            // in the network settings and the mode is an online update; e.g. OnlineUpdate mode
            // with auto-install off starts the module with no arguments.
            if (!string.IsNullOrEmpty(Module.cmd_line_info) && networkSettings.IsAutoInstallUpdater && info != "")
            {
                processInfo = new ProcessStartInfo(OutputPath, Module.cmd_line_info);
            }
            else
            {
                processInfo = new ProcessStartInfo(OutputPath);
            }

            var exitCode = 0;
            using (var process = System.Diagnostics.Process.Start(processInfo))
            {
                // Blocks with no timeout until the module exits, so HasExited is true afterwards
                // and ExitCode is read.
                process.WaitForExit();
                exitCode = process.HasExited ? process.ExitCode : 0;
            }

            return exitCode;
        }
    }
}

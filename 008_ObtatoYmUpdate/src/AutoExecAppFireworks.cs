/*
 * Runs an unattended update for one product as a fixed sequence of steps that share one
 * FireworkContext. Run first takes a per-product mutex to block a second instance, then performs
 * the license check, self-update, update-list retrieval and finally the update itself. Each step
 * ends the run by throwing AbortException when the context is aborted or nothing remains to do.
 * Service connection and response exceptions are wrapped the same way, so the caller sees a single
 * exception type. Mode, chosen in Create, decides whether the last step installs silently or shows
 * the update UI.
 */
using System;
using System.Windows;
using Obtato.IxroTo;
using Obtato.IxroTo.BizLogic.Activation;
using Obtato.IxroTo.BizLogic.Client;
using Obtato.IxroTo.Controls;
using Obtato.IxroTo.Log;
using Obtato.YmUpdate.Controls;
using Obtato.YmWorkflow;
using Obtato.YmWorkflow.Services;
using Obtato.YmWorkflow.UpdateFireworks;

namespace Obtato.YmUpdate
{
    internal class AutoExecAppFireworks : AppFireworks
    {
        internal AutoExecAppFireworks(string[] args, FireworkMode mode)
            : base(args)
        {
            this.Mode = mode;
        }

        protected FireworkMode Mode { get; set; }

        protected override void Run()
        {
            // Stored in the base field so Dispose unlocks it even when a later step throws.
            this.mutex = new ProductMutex("YmUpdate", this.Product);
            if (!this.mutex.Lock())
            {
                log.Error(new MaintenanceCode(30003), "多重起動しています。");
                throw new AbortException();
            }

            try
            {
                FireworkContext context = new FireworkContext(this.Mode, ClientInfo.Instance, Product);

                // When the settings turn off the updater check, the run ends before any service
                // call.
                if (!context.Settings.IsCheckUpdaterExists)
                {
                    throw new AbortException();
                }

                // The steps run in this order and share the context, and each of them can end the
                // run by throwing AbortException.
                FireLicenseCheckFireworks(context);

                FireSelfUpdateFireworks(context);

                FireUpdateListFireworks(context);

                FireOnlineUpdateFireworks(context);
            }
            catch (ServiceConnectionFailedException e)
            {
                throw new AbortException(e);
            }
            catch (SVResponseExceptionBase se)
            {
                throw new AbortException(se);
            }
        }

        private static void FireLicenseCheckFireworks(FireworkContext context)
        {
            new LicenseCheckFireworks().Fire(context);
            if (context.IsAborted)
            {
                throw new AbortException();
            }

            // A null CheckResult skips both the timestamp and the message; an abort result ends
            // the run before the timestamp is saved.
            if (context.CheckResult != null)
            {
                if (context.CheckResult.IsAbort)
                {
                    throw new AbortException();
                }

                context.SaveCheckLicenseTimestamp();

                if (context.CheckResult.HasMessage)
                {
                    MessageBoxImage image = MessageBoxImage.None;
                    // Maps the result level to a message box icon; any other level leaves
                    // MessageBoxImage.None.
                    switch (context.CheckResult.Level)
                    {
                        case MessageBoxLevel.Info:
                            image = MessageBoxImage.Asterisk;
                            break;
                        case MessageBoxLevel.Warning:
                            image = MessageBoxImage.Exclamation;
                            break;
                        case MessageBoxLevel.Error:
                            image = MessageBoxImage.Hand;
                            break;
                    }
                    MessageBox.Show(context.CheckResult.Message, Properties.Resources.LicenseCheckAppCaption, MessageBoxButton.OK, image);
                }
            }
        }

        private static void FireSelfUpdateFireworks(FireworkContext context)
        {
            // A product that is not activated stops the run before any self-update call.
            ActivateStatus status = context.Product.GetActivateStatus();
            if (status == ActivateStatus.NotActivated)
            {
                throw new AbortException();
            }

            new SelfUpdateFireworks().Fire(context);
            if (context.IsAborted)
            {
                throw new AbortException();
            }

            // When a self-update is found, the first module of the list is installed and the run
            // then ends with AbortException even after a successful install, so the later steps
            // never run in this process.
            if (context.HasSelfUpdateResult())
            {
                try
                {
                    context.SaveGetUpdateListTimestamp(false);
                    log.Info(new MaintenanceCode(20108), "自己アップデートが必要です。");
                    SelfUpdateModuleInfo module = new SelfUpdateModuleInfo(
                        context.SelfUpdateList.Modules[0]);
                    SelfUpdateInstaller.Install(module, context);
                }
                catch (Exception e)
                {
                    log.Fatal(new MaintenanceCode(20200, 3), "エラーが発生しました。", e);
                    ShowDefaultErrorMessageBox(null, e);
                    throw new AbortException(e);
                }

                throw new AbortException();
            }
        }

        private static void FireUpdateListFireworks(FireworkContext context)
        {
            new UpdateListFireworks().Fire(context);
            if (context.IsAborted)
            {
                throw new AbortException();
            }
        }

        private static void FireOnlineUpdateFireworks(FireworkContext context)
        {
            // Saved before checking for modules, so the timestamp is recorded even when there is
            // nothing to install.
            context.SaveGetUpdateListTimestamp(false);

            ProductModuleCollection updateModules = context.ToUpdateModuleCollection();
            ProductModuleCollection unInstallModules = updateModules.ToUninstallModules();

            // When the collection derived by ToUninstallModules holds no update modules, there is
            // nothing to do and the run ends.
            if (unInstallModules.UpdateModules.Count == 0)
            {
                throw new AbortException();
            }

            AgreementTermInfo termInfo = context.Product.GetAgreementTermInfo();
            // An expired license term blocks installing and is logged as an error.
            if (termInfo.Status == AgreementTermStatus.Expired)
            {
                log.Error(new MaintenanceCode(20111), "ライセンス契約期間外です。");
                throw new AbortException();
            }

            // AutoExecUpdaterAutoUpdate and SelfUpdateAutoExec install without UI;
            // AutoExecUpdaterCheck falls through to OnlineUpdateFireworks.
            if (context.Mode == FireworkMode.AutoExecUpdaterAutoUpdate
                || context.Mode == FireworkMode.SelfUpdateAutoExec)
            {
                SilentUpdateFireworks silentUpdateFireworks = new SilentUpdateFireworks(context);
                silentUpdateFireworks.Fire();
            }
            else
            {
                OnlineUpdateFireworks onlineUpdateFireworks = new OnlineUpdateFireworks(context);
                onlineUpdateFireworks.Fire();
            }
        }
    }
}

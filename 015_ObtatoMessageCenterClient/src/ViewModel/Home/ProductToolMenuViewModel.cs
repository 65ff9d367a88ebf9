/*
 * Provides a command that starts the support tool whose path is read from the local-machine
 * registry at each run. Launching is done by the inherited ExecProcess.
 */
namespace Obtato.MessageCenter.Client.ViewModel.Home
{
    using System.Diagnostics;
    using Obtato.CommonApp.CCProxy.Communication.Util;

    /// <summary>
    /// 製品のツールメニュー（サポートサービスの起動）。サポートツールのパスは
    /// HKLM\SOFTWARE\Obtato\MessageCenter の SupportToolPath。
    /// </summary>
    internal class ProductToolMenuViewModel : LauncherViewModelBase
    {
        public ProductToolMenuViewModel(InformationWindowViewModel mainViewModel)
            : base(mainViewModel)
        {
        }

        public DelegateCommand ExecSupportServiceCommand { get; private set; }

        /// <summary>
        /// The command is created in this override rather than in the constructor, so it is null
        /// until the override runs.
        /// </summary>
        protected override void InitializeCommands()
        {
            this.ExecSupportServiceCommand = new DelegateCommand(this.ExecSupportService);
        }

        private void ExecSupportService()
        {
            // An empty default is passed, so a missing value yields an empty path and the command
            // does nothing.
            string path = new RegistryManager().GetFromHKLM(@"SOFTWARE\Obtato\MessageCenter", "SupportToolPath", string.Empty);
            if (!string.IsNullOrEmpty(path))
            {
                this.ExecProcess(new ProcessStartInfo(path));
            }
        }
    }
}

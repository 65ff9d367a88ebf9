/*
 * Reads version details from a PLC without blocking the UI. A request, whether from the command or
 * from a caller passing a config, clears the shown fields and sets ResolvingPlcInformation. It
 * then runs the resolve on a thread-pool thread, which fills the fields there. The resolve then
 * raises OnResolveSuccess or OnException on the dispatcher captured at construction, and finally
 * disconnects the channel. The ResolvingPlcInformation flag both blocks a second request and
 * disables the command while a resolve runs.
 */
namespace Evteria.ComConfig.WPF.ViewModels
{
    using System;
    using System.Threading;
    using System.Windows.Input;
    using System.Windows.Threading;
    using Evteria.ComConfig.WPF.Commands;
    using Evteria.ComDriver;

    public class PlcInformationViewModel : ViewModelBase
    {
        /// <summary>
        /// Created lazily by GetPlcInformationCommand; this field stays null until that property is
        /// first read.
        /// </summary>
        public DelegateCommand getPlcInformationCommand;

        #region private members
        private string plcModel;
        private string hwRevision;
        private string osVersion;
        private string bootVersion;
        private string binLibVersion;
        private string factoryBootVersion;
        private string plcName;
        private bool resolvingPlcInformation;
        private string exceptionMessage;
        #endregion
        private Dispatcher dispatcher;

        public event OnExceptionDelegate OnException;

        public event EventHandler OnResolveSuccess;

        public event OnPlcComConfigObjectRequiredDelegate OnPlcComConfigObjectRequired;

        public PlcInformationViewModel()
        {
            // Captures the dispatcher of the constructing thread. The instance must therefore be
            // created on the UI thread for the marshaled events and command updates to reach it.
            this.dispatcher = Dispatcher.CurrentDispatcher;
        }

        public ICommand GetPlcInformationCommand
        {
            get
            {
                if (this.getPlcInformationCommand == null)
                {
					this.getPlcInformationCommand = new DelegateCommand(this.getPlcInformation, this.canGetPlcInformation);
                }
                return this.getPlcInformationCommand;
            }
        }

        private void getPlcInformation()
        {
            PlcComConfig plcComConfig = null;
            // Subscribers supply the config through the out parameter. If there is no subscriber,
            // or the answer is null, nothing is started.
            if (this.OnPlcComConfigObjectRequired != null)
            {
                this.OnPlcComConfigObjectRequired(this, out plcComConfig);
            }

            if (plcComConfig != null)
            {
                this.GetPlcInformation(plcComConfig);
            }
        }

        private bool canGetPlcInformation()
        {
            return !this.ResolvingPlcInformation;
        }

        public void GetPlcInformation(PlcComConfig plcComConfig)
        {
            // Checks the field to block a second concurrent resolve; the command is also disabled
            // while the flag is set.
            if (this.resolvingPlcInformation)
            {
                return;
            }
            this.ResolvingPlcInformation = true;

            this.PlcModel = "";
            this.HwRevision = "";
            this.OsVersion = "";
            this.BootVersion = "";
            this.BinLibVersion = "";
            this.FactoryBootVersion = "";
            this.PlcName = "";
            this.ExceptionMessage = "";

            // BeginInvoke queues the resolve on a thread-pool thread and returns at once. No
            // callback or EndInvoke is used, so results come back only through the properties and
            // events.
            Action resolve = () => { this.resolvePlcInformation(plcComConfig); };
            resolve.BeginInvoke(null, null);            
        }

        /// <summary>
        /// Runs on the worker thread, so the property setters below raise PropertyChanged from that
        /// thread. The events and command updates are marshaled to the dispatcher.
        /// </summary>
        private void resolvePlcInformation(PlcComConfig plcComConfig)
        {
            try
            {
                PLC plc = PLCFactory.GetPLC(plcComConfig);
                PlcVersion v = plc.Version;
                String plcName = "";
                // The name is read only when the version reports binary protocol support. A
                // failure while reading it leaves the name empty instead of failing the whole
                // resolve.
                if (v.SupportsBinaryProtocol)
                {
                    try
                    {
                        plcName = plc.PlcName;
                    }
                    catch
                    {
                    }
                }
                this.PlcModel = v.OPLCModel;
                this.HwRevision = v.HWVersion;
                // Example: OS version "3.2" with build "12" is shown as "3.2(12)".
                this.OsVersion = v.OSVersion + "(" + v.OSBuildNum + ")";
                this.BootVersion = v.Boot;
                this.BinLibVersion = v.BinLib;
                this.FactoryBootVersion = v.FactoryBoot;
                this.PlcName = plcName;
                // The flag is cleared before the success event, so handlers see the resolve as
                // finished and the command is enabled again.
                this.ResolvingPlcInformation = false;
				Action raiseOnResolveSuccess = () =>
                {
                    if (this.OnResolveSuccess != null)
                    {
                        this.OnResolveSuccess(this, null);
                    }   
                };
                // Invoke is synchronous: the worker waits until the UI thread has run the
                // handlers.
                this.dispatcher.Invoke(raiseOnResolveSuccess);
            }
            catch (Exception ex)
            {
                // On any failure the flag is cleared, and the message is both stored and raised.
                // Fields set before the throw keep their values; the others stay empty from the
                // reset.
                this.ResolvingPlcInformation = false;
                this.ExceptionMessage = ex.Message;
				Action raiseOnException = () =>
                {
                    if (this.OnException != null)
                    {
                        this.OnException(ex.Message);
                    }
                };
                this.dispatcher.Invoke(raiseOnException);
            }
            finally
            {
                try
                {
                    // Disconnects the channel the factory holds for this config's channel, or the
                    // config's own channel when the factory returns null. Any error here is
                    // swallowed, so cleanup does not replace the outcome already reported.
                    Channel deviceChannel = PLCFactory.GetChannel(plcComConfig.Channel) ?? plcComConfig.Channel;
                    deviceChannel.Disconnect();
                }
                catch
                {
                }
            }
        }

        #region Properties
        public string PlcModel
        {
            get { return this.plcModel; }
            internal set
            {
                this.plcModel = value;
                this.OnPropertyChanged("PlcModel");                
            }
        }

        public string HwRevision
        {
            get { return this.hwRevision; }
            internal set
            {
                this.hwRevision = value;
                this.OnPropertyChanged("HwRevision");
            }
        }

        public string OsVersion
        {
            get { return this.osVersion; }
            internal set
            {
                this.osVersion = value;
                this.OnPropertyChanged("OsVersion");
            }
        }

        public string BootVersion
        {
            get { return this.bootVersion; }
            internal set
            {
                this.bootVersion = value;
                this.OnPropertyChanged("BootVersion");
            }
        }

        public string BinLibVersion
        {
            get { return this.binLibVersion; }
            internal set
            {
                this.binLibVersion = value;
                this.OnPropertyChanged("BinLibVersion");
            }
        }

        public string FactoryBootVersion
        {
            get { return this.factoryBootVersion; }
            internal set
            {
                this.factoryBootVersion = value;
                this.OnPropertyChanged("FactoryBootVersion");
            }
        }

        public string PlcName
        {
            get { return this.plcName; }
            internal set
            {
                this.plcName = value;
                this.OnPropertyChanged("PlcName");
            }
        }

        public bool ResolvingPlcInformation
        {
            get { return this.resolvingPlcInformation; }
            internal set
            {
                this.resolvingPlcInformation = value;
                this.OnPropertyChanged("ResolvingPlcInformation");
                // The command state is refreshed on the dispatcher thread because this setter is
                // also called from the worker.
                Action raiseCanExecuteChanged = () =>
                {
                    (this.GetPlcInformationCommand as DelegateCommand).RaiseCanExecuteChanged();
                };
                this.updateUI(raiseCanExecuteChanged);
            }
        }

        /// <summary>
        /// Runs the action inline when already on the dispatcher thread, and otherwise through a
        /// blocking Invoke. In both cases the caller continues only after the action has run.
        /// </summary>
        private void updateUI(Action action)
        {
            if(Thread.CurrentThread == this.dispatcher.Thread)
            {
                action();
            }
            else
            {
                this.dispatcher.Invoke(action);
            }
        }

        public string ExceptionMessage
        {
            get { return this.exceptionMessage; }
            set
            {
                this.exceptionMessage = value;
                this.OnPropertyChanged("ExceptionMessage");
            }
        }
        #endregion
    }    
}

/*
 * Coordinates the three child view models: it creates them, wires their events to handlers here,
 * and relays errors through ExceptionMessage and OnException. A connection check from the
 * communication parameters starts a PLC information resolve, and a successful resolve asks the
 * view to select the PLC information group. A favorite loaded from the favorites view model is
 * pushed into the parameters view model, and the parameters group is selected. Both child view
 * models that need a config get it from the parameters view model through one handler, which
 * refuses while the parameters are invalid.
 */
namespace Evteria.ComConfig.WPF.ViewModels
{
    using System;
    using System.Windows;
    using Evteria.ComDriver;

    public class MainViewModel : ViewModelBase
    {
        #region Events
        public event SelectGroupDelegate OnSelectGroup;

        public event OnExceptionDelegate OnException;
        #endregion

        #region Delegates
        /// <summary>
        /// Lets the view switch to the given group.
        /// </summary>
        public delegate void SelectGroupDelegate(object sender, Group group);
        #endregion

        #region Private Members
        private PlcInformationViewModel plcInformationViewModel;
        private ComConfigViewModel comConfigViewModel;
        private FavoritesViewModel favoritesViewModel;
        private eChannels supportedChannels;
        private String exceptionMessage;
        #endregion

        #region Constructors
        public MainViewModel()
        {
            this.PlcInformationViewModel = new PlcInformationViewModel();
            this.ComConfigViewModel = new ComConfigViewModel();
            this.FavoritesViewModel = new FavoritesViewModel();

            // The handlers are attached here, before SupportedChannels is set below. Any
            // SupportedChannels change that the parameters view model raises is therefore already
            // mirrored into the favorites list.
            this.plcInformationViewModel.OnException += new OnExceptionDelegate(plcInformationViewModel_OnException);
            this.plcInformationViewModel.OnPlcComConfigObjectRequired += new OnPlcComConfigObjectRequiredDelegate(onPlcComConfigObjectRequired);
            this.plcInformationViewModel.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(plcInformationViewModel_PropertyChanged);

            this.ComConfigViewModel.OnCheckConnectionRequest += new ComConfigViewModel.OnCheckConnectionRequestDelegate(comConfigViewModel_OnCheckConnectionRequest);
            this.ComConfigViewModel.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(comConfigViewModel_PropertyChanged);
            this.FavoritesViewModel.OnPlcComConfigObjectRequired += new OnPlcComConfigObjectRequiredDelegate(onPlcComConfigObjectRequired);
            this.FavoritesViewModel.OnException += new OnExceptionDelegate(FavoritesViewModel_OnException);
            this.FavoritesViewModel.OnLoadChannelViewModelFromFavoritesRequest += new FavoritesViewModel.LoadChannelViewModelFromFavoritesDelegate(FavoritesViewModel_OnLoadChannelViewModelFromFavoritesRequest);

            // This has to follow the creation of both child view models, because the setter writes
            // into them.
            this.SupportedChannels = (eChannels.Ethernet | eChannels.EthernetListener | eChannels.Serial);
        }
        #endregion

        #region Properties
        public eChannels SupportedChannels
        {
            get { return this.supportedChannels; }
            set
            {
                this.supportedChannels = value;
                this.ComConfigViewModel.SupportedChannels = value;
                // Reads the list back from the parameters view model after that view model has
                // derived it from the flags, so favorites offer the same channels.
                this.FavoritesViewModel.SupportedChannelsList = this.comConfigViewModel.SupportedChannelsList;
                this.OnPropertyChanged("SupportedChannels");
            }
        }

        /// <summary>
        /// Answers config requests through an out parameter. A null result tells the requester to
        /// stop, and the error is reported through OnException.
        /// </summary>
        void onPlcComConfigObjectRequired(object sender, out PlcComConfig plcComConfig)
        {
            if (this.comConfigViewModel.IsValid)
            {
                plcComConfig = this.comConfigViewModel.GetPlcComConfig();
            }
            else
            {
                plcComConfig = null;
                this.ExceptionMessage = "One or more Communication Parameters are Invalid.\r\nPlease fix the problem.";
                if (this.OnException != null)
                {
                    this.OnException(this.ExceptionMessage);
                }
            }
        }

        void plcInformationViewModel_OnException(string message)
        {
            // Removes the success handler so that a failed resolve leaves no subscription for a
            // later resolve to trigger.
            this.plcInformationViewModel.OnResolveSuccess -= plcInformationViewModel_OnResolveSuccess;
            this.ExceptionMessage = message;
            if (this.OnException != null)
            {
                this.OnException(message);
            }
        }

        void FavoritesViewModel_OnLoadChannelViewModelFromFavoritesRequest(PlcComConfig plcComonfig)
        {
            // Loads the favorite before selecting the group, so the group opens already showing
            // the loaded values.
            this.comConfigViewModel.Load(plcComonfig);
            if (this.OnSelectGroup != null)
            {
                this.OnSelectGroup(this, Group.ComParams);
            }
        }

        void FavoritesViewModel_OnException(string message)
        {
            this.ExceptionMessage = message;
            if (this.OnException != null)
            {
                this.OnException(message);
            }
        }

        void plcInformationViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "ResolvingPlcInformation")
            {
                // This handler can run on the resolver's worker thread, because the PLC
                // information view model clears this flag from there.
                this.comConfigViewModel.ResolvingPlcInformation = this.PlcInformationViewModel.ResolvingPlcInformation;
            }
        }

        void comConfigViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "SupportedChannels")
            {
                this.FavoritesViewModel.SupportedChannelsList = this.comConfigViewModel.SupportedChannelsList;
            }
        }

        /// <summary>
        /// Invalid parameters are reported here with a message box, not through OnException. The
        /// success handler is subscribed for this resolve only. So only checks started here switch
        /// to the PLC information group; resolves started from that view model's own command do
        /// not.
        /// </summary>
        void comConfigViewModel_OnCheckConnectionRequest(object sender, Evteria.ComDriver.PlcComConfig plcComConfig)
        {
            if (!this.comConfigViewModel.IsValid)
            {
                MessageBox.Show("One or more Communication Parameters are Invalid.\r\nPlease fix the problem.", "Invalid Communication Parameters", MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }

            this.plcInformationViewModel.OnResolveSuccess += plcInformationViewModel_OnResolveSuccess;
            this.plcInformationViewModel.GetPlcInformation(plcComConfig);
        }

        void plcInformationViewModel_OnResolveSuccess(object sender, EventArgs e)
        {
            // Unsubscribes itself, so the group switch happens once per check.
            this.plcInformationViewModel.OnResolveSuccess -= plcInformationViewModel_OnResolveSuccess;
            if (this.OnSelectGroup != null)
            {
                this.OnSelectGroup(this, Group.PlcInformation);
            }
        }

        public PlcInformationViewModel PlcInformationViewModel 
        { 
            get { return this.plcInformationViewModel; } 
            internal set 
            { 
                this.plcInformationViewModel = value; 
                this.OnPropertyChanged("PlcInformationViewModel"); 
            } 
        }

        public ComConfigViewModel ComConfigViewModel
        {
            get { return this.comConfigViewModel; }
            internal set
            {
                this.comConfigViewModel = value;
                this.OnPropertyChanged("ComConfigViewModel"); 
            }
        }

        public FavoritesViewModel FavoritesViewModel
        {
            get { return this.favoritesViewModel; }
            internal set
            {
                this.favoritesViewModel = value;
                this.OnPropertyChanged("FavoritesViewModel"); 
            }
        }

        /// <summary>
        /// Holds the last error text from any source. The setter only stores and notifies; it does
        /// not raise OnException.
        /// </summary>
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

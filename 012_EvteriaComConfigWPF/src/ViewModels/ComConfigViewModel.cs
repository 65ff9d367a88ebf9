/*
 * Keeps one channel view model per enabled channel kind in a combo, rebuilds the combo whenever
 * the supported flag set changes, and selects the first entry. Settings for requiring or forcing a
 * PLC name, and the password, are pushed down to every channel view model. Loading from an XML
 * file or from an object replaces the config of the channel whose type matches and selects that
 * channel, while saving serializes the selected channel's config. A dirty flag is set by selection
 * changes and channel dirty events, and cleared by load, save or reset. Errors are stored in
 * ExceptionMessage and raised through OnException.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Threading;
using System.Windows.Input;
using System.Windows.Threading;
using System.Xml.Serialization;
using Evteria.ComConfig.WPF.Commands;
using Evteria.ComDriver;

namespace Evteria.ComConfig.WPF.ViewModels
{
    public enum Group { ComParams, PlcInformation, Favorites }
    public delegate void OnPlcComConfigObjectRequiredDelegate(object sender, out PlcComConfig plcComConfig);

    /// <summary>
    /// Handlers receive the same text that is stored in ExceptionMessage.
    /// </summary>
    public delegate void OnExceptionDelegate(string message);

  

    public class ComConfigViewModel : ViewModelBase
    {
        /// <summary>
        /// This needs a selected channel; the constructor provides one by building the combo and
        /// selecting its first entry.
        /// </summary>
        internal bool IsValid => this.channels.SelectedItem.IsValid;
        #region events
        public delegate void OnCheckConnectionRequestDelegate(object sender, PlcComConfig plcComConfig);
        public event OnCheckConnectionRequestDelegate OnCheckConnectionRequest;

        public event OnExceptionDelegate OnException;
        #endregion

        #region Data Members
        private readonly ObservableCombo<ChannelViewModel> channels = new ObservableCombo<ChannelViewModel>();
        /// <summary>
        /// Created lazily by GetPlcInformationCommand, so it stays null until that getter runs, and
        /// ResolvingPlcInformation then skips RaiseCanExecuteChanged.
        /// </summary>
        public DelegateCommand getPlcInformationCommand;
        private bool requirePlcName;
        private bool forcePlcName;
        private eChannels supportedChannels;
        private bool resolvingPlcInformation;
        private readonly Dispatcher dispatcher;
        private string exceptionMessage;
        private bool dirtyBit;
        #endregion
        #region Constructor
        public ComConfigViewModel()
        {
            // Setting the property rather than the field rebuilds the combo, because the field
            // starts at zero and differs from this three-flag value; the result is Serial,
            // Ethernet and Listener entries, with Serial selected.
            SupportedChannels = eChannels.Serial | eChannels.Ethernet | eChannels.EthernetListener;
            // Captures the creating thread's dispatcher so that updateUI can marshal later work
            // back to it.
            dispatcher = Dispatcher.CurrentDispatcher;
            // Subscribed after the initial build, so selecting the first entry in the constructor
            // does not mark the model dirty.
            channels.OnSelectedItemChanged += this.channels_OnSelectedItemChanged;
        }
        #endregion

        #region Actions
        /// <summary> 
        /// get the action to invoke when the command should be executed
        /// </summary>
        public ICommand GetPlcInformationCommand
        {
            get
            {
                // Created only once; it runs getPlcInformation only while canGetPlcInformation
                // returns true.
                if (getPlcInformationCommand == null)
                    getPlcInformationCommand = new DelegateCommand(getPlcInformation, canGetPlcInformation);
                return getPlcInformationCommand;
            }
        }
        #endregion

        #region Methods
        private void getPlcInformation()
        {
            // raise the event OnCheckConnectionRequest
            OnCheckConnectionRequest?.Invoke(this, GetPlcComConfig());
        }

        private bool canGetPlcInformation()
        {
            // Disables the command while a lookup is marked as in progress.
            return !ResolvingPlcInformation;
        }
        #endregion

        #region Properties
        public bool RequirePlcName
        {
            get { return requirePlcName; }
            set
            {
                // While forcing is on, an assigned false is overridden to true.
                if (forcePlcName)
                    requirePlcName = true;
                else
                    requirePlcName = value;

                // Pushed to the existing entries; entries built later get the value in
                // loadChannelsComboFromList.
                foreach (ChannelViewModel CVM in channels)
                    CVM.RequirePlcName = requirePlcName;

                OnPropertyChanged("RequirePlcName");
            }
        }
        public bool DirtyBit
        {
            get { return dirtyBit; }
            // Set by selection changes and channel dirty events, and cleared by Load, Save and
            // ResetDirtyBit.
            internal set { dirtyBit = value; OnPropertyChanged("DirtyBit"); }
        }
        public bool ForcePlcName
        {
            get { return forcePlcName; }
            set
            {
                forcePlcName = value;
                // The RequirePlcName setter sees forcePlcName already true, so it stores true and
                // pushes it to every channel.
                if (forcePlcName)
                    RequirePlcName = true;

                foreach (ChannelViewModel CVM in channels)
                    CVM.ForcePlcName = value;

                OnPropertyChanged("ForcePlcName");
            }
        }
        public eChannels SupportedChannels
        {
            get { return supportedChannels; }
            set
            {
                // This local shadows the channels field and keeps the old flags, so the combo is
                // rebuilt only on a real change; assigning the same value again keeps the existing
                // entries and selection.
                eChannels channels = supportedChannels;
                supportedChannels = value;
                if (channels != supportedChannels)
                    loadChannelsComboFromList(SupportedChannelsList);

                OnPropertyChanged("SupportedChannels");
            }
        }
        public ObservableCombo<ChannelViewModel> Channels
        {
            get
            {
                return channels;
            }
        }
        public bool ResolvingPlcInformation
        {
            get { return resolvingPlcInformation; }
            set
            {
                resolvingPlcInformation = value;

                OnPropertyChanged("ResolvingPlcInformation");

                // Routed through updateUI so that CanExecuteChanged is raised on the dispatcher's
                // thread even when this setter is called from another thread.
                Action action = new Action(() =>
                {
                    this.getPlcInformationCommand?.RaiseCanExecuteChanged();
                });
                updateUI(action);
            }
        }
        private void updateUI(Action action)
        {
            // Runs inline on the dispatcher's thread; otherwise Invoke blocks until the action has
            // run there.
            if (Thread.CurrentThread == this.dispatcher.Thread) // no need using the Dispatcher
                action();
            else
                this.dispatcher.Invoke(action);
        }
        private void loadChannelsComboFromList(List<eChannels> channelsList)
        {
            // For example, setting SupportedChannels to 0 gives an empty list; the field already
            // holds 0 and the old entries remain when this throws.
            if (channelsList.Count == 0)
            {
                this.ExceptionMessage = "You must supply at least 1 channel";
                this.OnException?.Invoke(this.ExceptionMessage);
                throw new InvalidEnumArgumentException("You must supply at least 1 channel");
            }

            // Detaches from the old entries before Clear so that discarded channels no longer mark
            // this model dirty.
            if (channels != null)
                foreach (ChannelViewModel channel in channels)
                    channel.OnSetAsDirty -= this.channelViewModel_OnSetAsDirty;

            // Read before Clear because the getter scans the entries; the first non-empty password
            // is copied into each new entry.
            string password = this.Password;
            this.channels.Clear();
            
            bool firstChannel = true;
            foreach (eChannels mappedChannel in channelsList)
            {
                ChannelViewModel newViewModel = null;

                // The list order (Serial, Ethernet, Listener) sets the combo order and decides
                // which entry is selected first.
                switch (mappedChannel)
                {
                    case eChannels.Serial:
                        {
                            newViewModel = new SerialViewModel(new PlcComConfig(SerialViewModel.GetDefaultChannel()));
                            break;
                        }
                    case eChannels.Ethernet:
                        {
                            newViewModel = new EthernetViewModel(new PlcComConfig(EthernetViewModel.GetDefaultChannel()));
                            break;
                        }
                    case eChannels.EthernetListener:
                        {
                            newViewModel = new ListenerViewModel(new PlcComConfig(ListenerViewModel.GetDefaultChannel()));
                            break;
                        }
                }

                // A flag value with no matching case leaves this null, and it is skipped.
                if (newViewModel != null)
                {
                    newViewModel.ForcePlcName = forcePlcName;
                    newViewModel.RequirePlcName = requirePlcName;
                    if (!string.IsNullOrEmpty(password))
                        newViewModel.Password = password;
                    this.channels.Add(newViewModel);
                    newViewModel.OnSetAsDirty += this.channelViewModel_OnSetAsDirty;
                    if (firstChannel)
                    {
                        this.channels.SelectedItem = newViewModel;
                        firstChannel = false;
                    }
                }
            }
        }
        private void channelViewModel_OnSetAsDirty(object sender, EventArgs e)
        {
            this.DirtyBit = true;
        }
        public List<eChannels> SupportedChannelsList
        {
            get
            {
                // Flags are tested in a fixed bit order; for example, 5 yields Serial followed by
                // EthernetListener.
                List<eChannels> SupportedChannelsList = new List<eChannels>();

                if ((this.supportedChannels & eChannels.Serial) != 0)
                    SupportedChannelsList.Add(eChannels.Serial);

                if ((this.supportedChannels & eChannels.Ethernet) != 0)
                    SupportedChannelsList.Add(eChannels.Ethernet);

                if ((this.supportedChannels & eChannels.EthernetListener) != 0)
                    SupportedChannelsList.Add(eChannels.EthernetListener);

                return SupportedChannelsList;
            }
        }
        private void channels_OnSelectedItemChanged(object sender, EventArgs e)
        {
            this.DirtyBit = true;
        }
        public bool Load(String xmlFilePath)
        {
            // Deserialization or file errors are not caught here and propagate to the caller.
            PlcComConfig plc = load(xmlFilePath);

            // Matches on the runtime type of Channel, and the first entry of that type wins; its
            // config is replaced and its fields are refreshed, and DirtyBit is cleared after the
            // selection change so that the dirty mark from selecting is undone.
            for (int i = 0; i < this.channels.Count; i++)
                if (this.channels[i].m_PlcComConfig.Channel.GetType() == plc.Channel.GetType())
                {
                    this.channels[i].m_PlcComConfig = plc;
                    this.channels[i].ResyncParamsFromComConfig();
                    this.channels.SelectedIndex = i;
                    this.DirtyBit = false;
                    return true;
                }

            // When no entry matches, this returns false and leaves the configs and the selection
            // unchanged.
            this.ExceptionMessage = "The communication Channel in the XML file is not one of the enabled Connection Types";
            this.OnException?.Invoke(this.ExceptionMessage);
            return false;
        }

        public bool Load(PlcComConfig plcComConfig)
        {
            // The entry stores the object returned by Services.GetPlcComConfigReplica, not the
            // argument itself; matching still uses the argument's channel type.
            PlcComConfig plc = Services.GetPlcComConfigReplica(plcComConfig);

            for (int i = 0; i < this.channels.Count; i++)
                if (this.channels[i].m_PlcComConfig.Channel.GetType() == plcComConfig.Channel.GetType())
                {
                    this.channels[i].m_PlcComConfig = plc;
                    this.channels[i].ResyncParamsFromComConfig();
                    this.channels.SelectedIndex = i;
                    this.DirtyBit = false;
                    return true;
                }

            this.ExceptionMessage = "The communication Channel in the PlcComConfig object is not one of the enabled Connection Types";
            this.OnException?.Invoke(this.ExceptionMessage);
            return false;
        }
        
        public bool Save(String xmlFilePath)
        {
            try
            {
                // Any exception from building the config or writing the file is caught and
                // reported, and false is returned with DirtyBit left as it was.
                PlcComConfig plcComConfig = this.channels.SelectedItem.GetPlcComConfig();
                save(xmlFilePath, plcComConfig);
                this.DirtyBit = false;
                return true;
            }
            catch(Exception ex)
            {
                this.ExceptionMessage = ex.Message;
                this.OnException?.Invoke(ex.Message);
                return false;
            }
        }
        public void ResetDirtyBit()
        {
            this.DirtyBit = false;
        }
        public PlcComConfig GetPlcComConfig()
        {
            return this.channels.SelectedItem.GetPlcComConfig();
        }
        public string Password
        {
            get
            {
                // Returns the first non-empty password in combo order, or an empty string when
                // every entry has none.
                foreach (ChannelViewModel channelViewModel in this.channels)
                    if ( !string.IsNullOrEmpty(channelViewModel.Password) )
                        return channelViewModel.Password;

                return string.Empty;
            }
            set
            {
                // Written to every entry, including null or empty values.
                foreach (ChannelViewModel channelViewModel in this.channels)
                    channelViewModel.Password = value;

                this.OnPropertyChanged("Password");
            }
        }
        private PlcComConfig load(String xmlFilePath)
        {
            PlcComConfig plc;

            // FileMode.Open throws if the file is missing; FileShare.Read lets other readers open
            // the file at the same time.
            using (FileStream fsReader = new FileStream(xmlFilePath, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                XmlSerializer serializer = new XmlSerializer(typeof(PlcComConfig));
                plc = (PlcComConfig)serializer.Deserialize(fsReader);
            }
            return plc;
        }
        private void save(String xmlFilePath, PlcComConfig plcComConfig)
        {
            // FileMode.Create overwrites an existing file or creates a new one.
            using (FileStream fs = new FileStream(xmlFilePath, FileMode.Create))
            {
                XmlSerializer serializer = new XmlSerializer(typeof(PlcComConfig));
                serializer.Serialize(fs, plcComConfig);
            }
        }
        public string ExceptionMessage
        {
            // Holds the most recent error text, which load failures and Save also pass to
            // OnException.
            get { return exceptionMessage; }
            set
            {
                exceptionMessage = value;
                OnPropertyChanged("ExceptionMessage");
            }
        }
        #endregion
    }
}

namespace Evteria.ComConfig.WPF
{
    public interface IEthernetAddress
    {
        string Address { get; set; }
        bool IsValid { get; }
        event EventHandler OnSetAsDirty;
    }
}

/*
 * View model for the settings of an Ethernet channel, editing the protocol, remote address and
 * port of the Ethernet channel held by a PlcComConfig. Both constructors end in init, which hooks
 * protocol selection, fills the TCP/UDP choices and copies the channel's current values into the
 * properties. Setters and the child address view models write straight back into that shared
 * channel and call raiseSetAsDirty. A command toggles the address editor between IP and host
 * entry, GenerateChannelReplica builds a new Ethernet from the current values, and IsValid depends
 * only on the address.
 */
using System;
using System.Net;
using System.Windows.Input;
using Evteria.ComConfig.WPF.Commands;
using Evteria.ComDriver;

namespace Evteria.ComConfig.WPF.ViewModels
{
    /// <summary>
    /// This View model is used for Ethernet Channel
    /// </summary>
    public class EthernetViewModel : ChannelViewModel
    {
        public EthernetViewModel()
        {
            m_PlcComConfig = new PlcComConfig();
            // The cast always succeeds because GetDefaultChannel constructs an Ethernet.
            m_Ethernet = (Ethernet)GetDefaultChannel();
            m_PlcComConfig.Channel = m_Ethernet;
            init();
        }

        public EthernetViewModel(PlcComConfig plcComConfig)
        {
            m_PlcComConfig = plcComConfig;
            // The given config's channel must already be an Ethernet, or this cast throws.
            m_Ethernet = (Ethernet)plcComConfig.Channel;
            init();
        }


        #region Private

        private ObservableCombo<ComboItemViewModel<EthProtocol>> protocol = new ObservableCombo<ComboItemViewModel<EthProtocol>>();
        private IEthernetAddress ethernetAddress;
        private ushort remotePort;
        private DelegateCommand switchIpAndHostViewsCommand;

        const string DEFAULT_IP_ADDRESS = "192.168.0.1";
       
        private Ethernet m_Ethernet;
        #endregion Private

        #region Commands

        public ICommand SwitchIpAndHostViewsCommand
        {
            get
            {
                if (switchIpAndHostViewsCommand == null)
                {
                    switchIpAndHostViewsCommand = new DelegateCommand(switchIpAndHostViews);
                }
                return switchIpAndHostViewsCommand;
            }
        }

        #endregion Commands

        #region Private methods

        private void init()
        {
            protocol.OnSelectedItemChanged += new EventHandler(protocol_OnSelectedItemChanged);
            // The combo must hold TCP and UDP before the resync selects the configured protocol in
            // it.
            fillProtocol();
            resyncParamsFromComConfig();
        }
        
        public ObservableCombo<ComboItemViewModel<EthProtocol>> Protocol
        {
            get
            {
                return protocol;
            }
        }

        private void fillProtocol()
        {
            protocol.Add(new ComboItemViewModel<EthProtocol>("TCP", EthProtocol.TCP));
            protocol.Add(new ComboItemViewModel<EthProtocol>("UDP", EthProtocol.UDP));
        }
        #endregion Private methods
        
        #region Base class overridings

        internal override void ResyncParamsFromComConfig()
        {
            resyncParamsFromComConfig();
        }
        
        private void resyncParamsFromComConfig()
        {
            Services.SetComboValue<EthProtocol>((m_PlcComConfig.Channel as Ethernet).Protocol, protocol);
            IPAddress ip;
            string address = (m_PlcComConfig.Channel as Ethernet).RemoteIP.ToString();
            if (IPAddress.TryParse(address, out ip))
            {
                RemoteAddress = new IpAddressViewModel(address, m_PlcComConfig);
            }
            else
            {
                RemoteAddress = new HostViewModel(address, m_PlcComConfig);
            }
            // The int is narrowed to ushort without a check, so 65536 would become 0.
            RemotePort = (ushort)(m_PlcComConfig.Channel as Ethernet).RemotePort;
            base.baseResyncParamsFromComConfig();
        }

        #endregion Base class overridings

        #region Public

        public IEthernetAddress RemoteAddress
        {
            get
            {
                return ethernetAddress;
            }

            set
            {
                // The old address view model is unhooked first, so a replaced editor can no longer
                // mark the settings as changed, while edits in the new one are passed on.
                if (ethernetAddress != null)
                {
                    ethernetAddress.OnSetAsDirty -= new EventHandler(ethernetAddress_OnSetAsDirty);
                }
                ethernetAddress = value;
                if (ethernetAddress != null)
                {
                    ethernetAddress.OnSetAsDirty += new EventHandler(ethernetAddress_OnSetAsDirty);
                }
                OnPropertyChanged("RemoteAddress");
                raiseSetAsDirty();
            }
        }

        private void ethernetAddress_OnSetAsDirty(object sender, System.EventArgs e)
        {
            raiseSetAsDirty();
        }


        public ushort RemotePort
        {
            get
            {
                return remotePort;
            }
            set
            {
                // The port is written through to the shared channel at once, not just kept in this
                // view model.
                remotePort = value;
                (m_PlcComConfig.Channel as Ethernet).RemotePort = remotePort;
                OnPropertyChanged("RemotePort");
                raiseSetAsDirty();
            }
        }

        public static Channel GetDefaultChannel()
        {
            // Builds the new channel used by the parameterless constructor, starting at
            // DEFAULT_IP_ADDRESS with TCP.
            return new Ethernet(DEFAULT_IP_ADDRESS, 20256, EthProtocol.TCP, 3, 1000);
        }

        public override string ToString()
        {
            return "Ethernet (Call)";
        }

        #region Events

        /// <summary>
        /// When the selection is changed by index, this runs twice, writing the protocol and
        /// marking the settings as changed each time.
        /// </summary>
        private void protocol_OnSelectedItemChanged(object sender, EventArgs e)
        {
            (m_PlcComConfig.Channel as Ethernet).Protocol = protocol.SelectedItem.Value;
            raiseSetAsDirty();
        }

        #endregion

        #region Commands

        private void switchIpAndHostViews()
        {
            // The channel's RemoteIP is changed before the new editor is created, and either way
            // the previous entry is thrown away: switching to host entry clears it, and switching
            // to IP entry resets it to DEFAULT_IP_ADDRESS.
            if (ethernetAddress is IpAddressViewModel)
            {
                (m_PlcComConfig.Channel as Ethernet).RemoteIP = "";
                RemoteAddress = new HostViewModel("", m_PlcComConfig);
            }
            else
            {
                (m_PlcComConfig.Channel as Ethernet).RemoteIP = DEFAULT_IP_ADDRESS;
                RemoteAddress = new IpAddressViewModel(DEFAULT_IP_ADDRESS, m_PlcComConfig);
            }
        }

        #endregion Commands

        internal override Channel GenerateChannelReplica()
        {
            // Builds a separate Ethernet from the screen's current values; Retries and Timeout
            // come from the base view model.
            Ethernet result = new Ethernet(this.RemoteAddress.Address, this.RemotePort, this.Protocol.SelectedItem.Value,
                                           this.Retries.SelectedItem.Value, this.Timeout.SelectedItem.Value);
            // The password is not edited on this screen, so it is carried over from the current
            // channel.
            result.Password = this.m_PlcComConfig.Channel.Password;
            return result;
        }

        internal override bool IsValid
        {
            get
            {
                // Port and protocol are not checked, and RemoteAddress is set by the resync that
                // both constructors run.
                return this.ethernetAddress.IsValid;
            }
        }

        #endregion Public
    }
}

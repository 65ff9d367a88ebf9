/*
 * Edits the local port of a listening Ethernet channel. The view model either builds its own
 * config around a default listener or wraps a given config whose channel must already be an
 * EthernetListener. The LocalPort setter writes through to that channel. Resync reads the port
 * back from the channel, then lets the base class resync the shared settings.
 */
namespace Evteria.ComConfig.WPF.ViewModels
{
    using Evteria.ComDriver;

    public class ListenerViewModel : ChannelViewModel
    {
        private ushort localPort;
        private EthernetListener m_EthernetListener;

        public ListenerViewModel()
        {
            this.m_PlcComConfig = new PlcComConfig();
            this.m_EthernetListener = (EthernetListener)GetDefaultChannel();
            this.m_PlcComConfig.Channel = this.m_EthernetListener;

            this.init();
        }

        public ListenerViewModel(PlcComConfig plcComConfig)
        {
            this.m_PlcComConfig = plcComConfig;
            this.m_EthernetListener = (EthernetListener)plcComConfig.Channel;
            this.init();
        }

        private void init()
        {
            this.resyncParamsFromComConfig();
        }

        internal override void ResyncParamsFromComConfig()
        {
            this.resyncParamsFromComConfig();
        }

        private void resyncParamsFromComConfig()
        {
            // The port is assigned through the setter, so a resync also writes the port back to
            // the channel and raises the dirty notification.
            this.LocalPort = (ushort)(this.m_PlcComConfig.Channel as EthernetListener).LocalPort;
            this.baseResyncParamsFromComConfig();
        }

        public ushort LocalPort
        {
            get { return this.localPort; }
            set
            {
                this.localPort = value;
                (this.m_PlcComConfig.Channel as EthernetListener).LocalPort = this.localPort;
                this.OnPropertyChanged("LocalPort");
                this.raiseSetAsDirty();
            }
        }

        public static Channel GetDefaultChannel()
        {
            return new EthernetListener { TimeOut = 1000, Retry = 3 };
        }

        public override string ToString()
        {
            return "Ethernet (Listen)";
        }

        internal override Channel GenerateChannelReplica()
        {
            // Builds a new listener from the current port and the base retry and timeout
            // selections instead of returning the edited channel. Only the password is copied from
            // that channel.
            return new EthernetListener(this.LocalPort, this.Retries.SelectedItem.Value, this.Timeout.SelectedItem.Value) { Password = this.m_PlcComConfig.Channel.Password };
        }

        internal override bool IsValid
        {
            get { return true; }
        }
    }
}

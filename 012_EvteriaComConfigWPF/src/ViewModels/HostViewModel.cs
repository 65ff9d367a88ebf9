/*
 * Binds a host address for an Ethernet channel. Setting Address writes the value straight into the
 * shared config's channel as its RemoteIP, then notifies bindings and dirty listeners. IsValid
 * accepts any text.
 */
namespace Evteria.ComConfig.WPF.ViewModels
{
    using System;
    using Evteria.ComDriver;

    public class HostViewModel : ViewModelBase, IEthernetAddress
    {
        private string address;
        private PlcComConfig m_PlcComConfig;

        public HostViewModel()
        {
        }

        /// <summary>
        /// The config has to be stored before Address is set, because the setter writes through it.
        /// </summary>
        public HostViewModel(string value, PlcComConfig plcComConfig)
        {
            this.m_PlcComConfig = plcComConfig;
            Address = value;
        }

        public string Address
        {
            get { return this.address; }
            set
            {
                this.address = value;
                (this.m_PlcComConfig.Channel as Ethernet).RemoteIP = value;
                this.OnPropertyChanged("Address");

                if (this.OnSetAsDirty != null)
                {
                    this.OnSetAsDirty(this, null);
                }
            }
        }

        public bool IsValid
        {
            get
            {
                return true;
            }
        }

        public event EventHandler OnSetAsDirty;
    }
}

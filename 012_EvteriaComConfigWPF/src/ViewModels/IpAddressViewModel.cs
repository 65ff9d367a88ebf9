/*
 * Uses the same write-through Address binding as the host view model. IsValid accepts only
 * dotted-quad text: exactly four dot-separated parts, each of which parses as a byte.
 */
namespace Evteria.ComConfig.WPF.ViewModels
{
    using System;
    using System.Linq;
    using Evteria.ComDriver;

    public class IpAddressViewModel : ViewModelBase, IEthernetAddress
    {
        private string address;
        private PlcComConfig m_PlcComConfig;

        public IpAddressViewModel()
        {
        }

        public IpAddressViewModel(string value, PlcComConfig plcComConfig)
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
                string[] octets = Address.Split('.');
                if (octets.Count() != 4)
                {
                    return false;
                }

                // The loop does not stop at the first bad part, but the result stays false once
                // any part fails.
                bool ret = true;
                for (int i = 0; i < octets.Count(); i++)
                {
                    byte j;
                    if (!byte.TryParse(octets[i], out j))
                    {
                        ret = false;
                    }
                }
                return ret;
            }
        }

        public event EventHandler OnSetAsDirty;
    }
}

using System.Collections.Generic;
using Evteria.ComConfig.WPF.ViewModels;
using Evteria.ComDriver;

namespace Evteria.ComConfig.WPF.Models
{
    /// <summary>
    /// The favourite connections, kept as Favorites.xml.
    /// </summary>
    public class Favorites
    {
        public List<PlcComConfig> ConnectionsList { get; set; } = new List<PlcComConfig>();

        /// <summary>
        /// Drops the connections whose channel type is not in the given list.
        /// </summary>
        public void FilteredConnections(List<eChannels> supportedChannels)
        {
            ConnectionsList.RemoveAll(c => !supportedChannels.Contains(channelType(c.Channel)));
        }

        private static eChannels channelType(Channel channel)
        {
            if (channel is Serial)
                return eChannels.Serial;
            if (channel is Ethernet)
                return eChannels.Ethernet;
            return eChannels.EthernetListener;
        }
    }
}

/*
 * Defines channel kinds as bit flags that combine into the supported-channels set.
 */
using Evteria.ComDriver;
using Evteria.ComConfig.WPF.Commands;

namespace Evteria.ComConfig.WPF.ViewModels
{
    public enum eChannels { Serial = 1, Ethernet = 2, EthernetListener = 4 } ;
}

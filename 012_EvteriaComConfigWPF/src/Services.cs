/*
 * Copies PLC connection settings between PlcComConfig objects and selects combo entries by their
 * value, for use by the view models. GetPlcComConfigReplica builds a new config whose channel is a
 * new object of the same concrete type, so the copy can be edited or stored without touching the
 * source. SetPlcComConfigFromReplica writes a replica's values back into an existing config.
 * SetComboValue is how view models push stored numbers back into their combo boxes.
 */
using System;
using Evteria;
using Evteria.ComConfig.WPF.ViewModels;
using Evteria.ComDriver;

namespace Evteria.ComConfig.WPF
{
    class Services
    {
        /// <summary>
        /// Selects the first item whose Value equals pValue. If nothing matches, the combo's
        /// current selection is left unchanged. For example, a timeout of 1500 selects the "1.5
        /// sec" entry of the timeout combo.
        /// </summary>
        internal static void SetComboValue<T>(T pValue,
            ObservableCombo<ComboItemViewModel<T>> combo)
        {
            foreach (ComboItemViewModel<T> cItem in combo)
            {
                if (cItem.Value.Equals(pValue))
                {
                    combo.SelectedItem = cItem;
                    return;
                }
            }
        }
        #region Returns a copy of a given Plc Connection Object. This function  can be used to fill the I/O form with plc communication details as given by the driver
        internal static PlcComConfig GetPlcComConfigReplica(PlcComConfig plcConfig)
        {
            PlcComConfig plcComConfig = new PlcComConfig();
            // Serial connection
            if (plcConfig.Channel is Serial)
            {
                // Each branch creates a new channel of the source's concrete type and copies its
                // fields one by one. A channel of any other type, or a null channel, matches no
                // branch, so this method does not set the replica's Channel.
                Serial serialConnection = new Serial();
                Serial temp = plcConfig.Channel as Serial;
                serialConnection.PortName = temp.PortName;
                serialConnection.BaudRate = temp.BaudRate;
                serialConnection.DataBits = temp.DataBits;
                serialConnection.StopBits = temp.StopBits;
                serialConnection.Parity = temp.Parity;
                serialConnection.Retry = temp.Retry;
                serialConnection.TimeOut = temp.TimeOut;
                plcComConfig.Channel = serialConnection;
            }
            // Ethernet connection
            else if (plcConfig.Channel is Ethernet)
            {
                Ethernet ethernetConnection = plcConfig.Channel as Ethernet;
                Ethernet temp = new Ethernet();
                temp.Protocol = ethernetConnection.Protocol;
                temp.RemoteIP = ethernetConnection.RemoteIP;
                temp.RemotePort = ethernetConnection.RemotePort;
                temp.Retry = ethernetConnection.Retry;
                temp.TimeOut = ethernetConnection.TimeOut;
                plcComConfig.Channel = temp;
            }
            // Ethernet listener
            else if (plcConfig.Channel is EthernetListener)
            {
                EthernetListener ethernetListener = plcConfig.Channel as EthernetListener;
                EthernetListener temp = new EthernetListener();
                temp.LocalPort = ethernetListener.LocalPort;
                temp.Retry = ethernetListener.Retry;
                temp.TimeOut = ethernetListener.TimeOut;
                plcComConfig.Channel = temp;
            }
            // These top-level settings are copied for every channel type, including when no
            // channel branch matched.
            plcComConfig.PlcName = plcConfig.PlcName;
            plcComConfig.RequirePlcName = plcConfig.RequirePlcName;
            plcComConfig.UnitID = plcConfig.UnitID;
            plcComConfig.ForceJazz = plcConfig.ForceJazz;
            plcComConfig.Password = plcConfig.Password;
            return plcComConfig;
        }
        #endregion

        #region Fills info for a PlcComConfig certain object from another.
        internal static void SetPlcComConfigFromReplica(PlcComConfig original,PlcComConfig replica)
        {
            // The channel object is assigned, not copied, so the original and the replica share
            // the same Channel afterwards, and a later edit to it shows through both.
            original.Channel = replica.Channel;
            original.PlcName = replica.PlcName;
            original.RequirePlcName = replica.RequirePlcName;
            original.UnitID = replica.UnitID;
            original.ForceJazz = replica.ForceJazz;
            original.Password = replica.Password;
        }
        #endregion
    }
}

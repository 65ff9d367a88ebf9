// Stand-in for Evteria.ComDriver.PLCFactory of the PLC driver (vendor driver, not in the repo):
// hands out PLC objects on a channel; every channel reaches the simulated PLC
// (Simulation.PlcSimulator.Device). ActivationService only records who activated the driver.
using System.Collections.Generic;
using Evteria.ComDriver.Simulation;

namespace Evteria.ComDriver
{
    public static class PLCFactory
    {
        private static readonly List<Channel> openChannels = new List<Channel>();

        /// <summary>The names ActivationService was called with, in order.</summary>
        public static List<string> ActivatedServices { get; } = new List<string>();

        public static void ActivationService(string serviceName)
        {
            ActivatedServices.Add(serviceName);
        }

        public static PLC GetPLC(PlcComConfig plcComConfig)
        {
            // The connection's password stands for the channel's when the channel carries none.
            if (string.IsNullOrEmpty(plcComConfig.Channel.Password))
                plcComConfig.Channel.Password = plcComConfig.Password;
            PLC plc = GetPLC(plcComConfig.Channel, plcComConfig.UnitID, false);
            if (plcComConfig.RequirePlcName && plcComConfig.PlcName != plc.PlcName)
                throw new System.ApplicationException("PLC name mismatch");
            return plc;
        }

        public static PLC GetPLC(Channel channel)
        {
            return GetPLC(channel, 0, false);
        }

        public static PLC GetPLC(Channel channel, int unitId, bool isIp)
        {
            channel.CheckPlcPassword();
            if (!openChannels.Contains(channel))
                openChannels.Add(channel);
            return new PLC(channel, unitId, PlcSimulator.Device);
        }

        /// <summary>The channel object the factory opened with these settings, or null.</summary>
        public static Channel GetChannel(Channel channel)
        {
            return openChannels.Contains(channel) ? channel : null;
        }
    }
}

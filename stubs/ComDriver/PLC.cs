// Stand-in for Evteria.ComDriver.PLC of the PLC driver (vendor driver, not in the repo): the
// connection object the downloaders talk through. Framing, chunking, retries and progress are the
// driver's part; here each request goes whole to the simulated PLC (Simulation.PlcSimulator).
using System;
using Evteria.ComDriver.Messages.DataRequest;
using Evteria.ComDriver.Simulation;

namespace Evteria.ComDriver
{
    public class PLC
    {
        private readonly PlcSimulator device;
        private ForcedParams forcedParams = new ForcedParams();

        internal PLC(Channel channel, int unitId, PlcSimulator device)
        {
            PLCChannel = channel;
            UnitId = unitId;
            this.device = device;
        }

        public Channel PLCChannel { get; }
        public int UnitId { get; }

        public PlcVersion Version
        {
            get { connect(); return device.GetVersion(); }
        }

        public string PlcName
        {
            get { connect(); return device.Name; }
        }

        public DateTime RTC
        {
            get { connect(); return device.Rtc; }
            set { connect(); device.Rtc = value; }
        }

        public void ReadWrite(ref ReadWriteRequest[] requests)
        {
            connect();
            device.Aborted = false;
            foreach (ReadWriteRequest request in requests)
                device.Handle(request, forcedParams.BufferSize);
        }

        public string SendString(string text)
        {
            return SendString(text, PLCChannel.TimeOut);
        }

        public string SendString(string text, int timeOut)
        {
            connect();
            return device.Answer(text);
        }

        public void ForceParams(ForcedParams forcedParams)
        {
            this.forcedParams = forcedParams ?? new ForcedParams();
        }

        public void Disconnect() { PLCChannel.Disconnect(); }
        public void Reset() { connect(); device.Reset(); }
        public void Init() { connect(); device.Reset(); }
        public void Run() { connect(); device.Running = true; }
        public void Stop() { connect(); device.Running = false; }
        public void Abort() { device.Aborted = true; }

        private void connect()
        {
            if (!PLCChannel.Connected)
                PLCChannel.CheckPlcPassword();
        }
    }
}

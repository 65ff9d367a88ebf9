// Stand-in for the channel classes of the PLC driver Evteria.ComDriver (vendor driver, not in the
// repo). They only hold the link settings; no port or socket is opened: every channel reaches the
// simulated PLC (Simulation.PlcSimulator.Device).
using System.IO.Ports;
using System.Xml.Serialization;

namespace Evteria.ComDriver
{
    [XmlInclude(typeof(Serial))]
    [XmlInclude(typeof(Ethernet))]
    [XmlInclude(typeof(EthernetListener))]
    public abstract class Channel
    {
        public int TimeOut { get; set; }
        public int Retry { get; set; }
        public string Password { get; set; }

        [XmlIgnore]
        public bool Connected { get; internal set; }

        public void Disconnect()
        {
            Connected = false;
        }

        /// <summary>Connects again and checks the channel password against the PLC's.</summary>
        public void CheckPlcPassword()
        {
            Simulation.PlcSimulator.Device.CheckChannelPassword(Password);
            Connected = true;
        }
    }

    public class Serial : Channel
    {
        public Serial()
        {
        }

        public Serial(SerialPortNames portName, BaudRate baudRate, int retry, int timeOut, DataBits dataBits, Parity parity, StopBits stopBits)
        {
            PortName = portName;
            BaudRate = baudRate;
            Retry = retry;
            TimeOut = timeOut;
            DataBits = dataBits;
            Parity = parity;
            StopBits = stopBits;
        }

        public SerialPortNames PortName { get; set; }
        public BaudRate BaudRate { get; set; }
        public DataBits DataBits { get; set; }
        public Parity Parity { get; set; }
        public StopBits StopBits { get; set; }

        /// <summary>Toggles the DTR line once.</summary>
        public void DtrSwitch()
        {
            Simulation.PlcSimulator.Device.DtrToggled();
        }
    }

    public class Ethernet : Channel
    {
        public Ethernet()
        {
        }

        public Ethernet(string remoteIP, int remotePort, EthProtocol protocol, int retry, int timeOut)
        {
            RemoteIP = remoteIP;
            RemotePort = remotePort;
            Protocol = protocol;
            Retry = retry;
            TimeOut = timeOut;
        }

        public string RemoteIP { get; set; }
        public int RemotePort { get; set; }
        public EthProtocol Protocol { get; set; }
    }

    public class EthernetListener : Channel
    {
        public EthernetListener()
        {
        }

        public EthernetListener(int localPort, int retry, int timeOut)
        {
            LocalPort = localPort;
            Retry = retry;
            TimeOut = timeOut;
        }

        public int LocalPort { get; set; }
    }
}

// Stand-in for the ASCII message classes of the PLC driver Evteria.ComDriver (vendor driver, not in
// the repo): builds one framed ASCII command, "/" + unit (2 hex) + command + address (4 hex) +
// count (2 hex) + data + checksum (2 hex, sum of the characters after "/") + CR.
using System.Linq;
using System.Text;
using Evteria.ComDriver.Messages.ASCIIMessage.ASCII_Messages;

namespace Evteria.ComDriver.Messages
{
    public interface IMessage
    {
        string GetMessage(TimerValueFormat timerValueFormat);
    }
}

namespace Evteria.ComDriver.Messages.ASCIIMessage
{
    public static class ASCIIMessageFactory
    {
        public static IMessage GetMessageType(int unitId, string commandCode, int address, int count, object[] data)
        {
            return new AsciiCommand(unitId, commandCode, address, count, data);
        }
    }
}

namespace Evteria.ComDriver.Messages.ASCIIMessage.ASCII_Messages
{
    public class AsciiCommand : IMessage
    {
        private readonly string body;

        public AsciiCommand(int unitId, string commandCode, int address, int count, object[] data)
        {
            body = unitId.ToString("X2") + commandCode + address.ToString("X4") + count.ToString("X2")
                + string.Concat((data ?? new object[0]).Select(v => v.ToString()));
        }

        public string GetMessage(TimerValueFormat timerValueFormat)
        {
            int sum = Encoding.ASCII.GetBytes(body).Sum(b => b);
            return "/" + body + (sum & 0xFF).ToString("X2") + "\r";
        }
    }
}

// Stand-in for the enums of the PLC driver Evteria.ComDriver (vendor driver, not in the repo).
// Values are what the callers cast: a baud rate is its number, data bits their count, COM1 is 0.
// Several files spell the same value differently; 012's names come first, because XmlSerializer
// writes the first name declared for a value.
namespace Evteria.ComDriver
{
    public enum BaudRate
    {
        BaudRate_110 = 110,
        BaudRate_300 = 300,
        BaudRate_600 = 600,
        BaudRate_1200 = 1200,
        BaudRate_2400 = 2400,
        BaudRate_4800 = 4800,
        BaudRate_9600 = 9600,
        BaudRate_19200 = 19200,
        BaudRate_38400 = 38400,
        BaudRate_57600 = 57600,
        BaudRate_115200 = 115200,
        BR9600 = 9600,
        Baud9600 = 9600,
        BaudRate9600 = 9600,
        BaudRate57600 = 57600,
    }

    public enum DataBits
    {
        DataBits_7 = 7,
        DataBits_8 = 8,
        Bits7 = 7,
        Eight = 8,
    }

    public enum SerialPortNames
    {
        COM1, COM2, COM3, COM4, COM5, COM6, COM7, COM8, COM9, COM10, COM11, COM12,
        COM13, COM14, COM15, COM16, COM17, COM18, COM19, COM20, COM21, COM22, COM23, COM24,
        COM25, COM26, COM27, COM28, COM29, COM30, COM31, COM32, COM33, COM34, COM35, COM36,
        COM37, COM38, COM39, COM40, COM41, COM42, COM43, COM44, COM45, COM46, COM47, COM48,
    }

    public enum EthProtocol
    {
        TCP,
        UDP,
    }

    public enum TimerValueFormat
    {
        Seconds_MinSec,
    }

    public enum OperandTypes
    {
        MB,
        SB,
        MI,
        SI,
        ML,
        DW,
        SDW,
        Ai,
    }
}

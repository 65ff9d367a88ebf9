/*
 * Extension methods on PLC and on byte arrays. StopAt and OsRun switch the controller's start mode
 * by sending one binary request with command code 15, whose two-byte payload selects the mode.
 * They then wait and, on Ethernet channels, reconnect by disconnecting, checking the password and
 * sending ID. RunDTR is an optional serial-only step that StopAt uses to send the mode code a
 * second time. The IndexOf overloads find the first occurrence of a byte or ASCII pattern in a
 * byte array, and the string forms encode the text and pass it to the byte form.
 */
using System;
using System.Text;
using System.Threading;
using Evteria.ComDriver;
using Evteria.ComDriver.Messages.DataRequest;


namespace Evteria.Downloader.Downloaders
{
    internal static class Extension
    {
        /// <summary>
        /// Returns false without sending anything for a mode other than Boot, PreBootFull or Mdb,
        /// and false if any step throws; otherwise it returns true after the wait, whether or not
        /// the PLC actually changed mode.
        /// </summary>
        public static bool StopAt(this PLC plc , PlcStartMode stopMode, int switchModeTimeout = 5000, bool runDtr = false)
        {
            try
            {
                byte[] bytes;

                switch (stopMode)
                {
                    case PlcStartMode.Boot:
                        bytes = BitConverter.GetBytes((short)23130);
                        break;

                    case PlcStartMode.PreBootFull:
                        bytes = BitConverter.GetBytes((short)21845);
                        break;

                    case PlcStartMode.Mdb:
                        bytes = BitConverter.GetBytes((ushort)43690);
                        break;

                    default:
                        return false;
                }

                ReadWriteRequest[] requests = new ReadWriteRequest[]
                {
                    new BinaryRequest
                    {
                        CommandCode = 15,
                        OutgoingBuffer = bytes
                        
                    }
                };
                // The request array is kept, so the DTR step below can send the same mode code
                // again.
                plc.ReadWrite(ref requests);

                if (runDtr)
                {
                    // The DTR retry runs only for Boot and PreBootFull, and it resends only when
                    // RunDTR reports the expected model.
                    if (stopMode == PlcStartMode.Boot || stopMode == PlcStartMode.PreBootFull)
                    {
                        if (plc.RunDTR())
                        {
                            plc.ReadWrite(ref requests);
                        }
                    }
                }

                // On Ethernet the link is dropped after the wait and rebuilt with a password check
                // and an ID request; serial channels only wait switchModeTimeout milliseconds.
                if (plc.PLCChannel is Evteria.ComDriver.Ethernet)
                {
                    Thread.Sleep(switchModeTimeout);
                    plc.Disconnect();
                    plc.PLCChannel.CheckPlcPassword();
                    plc.SendString("ID");
                }
                else
                {
                    Thread.Sleep(switchModeTimeout);
                }

                return true;
            }
            catch
            {
                return false;
            }
        }

        public static bool RunDTR(this PLC plc)
        {
            // Toggles DTR 500 times with 5 ms pauses, about 2.5 seconds in all, then succeeds only
            // if the PLC's reported model string equals the fixed factory-boot name; non-serial
            // channels return false at once.
            if (plc.PLCChannel is Serial)
            {
                var s = plc.PLCChannel as Serial;
                for (int i = 0; i < 500; i++)
                {
                    s.DtrSwitch();
                    Thread.Sleep(5);
                }
                return plc.Version.OPLCModel == "EXF-RC15 FACTORY BOOT";
            }
            return false;
        }

        public static bool OsRun(this PLC plc)
        {
            try
            {
                // Uses the same command code 15 as StopAt with a different payload; Ethernet waits
                // a fixed 3000 ms before reconnecting, and serial waits 1000 ms.
                var bytes = BitConverter.GetBytes((ushort)42405);

                ReadWriteRequest[] requests = new ReadWriteRequest[]
                {
                    new BinaryRequest
                    {
                        CommandCode = 15,
                        OutgoingBuffer = bytes

                    }
                };
                plc.ReadWrite(ref requests);

                if (plc.PLCChannel is Evteria.ComDriver.Ethernet)
                {
                    Thread.Sleep(3000);
                    plc.Disconnect();
                    plc.PLCChannel.CheckPlcPassword();
                    plc.SendString("ID");
                }
                else
                {
                    Thread.Sleep(1000);
                }

                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Compares the pattern byte by byte at each start position and returns the first hit. An
        /// empty pattern matches at 0, and a pattern longer than the array gives -1.
        /// </summary>
        public static int IndexOf(this byte[] arrayToSearchThrough, byte[] patternToFind)
        {
            if (patternToFind.Length > arrayToSearchThrough.Length)
                return -1;

            for (int i = 0; i <= arrayToSearchThrough.Length - patternToFind.Length; i++)
            {
                bool found = true;
                for (int j = 0; j < patternToFind.Length; j++)
                {
                    if (arrayToSearchThrough[i + j] != patternToFind[j])
                    {
                        found = false;
                        break;
                    }
                }
                if (found)
                {
                    return i;
                }
            }
            return -1;
        }

        public static int IndexOf(this byte[] arrayToSearchThrough, string textToFind)
        {

            byte[] textToFindBytes = Encoding.ASCII.GetBytes(textToFind);
            return IndexOf(arrayToSearchThrough, textToFindBytes);
        }

        /// <summary>
        /// Searches a copy of the tail from startIndex and shifts the hit back: for a 10-byte array
        /// and startIndex 4, six bytes are copied, and a match at 2 in the copy returns 6.
        /// </summary>
        public static int IndexOf(this byte[] arrayToSearchThrough, string textToFind, int startIndex)
        {
            if (startIndex >= arrayToSearchThrough.Length)
            {
                return -1;
            }

            byte[] newStr = new byte[arrayToSearchThrough.Length - startIndex];
            Array.Copy(arrayToSearchThrough, startIndex, newStr, 0, newStr.Length);

            byte[] textToFindBytes = Encoding.ASCII.GetBytes(textToFind);
            int index = IndexOf(newStr, textToFindBytes);
            return index < 0 ? -1 : index + startIndex;
        }
    }
}

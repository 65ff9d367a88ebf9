// Example for the downloader library (013): loads a .udc download project, runs it against the PLC
// simulator of stubs/ComDriver and prints the task list, the progress and the result.
// Usage: mono EvteriaDownload.exe <project.udc> [unique id of the simulated PLC]
using System;
using Evteria.ComDriver;
using Evteria.ComDriver.Simulation;
using Evteria.Downloader.Downloaders;

namespace EvteriaDownload
{
    static class Program
    {
        static int Main(string[] args)
        {
            if (args.Length < 1)
            {
                Console.Error.WriteLine("usage: EvteriaDownload.exe <project.udc> [PLC unique id]");
                return 2;
            }
            var downloader = new Evteria.Downloader.Downloader(args[0]);
            Console.WriteLine("PLC type: " + downloader.PlcType);
            Console.WriteLine("Tasks: " + string.Join(", ", downloader.Tasks.Keys));

            PlcSimulator.Device = simulatorFor(downloader.PlcType);
            if (args.Length > 1)
                PlcSimulator.Device.UniqueId = uint.Parse(args[1]);

            int shown = -1;
            downloader.OnTotalActionChanged += (s, step) => Console.WriteLine("Step " + step);
            downloader.OnCurrentActionChanged += (s, action) => Console.WriteLine(action);
            downloader.OnCurrentProgressChanged += (s, percentage) =>
            {
                if ((int)percentage / 25 != shown)
                    Console.WriteLine("  {0:0}%", percentage);
                shown = (int)percentage / 25;
            };
            downloader.OnUserPromptRequired += (object s, string text, out bool result) =>
            {
                Console.WriteLine(text + " yes");
                result = true;
            };

            PlcComConfig settings = downloader.GetCommunicationSettings();
            PLC plc = PLCFactory.GetPLC(settings);
            bool ok = downloader.Run(plc);
            Console.WriteLine("Result: " + downloader.DownloaderStatus);
            return ok ? 0 : 1;
        }

        // The simulated PLC's model names (O/S, boot, factory boot) for some families.
        static PlcSimulator simulatorFor(Global.Plc_Type plcType)
        {
            switch (plcType)
            {
                case Global.Plc_Type.V350:
                    return new PlcSimulator("V350-35-TA24", "V350 BOOT", "V350 FACTORY BOOT");
                case Global.Plc_Type.V1040:
                    return new PlcSimulator("V1040", "V1040 BOOT", "V1040/V1210 FACTORY BOOT");
                case Global.Plc_Type.VColor_290_570:
                    return new PlcSimulator("V570-57-T20 / V290-19-T20", "CLR BOOT", "FACTORY BOOT");
                default:
                    return new PlcSimulator();
            }
        }
    }
}

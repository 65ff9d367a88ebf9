/*
 * Tests of Evteria.Downloader.Downloader against PlcSimulator. Each test writes a .udc project
 * with UdcFile and builds a Downloader from the file path. It then gets a PLC from PLCFactory
 * using the downloader's communication settings and checks the result of Run, the action messages
 * reported, and the simulator's memory images and log. The run helper sets the static
 * PlcSimulator.Device before GetPLC, so the connection reaches that test's simulator. Project
 * files go to the temp folder under unique names.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Evteria.ComDriver;
using Evteria.ComDriver.Simulation;
using Evteria.Downloader.Downloaders;
using Xunit;

namespace EvteriaDownloader.Tests
{
    public class DownloaderTests
    {
        /// <summary>
        /// Cast to byte because UdcFile.Write takes the PLC type as a byte.
        /// </summary>
        const byte V130 = (byte)Global.Plc_Type.V130;
        // The simulator's area map: SRamDlu (12) starts at 13 << 20, and DLUs begin after
        // 4 array elements of AreaSize; FlashVlp (6) starts at 7 << 20 in the external flash (1).
        const int DluStart = (13 << 20) + 4 * PlcSimulator.AreaSize;
        /// <summary>
        /// 7 &lt;&lt; 20 is 0x700000.
        /// </summary>
        const int VlpStart = 7 << 20;

        /// <summary>
        /// 40 bytes of i * 7, which wrap when cast to byte: for example, i = 37 gives 259, stored
        /// as 3.
        /// </summary>
        static readonly byte[] Block1 = Enumerable.Range(0, 40).Select(i => (byte)(i * 7)).ToArray();
        /// <summary>
        /// 24 bytes, counting down from 200 to 177.
        /// </summary>
        static readonly byte[] Block2 = Enumerable.Range(0, 24).Select(i => (byte)(200 - i)).ToArray();
        /// <summary>
        /// 64 bytes equal to their own index, except offsets 0x28 and 0x29, which hold 0xAA.
        /// </summary>
        static readonly byte[] Vlp = Enumerable.Range(0, 64).Select(i => (byte)(i == 0x28 || i == 0x29 ? 0xAA : i)).ToArray();

        static string tempFile(string name)
        {
            // The name is appended after the Guid, so a suffix such as ".udc" ends the file name.
            return Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + name);
        }

        /// <summary>A v102 V130 project with two DLU blocks and VLP data, serial COM1 at 57600.</summary>
        internal static string SampleProject(string path, params uint[] approvedIds)
        {
            // Block2 starts 0x100 bytes after Block1, which leaves room for Block1's 40 bytes.
            var app = UdcFile.EnhancedApp(new[]
            {
                new KeyValuePair<int, byte[]>(DluStart, Block1),
                new KeyValuePair<int, byte[]>(DluStart + 0x100, Block2),
            }, Vlp);
            // Returns the path that UdcFile.Write was given; the project approves only the PLC IDs
            // passed in.
            return UdcFile.Write(path, 102, V130, UdcFile.CommSettings(57600, 1000, 0, 3, 1, 0, 0), app,
                approvedIds, burnApp: 1, withUpload: 1);
        }

        static (bool result, List<string> actions) run(string udc, PlcSimulator device)
        {
            // This must be set before GetPLC so that the PLC comes from this device.
            PlcSimulator.Device = device;
            var downloader = new Evteria.Downloader.Downloader(udc);
            var actions = new List<string>();
            // Collects every action in the order reported; the tests check the last one or search
            // the whole list.
            downloader.OnCurrentActionChanged += (s, a) => actions.Add(a);
            PLC plc = PLCFactory.GetPLC(downloader.GetCommunicationSettings());
            return (downloader.Run(plc), actions);
        }

        [Fact]
        public void LoadsProjectAndItsEthernetFavourite()
        {
            string udc = UdcFile.Write(tempFile("_PLTL2.udc"), 101, V130,
                UdcFile.CommSettings(57600, 2000, 7, 4, 1, 1, 5,
                    new[] { "1", "127.0.0.1", "1", "20256", "Line1", "7" }),
                UdcFile.EnhancedApp(new[] { new KeyValuePair<int, byte[]>(DluStart, Block1) }, new byte[0]),
                new uint[0]);

            var downloader = new Evteria.Downloader.Downloader(udc);
            PlcComConfig config = downloader.GetCommunicationSettings();

            Assert.Equal(Global.Plc_Type.V130, downloader.PlcType);
            // A project that contains only the application gives a single Application task.
            Assert.Equal(new[] { TaskID.Application }, downloader.Tasks.Keys.ToArray());
            Assert.Contains("Evteria", PLCFactory.ActivatedServices);
            var ethernet = Assert.IsType<Ethernet>(config.Channel);
            Assert.Equal("127.0.0.1", ethernet.RemoteIP);
            Assert.Equal(20256, ethernet.RemotePort);
            Assert.Equal(EthProtocol.UDP, ethernet.Protocol);
            Assert.Equal(2000, ethernet.TimeOut);
            Assert.Equal(4, ethernet.Retry);
            Assert.Equal("Line1", config.PlcName);
            Assert.True(config.RequirePlcName);
            Assert.Equal(5, config.UnitID);
        }

        [Fact]
        public void CorruptedProjectIsRefused()
        {
            string udc = tempFile(".udc");
            // 100 zero bytes compressed with Deflate are not a valid project, and the constructor
            // throws.
            File.WriteAllBytes(udc, Xceed.Compression.Formats.XceedCompressedStreamEx.Compress(new byte[100]));
            var error = Assert.Throws<ApplicationException>(() => new Evteria.Downloader.Downloader(udc));
            Assert.Contains("Unexpected error", error.Message);
        }

        [Fact]
        public void RunDownloadsDlusAndVlpIntoThePlc()
        {
            // Written next to the test assembly: the example program can run it (see README).
            string udc = SampleProject(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "sample_v130.udc"), 1234);
            // The UniqueId matches the approved ID 1234.
            var device = new PlcSimulator { UniqueId = 1234 };

            var (result, actions) = run(udc, device);

            Assert.True(result, string.Join("\n", actions));
            Assert.Equal("Download complete", actions.Last());
            // The blocks are read back from image 4 and VLP from image 1, at the addresses where
            // they were placed.
            Assert.Equal(Block1, device.Image(4).Read(DluStart, Block1.Length));
            Assert.Equal(Block2, device.Image(4).Read(DluStart + 0x100, Block2.Length));
            Assert.Equal(Vlp, device.Image(1).Read(VlpStart, Vlp.Length));
            Assert.Contains("#74", device.Log);  // the DLU backup that BurnApp asks for
            Assert.False(device.Blind);
        }

        [Fact]
        public void RunStopsOnAPlcNotApproved()
        {
            var device = new PlcSimulator { UniqueId = 99 };

            // The device's ID, 99, is neither of the approved IDs 1234 and 5678.
            var (result, actions) = run(SampleProject(tempFile(".udc"), 1234, 5678), device);

            Assert.False(result);
            Assert.Contains(actions, a => a.StartsWith("PLC UniqueID Validation - This project can only be downloaded to approved PLCs"));
            // The run stops before the simulator logs "#65".
            Assert.DoesNotContain("#65", device.Log);
        }

        [Fact]
        public void RunFailsWhenTheReadBackDiffers()
        {
            var device = new PlcSimulator { UniqueId = 1234 };
            // Byte 3 of Block2 is marked faulty, so its read-back does not match.
            device.FaultyCells.Add(DluStart + 0x100 + 3);

            var (result, actions) = run(SampleProject(tempFile(".udc"), 1234), device);

            Assert.False(result);
            Assert.Contains("Application Download - Failed to download DLUs", actions);
            Assert.StartsWith("Task cannot be completed", actions.Last());
        }

        [Fact]
        public void ApprovedPlcIdsAreNotTakenAsImages()
        {
            var app = UdcFile.EnhancedApp(new[] { new KeyValuePair<int, byte[]>(DluStart, Block1) }, Vlp);
            // The approved ID 1234 is written alongside a 1024-byte palette and 16 bytes of fonts.
            string udc = UdcFile.Write(tempFile(".udc"), 102, V130, UdcFile.CommSettings(57600, 1000, 0, 3, 1, 0, 0), app,
                new uint[] { 1234 }, palette: new byte[1024], fonts: new byte[16]);

            var downloader = new Evteria.Downloader.Downloader(udc);

            // The test name states the point: the approved IDs must not be read as images, which
            // would add a Misc task.
            Assert.DoesNotContain(TaskID.Misc, downloader.Tasks.Keys);
        }

        [Fact]
        public void DluBlocksBeforeTheStartAddressAreSkipped()
        {
            // The block at +0x200 comes first in the list and Block1 follows at the lower address.
            var app = UdcFile.EnhancedApp(new[]
            {
                new KeyValuePair<int, byte[]>(DluStart + 0x200, Block2),
                new KeyValuePair<int, byte[]>(DluStart, Block1),
            }, Vlp);
            string udc = UdcFile.Write(tempFile(".udc"), 102, V130, UdcFile.CommSettings(57600, 1000, 0, 3, 1, 0, 0), app,
                new uint[] { 1234 }, burnApp: 1, withUpload: 1);
            var device = new PlcSimulator { UniqueId = 1234 };

            var (result, actions) = run(udc, device);

            Assert.True(result, string.Join("\n", actions));
            Assert.Equal(Block1, device.Image(4).Read(DluStart, Block1.Length));
            // Only Block1 is written: the area at +0x200 still reads 0xFF, the value the simulator
            // returns for memory that was never written.
            Assert.Equal(Enumerable.Repeat((byte)0xFF, Block2.Length), device.Image(4).Read(DluStart + 0x200, Block2.Length));
        }

        [Fact]
        public void V200OsTopicCarriesItsCrcTrailer()
        {
            // 64 bytes of OS data and 48 bytes of fonts, each filled with a recognisable pattern.
            byte[] os = Enumerable.Range(0, 64).Select(i => (byte)i).ToArray();
            byte[] fonts = Enumerable.Range(0, 48).Select(i => (byte)(i + 1)).ToArray();
            string udc = UdcFile.Write(tempFile(".udc"), 101, (byte)Global.Plc_Type.V2XX,
                UdcFile.CommSettings(57600, 1000, 0, 3, 1, 0, 0), new byte[0], new uint[0], os: os, fonts: fonts);
            var device = new PlcSimulator("BOOT");

            var (result, actions) = run(udc, device);

            Assert.True(result, string.Join("\n", actions));
            // The 4 bytes at 0x10000 + 4 hold 80, which is the 64 OS bytes plus 16; BitConverter
            // reads them in the machine's byte order.
            Assert.Equal(os.Length + 16, BitConverter.ToInt32(device.Image(0).Read(0x10000 + 4, 4), 0));
            // The 8 bytes after the first 16 + 64 bytes at 0x10000 stay 0xFF.
            Assert.Equal(Enumerable.Repeat((byte)0xFF, 8), device.Image(0).Read(0x10000 + 16 + os.Length, 8));
        }

        [Fact]
        public void RunReportsTheCauseOfAnError()
        {
            var device = new PlcSimulator { UniqueId = 1234 };
            PlcSimulator.Device = device;
            var downloader = new Evteria.Downloader.Downloader(SampleProject(tempFile(".udc")));
            var actions = new List<string>();
            downloader.OnCurrentActionChanged += (s, a) => actions.Add(a);
            PLC plc = PLCFactory.GetPLC(downloader.GetCommunicationSettings());
            // The downloader has to connect again inside Run, and by then the device demands a
            // password that the settings do not carry.
            plc.Disconnect();
            device.ChannelPassword = "1234";    // the PLC now refuses the connection

            Assert.False(downloader.Run(plc));
            // The failure cause is reported in the last action message.
            Assert.Contains("PLC password verification failed", actions.Last());
        }

        [Fact]
        public void M90OsDownloadStopsOnAnOsUpTo160()
        {
            string udc = UdcFile.Write(tempFile(".udc"), 101, (byte)Global.Plc_Type.M90_JAZZ,
                UdcFile.CommSettings(0, 0, 0, 0, 0, 0, 0), new byte[0], new uint[0],
                os: System.Text.Encoding.Unicode.GetBytes(new string('0', 256)));
            // OsVersion is exactly 1.60, and the message shows that only versions above 1.60 are
            // accepted, so 1.60 itself is refused.
            var device = new PlcSimulator("M90") { AsciiId = "7M90", OsVersion = "1.60" };

            var (result, actions) = run(udc, device);

            Assert.False(result);
            Assert.Contains("OS Download - Only O/S version higher then 1.60 support this operation", actions);
            // Refused before the simulator logs "CCB".
            Assert.DoesNotContain("CCB", device.Log);
        }
    }
}

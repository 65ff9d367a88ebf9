/*
 * Tests of the communication-settings view models with xUnit: each test sets up a
 * ComConfigViewModel or a MainViewModel, changes its selections, and then checks what comes back
 * from an XML file, a favourites list or GetPlcComConfig. xUnit creates a new instance of the
 * class for each test. The constructor therefore gives each test its own temporary folder as
 * XDG_DATA_HOME, and the favourites test finds Favorites.xml under that folder. Dispose puts the
 * old value back and deletes the folder, so favourites saved by one test are never read by
 * another.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Evteria.ComConfig.WPF.ViewModels;
using Evteria.ComDriver;
using Xunit;

namespace EvteriaComConfigWPF.Tests
{
    public class ComConfigTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Kept for Dispose; it is null when the variable was unset, and setting a variable to null
        /// removes it.
        /// </summary>
        private readonly string oldDataHome = Environment.GetEnvironmentVariable("XDG_DATA_HOME");

        public ComConfigTests()
        {
            // Where Mono puts the favourites folder on Linux.
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", folder);
            // Created before any view model is built, because the favourites file and the saved
            // XML files are written into it.
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", oldDataHome);
            Directory.Delete(folder, true);
        }

        [Fact]
        public void SavedConnectionLoadsBack()
        {
            var editor = new ComConfigViewModel();
            // Index 0 of Channels is the serial channel, as the cast shows; the other channels
            // used here are Ethernet at index 1 and the listener at index 2.
            editor.Channels.SelectedIndex = 0;
            var serial = (SerialViewModel)editor.Channels.SelectedItem;
            // The assertions below show how the list positions map to values: port index 2 is
            // COM3, baud index 6 is 9600, and data-bits index 0 is DataBits_7.
            serial.PcPort.SelectedIndex = 2;
            serial.PcBaudRate.SelectedIndex = 6;
            serial.PcDataBits.SelectedIndex = 0;
            serial.ForceJazz = true;
            editor.Channels[1].PlcName = "other";
            string xml = Path.Combine(folder, "connection.xml");

            Assert.True(editor.Save(xml));
            // The file stores the baud rate under its enum member name.
            Assert.Contains("BaudRate_9600", File.ReadAllText(xml));
            var loaded = new ComConfigViewModel();
            // The load starts from the Ethernet channel, so the check that the index is 0
            // afterwards proves that Load selects the channel named in the file.
            loaded.Channels.SelectedIndex = 1;
            Assert.True(loaded.Load(xml));

            Assert.Equal(0, loaded.Channels.SelectedIndex);
            var channel = Assert.IsType<Serial>(loaded.GetPlcComConfig().Channel);
            Assert.Equal(SerialPortNames.COM3, channel.PortName);
            Assert.Equal(BaudRate.BaudRate_9600, channel.BaudRate);
            Assert.Equal(DataBits.DataBits_7, channel.DataBits);
            Assert.True(loaded.GetPlcComConfig().ForceJazz);
            // A successful Load leaves the editor unmodified.
            Assert.False(loaded.DirtyBit);
        }

        [Fact]
        public void ConnectionOfADisabledTypeIsNotLoaded()
        {
            var editor = new ComConfigViewModel();
            editor.Channels.SelectedIndex = 1;
            string xml = Path.Combine(folder, "ethernet.xml");
            Assert.True(editor.Save(xml));
            // This editor accepts only serial channels, so the Ethernet file saved above must be
            // refused.
            var serialOnly = new ComConfigViewModel { SupportedChannels = eChannels.Serial };
            string message = null;
            serialOnly.OnException += m => message = m;

            Assert.False(serialOnly.Load(xml));
            Assert.Equal("The communication Channel in the XML file is not one of the enabled Connection Types", message);
            // After the refused load, the serial channel is still the one in use.
            Assert.IsType<Serial>(serialOnly.GetPlcComConfig().Channel);
        }

        [Fact]
        public void FavouritesAreAddedLoadedAndDeleted()
        {
            var main = new MainViewModel();
            main.ComConfigViewModel.Channels.SelectedIndex = 1;
            ((EthernetViewModel)main.ComConfigViewModel.Channels.SelectedItem).RemotePort = 20300;
            main.FavoritesViewModel.AddFavoriteCommand.Execute(null);
            main.ComConfigViewModel.Channels.SelectedIndex = 2;
            // The second favourite is the listener channel at index 2.
            main.FavoritesViewModel.AddFavoriteCommand.Execute(null);
            Assert.Null(main.ExceptionMessage);
            // The path lies under the XDG_DATA_HOME set in the constructor.
            Assert.True(File.Exists(Path.Combine(folder, "Evteria", "Favorites", "Favorites.xml")));

            // A new screen reads the file; loading the first favourite selects its connection.
            var next = new MainViewModel();
            var groups = new List<Group>();
            next.OnSelectGroup += (s, g) => groups.Add(g);
            Assert.Equal(2, next.FavoritesViewModel.FilteredChannelsList.Count);
            next.FavoritesViewModel.LoadFavoriteCommand.Execute(null);
            // Loading the favourite raises OnSelectGroup exactly once, with Group.ComParams.
            Assert.Equal(Group.ComParams, Assert.Single(groups));
            Assert.Equal(1, next.ComConfigViewModel.Channels.SelectedIndex);
            Assert.Equal(20300, ((Ethernet)next.ComConfigViewModel.GetPlcComConfig().Channel).RemotePort);

            // Screens without Ethernet filter the favourites; deleting one rewrites the file.
            next.SupportedChannels = eChannels.Serial | eChannels.EthernetListener;
            // With Ethernet no longer supported, only the listener favourite passes the filter.
            Assert.IsType<ListenerViewModel>(next.FavoritesViewModel.FilteredChannelsList.Single());
            next.FavoritesViewModel.SelectedItem = next.FavoritesViewModel.FilteredChannelsList[0];
            next.FavoritesViewModel.DeleteFavoriteCommand.Execute(null);
            var last = new MainViewModel();
            // A fresh MainViewModel reads the rewritten file with its default channels, and only
            // the Ethernet favourite is left.
            Assert.IsType<EthernetViewModel>(last.FavoritesViewModel.FilteredChannelsList.Single());
        }

        [Fact]
        public void PasswordTypedForASerialConnectionReachesThePlc()
        {
            // As PlcInformationViewModel reads the PLC (its Dispatcher.Invoke(Action) is not in Mono).
            var device = new Evteria.ComDriver.Simulation.PlcSimulator { ChannelPassword = "1234" };
            // The check on Version.OPLCModel at the end confirms that GetPLC connected to this
            // simulator instance.
            Evteria.ComDriver.Simulation.PlcSimulator.Device = device;
            var editor = new ComConfigViewModel();
            editor.Channels.SelectedIndex = 0;
            editor.Password = "1234";

            Assert.Equal(device.Model, PLCFactory.GetPLC(editor.GetPlcComConfig()).Version.OPLCModel);
            editor.Password = "9999";
            // With a password that differs from ChannelPassword, GetPLC throws instead of
            // returning a PLC.
            Assert.Throws<UnauthorizedAccessException>(() => PLCFactory.GetPLC(editor.GetPlcComConfig()));
        }

        [Fact]
        public void SettingsSurviveAChangeOfSupportedChannels()
        {
            // Both values are set before SupportedChannels changes, so the test checks that
            // rebuilding the channels keeps them.
            var editor = new ComConfigViewModel { ForcePlcName = true, Password = "1234" };

            editor.SupportedChannels = eChannels.Serial | eChannels.Ethernet;

            // Every channel keeps ForcePlcName, and each one also reports RequirePlcName as true.
            Assert.All(editor.Channels, c => Assert.True(c.ForcePlcName && c.RequirePlcName));
            Assert.Equal("1234", editor.Password);
        }

        [Fact]
        public void DeletingAFilteredFavouriteSelectsAVisibleOne()
        {
            var main = new MainViewModel();
            // The loop adds Ethernet, then the listener, then Ethernet again. Filtered to
            // Ethernet, two favourites are visible, and the second of them is selected and
            // deleted.
            foreach (int index in new[] { 1, 2, 1 })
            {
                main.ComConfigViewModel.Channels.SelectedIndex = index;
                main.FavoritesViewModel.AddFavoriteCommand.Execute(null);
            }
            main.SupportedChannels = eChannels.Ethernet;
            var favourites = main.FavoritesViewModel;
            favourites.SelectedItem = favourites.FilteredChannelsList[1];

            favourites.DeleteFavoriteCommand.Execute(null);

            // After the delete, the selection moves to the one favourite that is still visible.
            Assert.Same(favourites.FilteredChannelsList.Single(), favourites.SelectedItem);
        }

        [Fact]
        public void ReplacedFavouriteSurvivesARefilter()
        {
            var main = new MainViewModel();
            main.ComConfigViewModel.Channels.SelectedIndex = 1;
            main.FavoritesViewModel.AddFavoriteCommand.Execute(null);
            var favourites = main.FavoritesViewModel;
            // Clone gives a separate instance, so the Assert.Same check tells the replacement
            // apart from the original.
            var replacement = (ChannelViewModel)favourites.FilteredChannelsList[0].Clone();

            favourites.ReplaceFavoriteItem(favourites.FilteredChannelsList[0], replacement);
            main.SupportedChannels = eChannels.Ethernet;

            // The list rebuilt by the filter holds the replacement object itself, not the old item
            // and not a copy.
            Assert.Same(replacement, favourites.FilteredChannelsList.Single());
        }
    }
}

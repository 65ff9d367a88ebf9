/*
 * Edits a serial channel through five combo lists: port, baud rate, data bits, parity and stop
 * bits. The view model either builds its own config around a default serial channel or wraps a
 * given config whose channel must be a Serial. Each list's selection handler writes the chosen
 * value into that channel and raises the dirty notification. Resync pushes the channel's values
 * back into the lists and then into the base class's shared settings. GenerateChannelReplica
 * builds a new Serial from the current selections.
 */
namespace Evteria.ComConfig.WPF.ViewModels
{
    using System;
    using System.IO.Ports;
    using Evteria.ComDriver;

    public class SerialViewModel : ChannelViewModel
    {
        /// <summary>
        /// Set to the config's channel at construction; the handlers below reach the channel
        /// through the config instead.
        /// </summary>
        private Serial m_Serial;

        /// <summary>
        /// Each list raises OnSelectedItemChanged, which init routes to a handler that writes the
        /// value to the channel.
        /// </summary>
        private ObservableCombo<ComboItemViewModel<BaudRate>> baudrate = new ObservableCombo<ComboItemViewModel<BaudRate>>();
        private ObservableCombo<ComboItemViewModel<SerialPortNames>> pcPort  = new ObservableCombo<ComboItemViewModel<SerialPortNames>>();
        private ObservableCombo<ComboItemViewModel<Evteria.ComDriver.DataBits>> dataBits = new ObservableCombo<ComboItemViewModel<Evteria.ComDriver.DataBits>>();
        private ObservableCombo<ComboItemViewModel<StopBits>> stopBits = new ObservableCombo<ComboItemViewModel<StopBits>>();
        private ObservableCombo<ComboItemViewModel<Parity>> parity = new ObservableCombo<ComboItemViewModel<Parity>>();

        public SerialViewModel()
        {
            this.m_PlcComConfig = new Evteria.ComDriver.PlcComConfig();
            this.m_Serial = (Serial)GetDefaultChannel();
            this.m_PlcComConfig.Channel = this.m_Serial;

            this.init();
        }

        public SerialViewModel(Evteria.ComDriver.PlcComConfig plcComConfig)
        {
            this.m_PlcComConfig = plcComConfig;
            this.m_Serial = (Serial)plcComConfig.Channel;
            this.init();
        }

        private void init()
        {
            // The handlers are attached before the lists are filled and resynced, so any selection
            // change raised during those steps already reaches the channel.
            this.baudrate.OnSelectedItemChanged += new EventHandler(baudrate_OnSelectedItemChanged);
            this.pcPort.OnSelectedItemChanged += new EventHandler(pcPort_OnSelectedItemChanged);
            this.dataBits.OnSelectedItemChanged += new EventHandler(dataBits_OnSelectedItemChanged);
            this.stopBits.OnSelectedItemChanged += new EventHandler(stopBits_OnSelectedItemChanged);
            this.parity.OnSelectedItemChanged += new EventHandler(parity_OnSelectedItemChanged);

            this.fillBaudRate();
            this.fillPcPort();
            this.fillDataBits();
            this.fillParity();
            this.fillStopBits();
            // Runs last because the lists must hold their items before the channel's values can be
            // selected in them.
            this.resyncParamsFromComConfig();
        }

        public ObservableCombo<ComboItemViewModel<SerialPortNames>> PcPort { get { return this.pcPort; } }
        public ObservableCombo<ComboItemViewModel<BaudRate>> PcBaudRate { get { return this.baudrate; } }
        public ObservableCombo<ComboItemViewModel<DataBits>> PcDataBits { get { return this.dataBits; } }
        public ObservableCombo<ComboItemViewModel<Parity>> PcParity { get { return this.parity; } }
        public ObservableCombo<ComboItemViewModel<StopBits>> PcStopBits { get { return this.stopBits; } }

        private void fillPcPort()
        {
            // Offers COM1 to COM48. The enum value is the index minus one, so "COM1" maps to
            // numeric value 0 and "COM48" to 47.
            for (int index = 1; index <= 48; index++)
            {
                this.pcPort.Add(new ComboItemViewModel<SerialPortNames>("COM" + index.ToString(), (SerialPortNames)(index - 1)));
            }
        }

        private void fillBaudRate()
        {
            // Eleven fixed rates in ascending order from 110 to 115200, each shown as its number.
            this.baudrate.Add(new ComboItemViewModel<BaudRate>("110", BaudRate.BaudRate_110));
            this.baudrate.Add(new ComboItemViewModel<BaudRate>("300", BaudRate.BaudRate_300));
            this.baudrate.Add(new ComboItemViewModel<BaudRate>("600", BaudRate.BaudRate_600));
            this.baudrate.Add(new ComboItemViewModel<BaudRate>("1200", BaudRate.BaudRate_1200));
            this.baudrate.Add(new ComboItemViewModel<BaudRate>("2400", BaudRate.BaudRate_2400));
            this.baudrate.Add(new ComboItemViewModel<BaudRate>("4800", BaudRate.BaudRate_4800));
            this.baudrate.Add(new ComboItemViewModel<BaudRate>("9600", BaudRate.BaudRate_9600));
            this.baudrate.Add(new ComboItemViewModel<BaudRate>("19200", BaudRate.BaudRate_19200));
            this.baudrate.Add(new ComboItemViewModel<BaudRate>("38400", BaudRate.BaudRate_38400));
            this.baudrate.Add(new ComboItemViewModel<BaudRate>("57600", BaudRate.BaudRate_57600));
            this.baudrate.Add(new ComboItemViewModel<BaudRate>("115200", BaudRate.BaudRate_115200));
        }

        private void fillDataBits()
        {
            // Only 7 and 8 data bits are offered.
            this.dataBits.Add(new ComboItemViewModel<DataBits>("7", DataBits.DataBits_7));
            this.dataBits.Add(new ComboItemViewModel<DataBits>("8", DataBits.DataBits_8));
        }

        private void fillStopBits()
        {
            // Only one and two stop bits are offered; the framework's None and OnePointFive values
            // are not listed.
            this.stopBits.Add(new ComboItemViewModel<StopBits>("One", StopBits.One));
            this.stopBits.Add(new ComboItemViewModel<StopBits>("Two", StopBits.Two));
        }

        private void fillParity()
        {
            // All five framework parity modes are offered.
            this.parity.Add(new ComboItemViewModel<Parity>("None", Parity.None));
            this.parity.Add(new ComboItemViewModel<Parity>("Odd", Parity.Odd));
            this.parity.Add(new ComboItemViewModel<Parity>("Even", Parity.Even));
            this.parity.Add(new ComboItemViewModel<Parity>("Mark", Parity.Mark));
            this.parity.Add(new ComboItemViewModel<Parity>("Space", Parity.Space));
        }

        internal override void ResyncParamsFromComConfig()
        {
            this.resyncParamsFromComConfig();
        }

        private void resyncParamsFromComConfig()
        {
            // Each setting is read from the config's current channel, so a call made after the
            // channel's values change rebuilds the selections from them. The base settings are
            // resynced last.
            Services.SetComboValue<BaudRate>((this.m_PlcComConfig.Channel as Serial).BaudRate, this.baudrate);
            Services.SetComboValue<SerialPortNames>((this.m_PlcComConfig.Channel as Serial).PortName, this.pcPort);
            Services.SetComboValue<DataBits>((this.m_PlcComConfig.Channel as Serial).DataBits, this.dataBits);
            Services.SetComboValue<StopBits>((this.m_PlcComConfig.Channel as Serial).StopBits, this.stopBits);
            Services.SetComboValue<Parity>((this.m_PlcComConfig.Channel as Serial).Parity, this.parity);
            this.baseResyncParamsFromComConfig();
        }

        public static Channel GetDefaultChannel()
        {
            // Defaults are COM1, 57600 baud, 3 retries, 1000 timeout, 8 data bits, no parity and
            // one stop bit. The third and fourth arguments are retries and timeout, the same
            // positions GenerateChannelReplica fills from Retries and Timeout.
            return new Serial(
                SerialPortNames.COM1,
                BaudRate.BaudRate_57600, 
                3,                      
                1000,                   
                DataBits.DataBits_8,     
                Parity.None, 
                StopBits.One
                );
        }

        public override string ToString()
        {
            return "Serial";
        }

        /// <summary>
        /// Each selection handler follows the same pattern: write the selected value into the
        /// config's channel, then raise the dirty notification.
        /// </summary>
        void parity_OnSelectedItemChanged(object sender, EventArgs e)
        {
            (this.m_PlcComConfig.Channel as Serial).Parity = this.parity.SelectedItem.Value;
            this.raiseSetAsDirty();
        }

        void stopBits_OnSelectedItemChanged(object sender, EventArgs e)
        {
            (this.m_PlcComConfig.Channel as Serial).StopBits = this.stopBits.SelectedItem.Value;
            this.raiseSetAsDirty();
        }

        void dataBits_OnSelectedItemChanged(object sender, EventArgs e)
        {
            (this.m_PlcComConfig.Channel as Serial).DataBits = this.dataBits.SelectedItem.Value;
            this.raiseSetAsDirty();
        }

        void pcPort_OnSelectedItemChanged(object sender, EventArgs e)
        {
            (this.m_PlcComConfig.Channel as Serial).PortName = this.pcPort.SelectedItem.Value;
            this.raiseSetAsDirty();
        }

        void baudrate_OnSelectedItemChanged(object sender, EventArgs e)
        {
            (this.m_PlcComConfig.Channel as Serial).BaudRate = this.baudrate.SelectedItem.Value;
            this.raiseSetAsDirty();
        }

        internal override Channel GenerateChannelReplica()
        {
            // Reads every value from the combos, including the base Retries and Timeout, so the
            // replica reflects the screen instead of sharing the edited channel object.
            return new Serial(this.PcPort.SelectedItem.Value, this.PcBaudRate.SelectedItem.Value, this.Retries.SelectedItem.Value, this.Timeout.SelectedItem.Value, this.PcDataBits.SelectedItem.Value, this.PcParity.SelectedItem.Value, this.PcStopBits.SelectedItem.Value);
        }

        internal override bool IsValid
        {
            // Any combination the lists allow is accepted.
            get { return true;  }
        }
    }
}

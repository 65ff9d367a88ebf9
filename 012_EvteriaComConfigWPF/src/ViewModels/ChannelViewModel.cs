/*
 * Base view model for editing one PLC connection. It holds the settings every channel type has
 * (retries, timeout, unit ID, PLC name, password and two flags) and leaves the channel-specific
 * part to subclasses through GenerateChannelReplica, ResyncParamsFromComConfig and IsValid. Every
 * setter and every combo selection change raises OnSetAsDirty, so a listener learns that edits
 * were made. GetPlcComConfig turns the current state into a new PlcComConfig.
 * baseResyncParamsFromComConfig goes the other way, loading m_PlcComConfig into the controls.
 * Clone combines the two through the concrete subclass constructors.
 */
using System;
using Evteria.ComDriver;

namespace Evteria.ComConfig.WPF.ViewModels
{
    public abstract class ChannelViewModel : ViewModelBase, ICloneable
    {
        /// <summary>
        /// Raised with null EventArgs whenever any setting changes, including when a setter
        /// receives the value it already holds.
        /// </summary>
        internal event EventHandler OnSetAsDirty;

        #region Combo Boxes for Connection Details
        /// <summary>
        /// Each of these combos is filled once in the constructor with fixed choices. Every item
        /// carries the number that goes into PlcComConfig together with its display text.
        /// </summary>
        ObservableCombo<ComboItemViewModel<int>> retries = new ObservableCombo<ComboItemViewModel<int>>();
        public ObservableCombo<ComboItemViewModel<int>> Retries
        {
            get { return retries;}
        }

        ObservableCombo<ComboItemViewModel<int>> timeout = new ObservableCombo<ComboItemViewModel<int>>();
        public ObservableCombo<ComboItemViewModel<int>> Timeout
        {
            get { return timeout; }
        }
      
        ObservableCombo<ComboItemViewModel<int>> unitId = new ObservableCombo<ComboItemViewModel<int>>();
        public ObservableCombo<ComboItemViewModel<int>> UnitID
        {
            get { return unitId; }
        }

        #endregion

        #region Other Properites
        string plcName;
        public string PlcName
        {
            get { return plcName; }
            set 
            { 
                plcName = value;
                OnPropertyChanged("PlcName");
                raiseSetAsDirty(); 
            }
        }

        string password;
        public string Password
        {
            get { return password; }
            set
            {
                password = value;
                OnPropertyChanged("Password");
                raiseSetAsDirty();
            }
        }
        #endregion

        #region Checkboxes for Connection Details
        bool requirePlcName = false;
        public bool RequirePlcName
        {
            get { return requirePlcName; }
            set
            {
                // While ForcePlcName is set, any value written here is replaced by true, so the
                // name requirement cannot be switched off.
                if (forcePlcName)
                {
                    requirePlcName = true;
                }
                else
                {
                    requirePlcName = value;
                }
                OnPropertyChanged("RequirePlcName");
                raiseSetAsDirty();
            }
        }

        bool _forceJazz;
        public bool ForceJazz
        {
            get { return _forceJazz; }
            set
            {
                _forceJazz = value;
                OnPropertyChanged("ForceJazz");
                raiseSetAsDirty();
            }
        }

        private bool forcePlcName = false;
        public bool ForcePlcName
        {
            get { return forcePlcName; }
            set
            {
                // Turning the force on also sets RequirePlcName, which raises its own change
                // notification and dirty event before this setter raises its own. Turning it off
                // leaves RequirePlcName as it was.
                forcePlcName = value;
                if (forcePlcName)
                {
                    // Require plcname is mandatory in that case
                    RequirePlcName = true;
                }
                OnPropertyChanged("ForcePlcName");
                raiseSetAsDirty();
            }
        }
        #endregion
        #region Plc Com Config Object
        /// <summary>
        /// The config that baseResyncParamsFromComConfig reads from. It must be set, with a
        /// non-null Channel, before that method runs.
        /// </summary>
        internal PlcComConfig m_PlcComConfig;
        #endregion


        #region Constructor and it's helpers to fill some combo boxes
        public ChannelViewModel()
        {
            // Each combo's selection change is routed to raiseSetAsDirty, so picking a new retry
            // count, timeout or unit ID counts as an edit, just like typing in a text field.
            retries.OnSelectedItemChanged += new EventHandler(retries_OnSelectedItemChanged);
            timeout.OnSelectedItemChanged += new EventHandler(timeout_OnSelectedItemChanged);
            unitId.OnSelectedItemChanged += new EventHandler(unitId_OnSelectedItemChanged);

            fillRetries();
            fillTimeout();
            fillUnitID();
        }
        #endregion

        #region Combo selected item changed event handlers
        void unitId_OnSelectedItemChanged(object pSender, EventArgs e)
        {
            raiseSetAsDirty();
        }

        void timeout_OnSelectedItemChanged(object pSender, EventArgs e)
        {
            raiseSetAsDirty();
        }

        void retries_OnSelectedItemChanged(object pSender, EventArgs e)
        {
            raiseSetAsDirty();
        } 
        #endregion

        #region Dirty flags and flag raasing mechanisim. Helper functions e, basic resync, clone.
        internal void raiseSetAsDirty()
        {
            if(OnSetAsDirty != null)
                OnSetAsDirty(this,null);
        }

        #region Helper functions for Constructor
        private void fillRetries()
        {
            retries.Add(new ComboItemViewModel<int>("1", 1));
            retries.Add(new ComboItemViewModel<int>("2", 2));
            retries.Add(new ComboItemViewModel<int>("3", 3));
            retries.Add(new ComboItemViewModel<int>("4", 4));
            retries.Add(new ComboItemViewModel<int>("5", 5));
            // Retry choices skip values after 5 (8, 10, 12, 15). A stored retry count outside this
            // set cannot be selected by SetComboValue.
            retries.Add(new ComboItemViewModel<int>("8", 8));
            retries.Add(new ComboItemViewModel<int>("10", 10));
            retries.Add(new ComboItemViewModel<int>("12", 12));
            retries.Add(new ComboItemViewModel<int>("15", 15));
        }

        private void fillTimeout()
        {
            // The display text is in seconds but the stored value is in milliseconds; for example,
            // "1.5 sec" carries 1500.
            timeout.Add(new ComboItemViewModel<int>("0.5 sec", 500));
            timeout.Add(new ComboItemViewModel<int>("1 sec", 1000));
            timeout.Add(new ComboItemViewModel<int>("1.5 sec", 1500));
            timeout.Add(new ComboItemViewModel<int>("2 sec", 2000));
            timeout.Add(new ComboItemViewModel<int>("3 sec", 3000));
            timeout.Add(new ComboItemViewModel<int>("4 sec", 4000));
            timeout.Add(new ComboItemViewModel<int>("5 sec", 5000));
            timeout.Add(new ComboItemViewModel<int>("6 sec", 6000));
            timeout.Add(new ComboItemViewModel<int>("10 sec", 10000));
            timeout.Add(new ComboItemViewModel<int>("20 sec", 20000));
            timeout.Add(new ComboItemViewModel<int>("30 sec", 30000));
        }

        private void fillUnitID()
        {
            // Unit IDs 0 to 127 are listed in order: 0 is labelled direct, 1 to 63 CANbus, and 64
            // to 127 RS485.
            unitId.Add(new ComboItemViewModel<int>("0   (Direct)", 0));
            for (byte unitIdValue = 1; unitIdValue < 128; unitIdValue++)
            {
                // The number is padded to four characters so the labels line up: 5 gives "5
                // (CANbus)" and 100 gives "100 (RS485)".
                string unitText = unitIdValue.ToString().PadRight(4, ' ') + "(CANbus)";
                if (unitIdValue > 63)
                {
                    // > 63 now considered 485.
                    unitText = unitIdValue.ToString().PadRight(4, ' ') + "(RS485)";
                }

                unitId.Add(new ComboItemViewModel<int>(unitText, unitIdValue));
            }
        }
        #endregion

        internal PlcComConfig GetPlcComConfig()
        {
            // Builds a new config on each call. UnitID needs a selected unit-ID item, and the
            // channel comes from the subclass's own GenerateChannelReplica.
            return new PlcComConfig
            {
                PlcName = PlcName,
                RequirePlcName = RequirePlcName,
                UnitID = UnitID.SelectedItem.Value,
                Channel = GenerateChannelReplica(),
                ForceJazz = ForceJazz,
                Password = Password
            };
        }

        internal void baseResyncParamsFromComConfig()
        {
            // Numbers that are not among a combo's items leave that combo's previous selection in
            // place. Each assignment below goes through a property setter, so a resync raises
            // OnSetAsDirty several times.
            Services.SetComboValue(m_PlcComConfig.UnitID, this.unitId);
            Services.SetComboValue(m_PlcComConfig.Channel.TimeOut, this.timeout);
            Services.SetComboValue(m_PlcComConfig.Channel.Retry, this.retries);
            this.PlcName = m_PlcComConfig.PlcName;
            // If ForcePlcName is already true, the setter replaces the stored RequirePlcName value
            // with true.
            this.RequirePlcName = m_PlcComConfig.RequirePlcName;
            this.ForceJazz = m_PlcComConfig.ForceJazz;
            this.Password = m_PlcComConfig.Password;
        }

        public object Clone()
        {
            // The copy is made by passing a fresh config from GetPlcComConfig to the matching
            // subclass constructor. For any subclass other than these three, null is returned.
            ChannelViewModel ret = null;
            if (this is SerialViewModel)
            {
                ret = new SerialViewModel(this.GetPlcComConfig());
            }
            else if (this is EthernetViewModel)
            {
                ret = new EthernetViewModel(this.GetPlcComConfig());
            }
            else if (this is ListenerViewModel)
            {
                ret = new ListenerViewModel(this.GetPlcComConfig());
            }

            return ret;
        } 
        #endregion

        #region Abstract methods and properties
        /// <summary>
        /// Subclasses supply the channel-specific part: a new Channel built from their own fields,
        /// loading those fields from m_PlcComConfig, and whether their current input is acceptable.
        /// </summary>
        internal abstract Channel GenerateChannelReplica();
        internal abstract void ResyncParamsFromComConfig();
        internal abstract bool IsValid { get; } 
        #endregion
    }
}

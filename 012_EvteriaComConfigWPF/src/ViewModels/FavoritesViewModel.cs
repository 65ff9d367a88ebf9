/*
 * Keeps the user's saved PLC connections (favorites) in an XML file under the local application
 * data folder and shows them to the UI as channel view models. The constructor reads the file.
 * channelsList holds every loaded entry, while filteredChannelsList shows only the channel kinds
 * listed in m_SupportedChannelsList. Adding and deleting change channelsList, rebuild the filtered
 * list and rewrite the whole file; their errors are caught and reported through ExceptionMessage
 * and OnException rather than thrown. The current connection is requested through
 * OnPlcComConfigObjectRequired, and a chosen favorite is handed back through
 * OnLoadChannelViewModelFromFavoritesRequest.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Windows.Input;
using System.Xml.Serialization;
using Evteria.ComConfig.WPF.Commands;
using Evteria.ComConfig.WPF.Models;
using Evteria.ComDriver;

namespace Evteria.ComConfig.WPF.ViewModels
{
    public class FavoritesViewModel : ViewModelBase
    {
        #region Delegates
		public delegate void LoadChannelViewModelFromFavoritesDelegate(PlcComConfig plcComonfig);
		#endregion

        #region Events
		public event OnExceptionDelegate OnException;
		public event OnPlcComConfigObjectRequiredDelegate OnPlcComConfigObjectRequired;
		public event LoadChannelViewModelFromFavoritesDelegate OnLoadChannelViewModelFromFavoritesRequest;
		#endregion

		#region Private Fields
		/// <summary>
		/// Holds all favorites, including kinds hidden by the filter. This list, not the filtered
		/// one, is what gets written to the file, so hidden entries are kept on save.
		/// </summary>
		private ObservableCollection<ChannelViewModel> channelsList = new ObservableCollection<ChannelViewModel>();
		/// <summary>
		/// The collection the UI binds to. filterChannels rebuilds it in place, so the same
		/// instance stays bound.
		/// </summary>
		private ObservableCollection<ChannelViewModel> filteredChannelsList = new ObservableCollection<ChannelViewModel>();
		private List<eChannels> m_SupportedChannelsList = new List<eChannels>();
		private ChannelViewModel selectedItem;
	    private string exceptionMessage;
		#endregion

		#region Public Fields
		#region DelegateCommands
		public DelegateCommand addFavoriteCommand;
		public DelegateCommand deleteFavoriteCommand;
		public DelegateCommand loadFavoriteCommand;
		#endregion		

		/// <summary>
		/// Commands are created on first access and reused afterwards. The delete and load commands
		/// also get a check that a favorite is selected.
		/// </summary>
		public ICommand AddFavoriteCommand
		{
			get
			{
				if (addFavoriteCommand == null)
					addFavoriteCommand = new DelegateCommand(addFavorite);
				return addFavoriteCommand;
			}
		}

		public ICommand DeleteFavoriteCommand
		{
			get
			{
				if (deleteFavoriteCommand == null)
					deleteFavoriteCommand = new DelegateCommand(deleteFavorite, canDeleteFavorite);
				return deleteFavoriteCommand;
			}
		}

		public ICommand LoadFavoriteCommand
		{
			get
			{
				if (loadFavoriteCommand == null)
					loadFavoriteCommand = new DelegateCommand(loadFavorite, canLoadFavorite);
				return loadFavoriteCommand;
			}
		}
		#endregion

		#region Filters Handling
		public List<eChannels> SupportedChannelsList
		{
			// Setting a new list reapplies the filter at once. A null list is stored but leaves
			// the current filtered view unchanged.
			set
			{
				m_SupportedChannelsList = value;
				if (m_SupportedChannelsList != null)
					filterChannels();
			}
		} 
		#endregion

		/// <summary>
		/// Starts with all three channel kinds supported and makes sure the favorites folder
		/// exists. It then loads the file if one is present and selects the first visible entry, or
		/// nothing if none is visible.
		/// </summary>
		public FavoritesViewModel()
		{
			try
			{
				// default filters
				m_SupportedChannelsList.Add(eChannels.Serial);
				m_SupportedChannelsList.Add(eChannels.Ethernet);
				m_SupportedChannelsList.Add(eChannels.EthernetListener);

				// Getting the PC's special folder
				string specialFolder = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);

				// unify
				string sep = Path.DirectorySeparatorChar.ToString();
				// Removes one trailing separator so the paths built below never contain a doubled
				// separator.
				if (specialFolder.Substring(specialFolder.Length - 1) == sep)
					specialFolder = specialFolder.Substring(0, specialFolder.Length - 1);

				// Create Evteria and Favorite folders, if not already exist.
				if (!Directory.Exists(specialFolder + sep + "Evteria"))
					Directory.CreateDirectory(specialFolder + sep + "Evteria");

				// FAVS is Evteria plus Favorites, so this creates the favorites subfolder inside
				// the folder made just above.
				if (!Directory.Exists(specialFolder + sep + FAVS))
					Directory.CreateDirectory(specialFolder + sep + FAVS);

				// Loading Favorites list
				if (File.Exists(specialFolder + sep + FAVS + sep + Favorites_File))
				{
					try
					{
						// Any failure while reading or converting the file is replaced by one
						// ApplicationException with a fixed message, which the outer catch
						// reports.
						Favorites favorites = load(specialFolder + sep + FAVS + sep + Favorites_File);
						favorites.FilteredConnections(m_SupportedChannelsList);
						loadChannelsListFromList(favorites.ConnectionsList);
						filterChannels();
						if (filteredChannelsList.Count > 0)
							SelectedItem = filteredChannelsList[0];
						else
							SelectedItem = null;
					}
					catch
					{
						throw new ApplicationException("Corrupted Favorites XML File. Favorites will not be loaded");
					}
				}
			}
			catch(Exception e)
			{
				// No handler can be attached to OnException while the constructor is still
				// running, so here the message reaches the UI only through ExceptionMessage.
				ExceptionMessage = e.Message;
				if (OnException != null)
					OnException(e.Message);
			}
		}


        #region Handlers
        private void addFavorite()
        {
            // Asks a subscriber for the connection currently being edited. With no subscriber, or
            // a null answer, nothing is added.
            PlcComConfig plcComConfig = null;
            if (OnPlcComConfigObjectRequired != null)
                OnPlcComConfigObjectRequired(this, out plcComConfig);

            if (plcComConfig == null)
                return;

            AddConnectionToFavorites(plcComConfig);
        }

        private void deleteFavorite()
        {
            DeleteConnectionFromFavorites(SelectedItem);
        }
    
        private void loadFavorite()
        {
            // Hands over a new PlcComConfig built from the selected favorite's current settings.
            if (OnLoadChannelViewModelFromFavoritesRequest != null)
                OnLoadChannelViewModelFromFavoritesRequest(SelectedItem.GetPlcComConfig());
        }
        #endregion

        #region ICommands implemetations
        private bool canDeleteFavorite()
        {
            return (SelectedItem != null);
        }

        private bool canLoadFavorite()
        {
            return SelectedItem != null;
        }
        #endregion

        #region Public Interafce
        // Add 
		public void AddConnectionToFavorites(PlcComConfig plcComConfig)
		{
			// Stores a copy made by GetPlcComConfigReplica, so the caller's object can change
			// later without altering the saved favorite. The favorites folder is expected to exist
			// already from the constructor.
			try
			{
				// Getting the PC's special folder
				string specialFolder = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);

				// unify
				string sep = Path.DirectorySeparatorChar.ToString();
				if (specialFolder.Substring(specialFolder.Length - 1) == sep)
					specialFolder = specialFolder.Substring(0, specialFolder.Length - 1);

				// Keep receieved PlcComConfig object in favorites
				this.channelsList.Add(getChannelViewModelFromPlcComConfig(Services.GetPlcComConfigReplica(plcComConfig)));
				
				// List must be refreshed in order for binding to exposed list to reflect changes
				filterChannels();

				// Saving favorites to file
				Favorites favorites = getFavoritesFromChannelViewModelsList();
				// The whole of channelsList is serialized, so the file is rewritten from scratch
				// after each addition.
				save(specialFolder + sep + FAVS + sep + Favorites_File, favorites);
			}
			catch( Exception ex )
			{
				ExceptionMessage = ex.Message;
				if (OnException != null)
					OnException(ex.Message);
			}
        }

        // Delete
        public void DeleteConnectionFromFavorites(ChannelViewModel channelViewModel)
        {
			if ( channelViewModel == null )
				return;

			try
			{
				// The selection after a delete stays at the same position, except that deleting
				// the last visible item moves it one up. For example, with A, B, C shown, deleting
				// C selects B and deleting A also selects B. Deleting the only item, or one that
				// is not shown, leaves nothing selected.
				int index = filteredChannelsList.IndexOf(channelViewModel);
				if (index >= 0 && index == filteredChannelsList.Count - 1)
				    index--;
				
                channelsList.Remove(channelViewModel);
				filterChannels();

				if (index >= 0 && index < filteredChannelsList.Count)
					this.SelectedItem = filteredChannelsList[index];
                else
					this.SelectedItem = null;

				// Getting the PC's special folder
				string specialFolder = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);

				// unify
				string sep = Path.DirectorySeparatorChar.ToString();
				if (specialFolder.Substring(specialFolder.Length - 1) == sep)
					specialFolder = specialFolder.Substring(0, specialFolder.Length - 1);

				// The file is rewritten from channelsList after the removal.
				Favorites favorites = getFavoritesFromChannelViewModelsList();
				save(specialFolder + sep + FAVS + sep + Favorites_File, favorites);
			}
			catch (Exception ex)
			{
				ExceptionMessage = ex.Message;
				if (OnException != null)
					OnException(ex.Message);
			}
        }

        public void ReplaceFavoriteItem(ChannelViewModel oldItem, ChannelViewModel newItem)
		{
			// Swaps the item in place in both lists without re-filtering or saving. If oldItem is
			// not in the filtered list, nothing changes, even when channelsList holds it.
			int index = FilteredChannelsList.IndexOf(oldItem);
			if (index < 0)
				return;

			int baseIndex = channelsList.IndexOf(oldItem);
			if (baseIndex >= 0)
				channelsList[baseIndex] = newItem;

			FilteredChannelsList[index] = newItem;
		}
        #endregion

        #region Private helpers
        private void loadChannelsListFromList(List<PlcComConfig> filtereConnections)
        {
            // Entries whose channel is not one of the three known kinds get no view model and are
            // dropped.
            this.channelsList.Clear();
            foreach(PlcComConfig plcConfigObject in filtereConnections)
            {
                ChannelViewModel newViewModel = getChannelViewModelFromPlcComConfig(plcConfigObject);
                if (newViewModel != null)
                    this.channelsList.Add(newViewModel);
            }
        }

		private ChannelViewModel getChannelViewModelFromPlcComConfig(PlcComConfig plcComConfig)
		{
			// Picks the view model type from the concrete channel type; any other channel, or
			// none, gives null.
			ChannelViewModel channelViewModel = null;

			// Create view model for serial connection
			if (plcComConfig.Channel is Serial)
			{
				channelViewModel = new SerialViewModel(plcComConfig);
			}
			// Create view model for Ethernet connection
			else if (plcComConfig.Channel is Ethernet)
			{
				channelViewModel = new EthernetViewModel(plcComConfig);
			}
			// Create view model for Ethernet listener
			else if (plcComConfig.Channel is EthernetListener)
			{
				channelViewModel = new ListenerViewModel(plcComConfig);
			}
			return channelViewModel;
		}

        private void filterChannels()
        {
            // Keeps the order of channelsList; a view model passes only if its kind is in
            // m_SupportedChannelsList.
            this.filteredChannelsList.Clear();
            foreach(ChannelViewModel channelViewModel in this.channelsList)
            {
                // Filtering out unsupported connections
                // Serial
                if (channelViewModel is SerialViewModel && 
                    this.m_SupportedChannelsList.Contains(eChannels.Serial))
                    this.filteredChannelsList.Add(channelViewModel);
                // Ethernet
                else if (channelViewModel is EthernetViewModel && 
                        this.m_SupportedChannelsList.Contains(eChannels.Ethernet))
                    this.filteredChannelsList.Add(channelViewModel);
                // Listener
                else if (channelViewModel is ListenerViewModel && 
                        this.m_SupportedChannelsList.Contains(eChannels.EthernetListener))
                    this.filteredChannelsList.Add(channelViewModel);
            }
        }

        void loadChannelsListFromFilteredList(List<PlcComConfig> filtereConnections, ObservableCollection<ChannelViewModel> targetList)
        {
            targetList.Clear();
            foreach (PlcComConfig plcConfigObject in filtereConnections)
            {
                ChannelViewModel newViewModel = null;
                if(plcConfigObject.Channel is Serial)
                {
                    newViewModel = new SerialViewModel(plcConfigObject);
                }
                else if (plcConfigObject.Channel is Ethernet)
                {
                    newViewModel = new EthernetViewModel(plcConfigObject);
                }
                else if (plcConfigObject.Channel is EthernetListener)
                {
                    newViewModel = new ListenerViewModel(plcConfigObject);
                }
                else continue;

                if(newViewModel != null)
                    targetList.Add(newViewModel);
            }
        }

        private Favorites getFavoritesFromChannelViewModelsList()
        {
            // Builds a new config from each view model's current field values, in channelsList
            // order.
            Favorites favorites = new Favorites();

            foreach(ChannelViewModel channelViewModel in channelsList)
                favorites.ConnectionsList.Add(channelViewModel.GetPlcComConfig());

            return favorites;
        }
        #endregion

		#region Exposed Properties
		public ObservableCollection<ChannelViewModel> FilteredChannelsList
		{
			get { return this.filteredChannelsList; }
		}

		public ChannelViewModel SelectedItem
		{
			get { return this.selectedItem; }
			set
			{
				this.selectedItem = value;
				OnPropertyChanged("SelectedItem");
			}
		}

		public string ExceptionMessage
		{
			get { return exceptionMessage; }
			set
			{
				exceptionMessage = value;
				OnPropertyChanged("ExceptionMessage");
			}
		}

		#endregion

		#region File-System and serialization
		/// <summary>
		/// A folder path relative to the local application data folder; the favorites file is
		/// Favorites.xml inside Evteria, Favorites below it.
		/// </summary>
		private static readonly string FAVS = Path.Combine("Evteria", "Favorites");
		private const string Favorites_File = @"Favorites.xml";

		#region Load - Save
		// Loads the XML file into Favorites object
		private Favorites load(string xmlFilePath)
		{
			Favorites favorites;
			// The file is opened read-only and lets others read it at the same time. A malformed
			// file makes Deserialize throw, which the constructor turns into its corrupted-file
			// message.
			using (FileStream s = new FileStream(xmlFilePath, FileMode.Open, FileAccess.Read, FileShare.Read))
			{
				XmlSerializer ser = new XmlSerializer(typeof(Favorites));
				favorites = (Favorites)ser.Deserialize(s);
			}
			return favorites;
		}

		private void save(string xmlFilePath, Favorites favorites)
		{
			// FileMode.Create creates the file or truncates an existing one, so each save fully
			// replaces the previous content.
			using (FileStream s = new FileStream(xmlFilePath, FileMode.Create))
			{
				XmlSerializer ser = new XmlSerializer(typeof(Favorites));
				ser.Serialize(s, favorites);
			}
		}
		#endregion
		#endregion
    }
}

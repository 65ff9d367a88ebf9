/*
 * Tracks the cache held by a CenterData for binding. Assigning CenterData copies its current Cache
 * into CacheData and subscribes to CacheChanged. Each later change replaces CacheData and raises
 * PropertyChanged for it.
 */
using System.ComponentModel;
using Obtato.MessageCenter.Client.Center;
using Obtato.MessageCenter.Client.Files;

namespace Obtato.MessageCenter.Client.ViewModel
{
    class CenterDataViewModel : INotifyPropertyChanged
    {
        private CenterData centerData;
        private InfoFaqCacheFile cache;

        public CenterDataViewModel()
        {
        }

        public CenterData CenterData 
        {
            get
            {
                return this.centerData;
            }
            set
            {
                // The value must not be null, since its Cache is read right away; assigning
                // another CenterData adds a handler on that instance as well.
                this.centerData = value;
                this.CacheData = this.centerData.Cache;
                this.centerData.CacheChanged += new System.EventHandler<CacheChangedEventArgs>(CenterData_CacheChanged);               
            }
        }

        public InfoFaqCacheFile CacheData 
        { 
            get
            {
                return this.cache;
            }
            private set
            {
                this.cache = value;
                this.OnPropertyChanged("CacheData");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string proepertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(proepertyName));
            }
        }

        void CenterData_CacheChanged(object sender, CacheChangedEventArgs e)
        {
            // Going through the private setter raises the CacheData notification.
            this.CacheData = e.NewCache;
        }
    }

}

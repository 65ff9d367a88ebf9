/*
 * Supplies the PropertyChanged event and a helper that raises it for a named property.
 */
namespace Evteria.ComConfig.WPF.ViewModels
{
    using System.ComponentModel;

    public abstract class ViewModelBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            // Copying the handler to a local keeps a concurrent unsubscribe from nulling it
            // between the check and the call.
            PropertyChangedEventHandler localHandler = this.PropertyChanged;
            if (localHandler != null)
            {
                localHandler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}

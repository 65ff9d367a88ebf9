namespace Obtato.MessageCenter.Client.ViewModel.Selector
{
    public class ItemsSelector<T> : ViewModelBase
    {
    }
}

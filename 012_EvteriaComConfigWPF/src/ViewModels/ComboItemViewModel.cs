/*
 * Wraps one combo-box choice: a value of type T plus a fixed text that ToString returns. Value
 * raises a change notification when set, and the single-argument constructor leaves Value at T's
 * default.
 */
namespace Evteria.ComConfig.WPF.ViewModels
{
	public class ComboItemViewModel<T> : ViewModelBase
	{
		#region Private
		private T _value;
        private string toString = "";

		#endregion

		#region Public
		public T Value
		{
			get { return _value; }
			set
			{
				_value = value;
                OnPropertyChanged("Value");
			}
		}
        #endregion

        #region Constructor
        public ComboItemViewModel(string name)
        {
            toString = name;
        }

        public ComboItemViewModel(string name, T value)
        {
            toString = name;
            Value = value;
        } 
        #endregion

        public override string ToString() { return toString; }
    }
}

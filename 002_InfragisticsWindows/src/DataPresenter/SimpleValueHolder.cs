using System;
using System.ComponentModel;
using System.Collections.Generic;

namespace Infragistics.Windows.DataPresenter
{
	/// <summary>
	/// SimpleValueHolder Class
	/// </summary>
	/// <typeparam name="T">The type of value to store.</typeparam>
	internal class SimpleValueHolder<T> : INotifyPropertyChanged
	{
		#region Member Variables

		private T _value;

		#endregion Member Variables

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="SimpleValueHolder&lt;T&gt;"/> class.
		/// </summary>
		/// <param name="initialValue">The initial value.</param>
		public SimpleValueHolder(T initialValue)
		{
			_value = initialValue;
		}

		#endregion Constructors

		#region Properties

		#region Public Properties

		/// <summary>
		/// Gets the value.
		/// </summary>
		/// <value>The value.</value>
		public T Value
		{
			get { return _value; }
			set 
			{
				if (EqualityComparer<T>.Default.Equals(_value, value))
					return;

				_value = value;

				if (this.PropertyChanged != null)
					this.PropertyChanged(this, new PropertyChangedEventArgs("Value"));
			}
		}

		#endregion Public Properties

		#endregion Properties

		#region INotifyPropertyChanged Members

		/// <summary>
		/// Event fired when the <see cref="Value"/> is changed.
		/// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
		#endregion
    }
}

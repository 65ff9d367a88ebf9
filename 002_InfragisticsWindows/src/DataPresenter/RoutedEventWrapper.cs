using System;
using System.Windows;
using Infragistics.Windows.Helpers;

namespace Infragistics.Windows.DataPresenter
{
	#region RoutedEventWrapper

	/// <summary>
	/// Object which serves as a wrapper around a <see cref="System.Windows.RoutedEvent"/> reference.
	/// </summary>
	public class RoutedEventWrapper
	{
		#region Private Members

        private RoutedEvent _routedEvent;

		#endregion //Private Members	
        
		#region RoutedEvent

		/// <summary>
		/// Returns/sets the RoutedEvent reference.
		/// </summary>
		public RoutedEvent RoutedEvent
		{
			get { return this._routedEvent; }
			set { this._routedEvent = value; }
		}

		#endregion //RoutedEvent			
	}

	#endregion //RoutedEventWrapper
}

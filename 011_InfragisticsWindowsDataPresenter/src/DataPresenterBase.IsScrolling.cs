using System.Windows;
using System.Windows.Threading;

namespace Infragistics.Windows.DataPresenter
{
	// The piece of this version's DataPresenterBase that SummaryResultPresenter needs: IsScrolling
	// (as DataPresenterBase.PropertiesAndPublicMethods.cs of this folder has it) with the property
	// and timer it reads, which no copied file declares. The other pieces of this version repeat
	// 002's and stay out of the build.
	public abstract partial class DataPresenterBase
	{
		#region IsScrolling

		private DispatcherTimer _isScrollingTimer;

		internal static readonly DependencyPropertyKey IsScrollingPropertyKey =
			DependencyProperty.RegisterReadOnly("IsScrolling",
			typeof(bool), typeof(DataPresenterBase), new FrameworkPropertyMetadata(KnownBoxes.FalseBox));

		internal static readonly DependencyProperty IsScrollingProperty =
			IsScrollingPropertyKey.DependencyProperty;

		internal bool IsScrolling
		{
			get
			{
				// Scrolling is reported while the timer exists and is still running. A stopped
				// timer means scrolling has settled.
				return _isScrollingTimer != null && _isScrollingTimer.IsEnabled;
			}
		}

		#endregion //IsScrolling
	}
}

/*
 * Exposes a label peer's enabled state, its field and its label presenter.
 */
namespace Infragistics.Windows.Automation.Peers.DataPresenter
{
	internal interface ILabelPeer
	{
		bool IsEnabled( );

		Infragistics.Windows.DataPresenter.Field Field { get; }

		Infragistics.Windows.DataPresenter.LabelPresenter Label { get; }
	}
}

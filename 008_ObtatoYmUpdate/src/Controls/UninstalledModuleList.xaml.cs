/*
 * List of modules not yet installed, whose rows carry UpdateModuleInfo items. Pressing Space
 * toggles the focused row's IsSelected when that item's Checking command accepts the new value.
 * Pressing a row's checkbox makes that row the selected item. Any selection change clears the
 * selection again. Loading selects the first row. A bubbling ModuleSelected routed event is
 * registered and exposed through a standard add/remove wrapper.
 */
namespace Obtato.YmUpdate.Controls
{
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Input;
	using Obtato.YmUpdate.Model;

	/// <summary>
	/// Interaction logic for UninstalledModuleList.xaml
	/// </summary>
	public partial class UninstalledModuleList : UserControl
	{
		private static readonly Obtato.YmUtil.Logger log = new Obtato.YmUtil.Logger();

		public static readonly RoutedEvent ModuleSelectedEvent =
			EventManager.RegisterRoutedEvent(
			"ModuleSelected",
			RoutingStrategy.Bubble,
			typeof(ModuleEventHandler),
			typeof(UninstalledModuleList));

		public UninstalledModuleList()
		{
			InitializeComponent();
		}

		public event ModuleEventHandler ModuleSelected
		{
			add { AddHandler(ModuleSelectedEvent, value); }
			remove { RemoveHandler(ModuleSelectedEvent, value); }
		}

		private void UserControl_Loaded(object sender, RoutedEventArgs e)
		{
			SelectFirst();
		}

		private void OnPreviewKeyDown(object sender, KeyEventArgs e)
		{
			try
			{
				// スペースボタンが押されたら
				if (e.Key == Key.Space)
				{
					var listItem = Keyboard.FocusedElement as ListBoxItem;
					if (null == listItem)
					{
						return;
					}

					var info = listItem.DataContext as Obtato.YmWorkflow.UpdateFireworks.UpdateModuleInfo;
					// CanExecute receives the value IsSelected would change to, so the command
					// judges the new state rather than the current one.
					if ((null != info) && info.Checking.CanExecute(!info.IsSelected))
					{
						info.IsSelected = !info.IsSelected;
					}
				}
			}
			catch
			{
				// An exception while toggling is swallowed and the key press is marked handled, so
				// Space does nothing further.
				e.Handled = true;
			}
		}

		/// <summary>
		/// 選択変更ハンドラ
		/// </summary>
		/// <param name="sender">sender
		/// </param><param name="e">e
		/// </param>
		private void OnSelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			// Setting null clears the visible highlight while leaving each item's own IsSelected
			// flag alone.
			this.list.SelectedItem = null;   // 視覚的に選択状態を解除
		}

		private void CheckingBox_PreviewMouseDown(object sender, MouseButtonEventArgs e)
		{
			var check = sender as CheckBox;
			if (null == check)
			{
				return;
			}

			var info = check.DataContext as Obtato.YmWorkflow.UpdateFireworks.UpdateModuleInfo;
			if (null == info)
			{
				return;
			}

			// This runs in the preview phase, so the row becomes the selected item before the
			// checkbox itself handles the click.
			this.list.SelectedItem = info;
		}

		public void SelectFirst()
		{
			// With no items there is no index 0, so nothing is selected.
			if (list.Items.Count > 0)
			{
				list.SelectedIndex = 0;
			}
		}
	}
}

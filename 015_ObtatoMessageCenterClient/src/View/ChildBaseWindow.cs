/*
 * Base window for child dialogs that marks the owning InformationWindow's view model while the
 * dialog is shown. It sets IsShowSubDialog true after the first render and false again on close.
 */
using System.Windows;

namespace Obtato.MessageCenter.Client.View
{
    public class ChildBaseWindow : Window
    {
        private InformationWindowViewModel OwnerViewModel;

        protected override void OnContentRendered(System.EventArgs e)
        {
            base.OnContentRendered(e);
            var ownerWindow = this.Owner as InformationWindow;
            if (ownerWindow == null) return;
            this.OwnerViewModel = ownerWindow.DataContext as InformationWindowViewModel;
            if (this.OwnerViewModel == null) return;
            this.OwnerViewModel.IsShowSubDialog = true;
        }

        protected override void OnClosed(System.EventArgs e)
        {
            base.OnClosed(e);
            // The cached model stays null when the owner is not an InformationWindow or its
            // DataContext is not an InformationWindowViewModel; in that case closing leaves the
            // flag alone.
            if (this.OwnerViewModel == null) return;
            this.OwnerViewModel.IsShowSubDialog = false;
            this.OwnerViewModel = null;
        }
    }
}

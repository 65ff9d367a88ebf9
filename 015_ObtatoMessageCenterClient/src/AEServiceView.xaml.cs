/*
 * Loads the service page and binds it to the AEServiceViewModel taken from the main window's
 * InformationWindowViewModel; if the main window is not an InformationWindow, the constructor
 * throws.
 */
using System.Windows;
using System.Windows.Controls;

namespace Obtato.MessageCenter.Client
{
    /// <summary>
    /// AEServiceView.xaml の相互作用ロジック
    /// </summary>
    public partial class AEServiceView : Page
    {
        public AEServiceView()
        {
            InitializeComponent();

            InformationWindow mw = Application.Current.MainWindow as InformationWindow;

            this.DataContext = (mw.DataContext as InformationWindowViewModel).AEServiceViewModel;
        }

    }
}

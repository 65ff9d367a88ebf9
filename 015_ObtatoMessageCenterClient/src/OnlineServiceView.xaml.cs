/*
 * Code-behind for the online-service page that binds the page to the online-service view model
 * held by the application's main window.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Automation;
using Forms = System.Windows.Forms;
using System.Windows.Interop;
using System.ServiceModel;

namespace Obtato.MessageCenter.Client
{
    /// <summary>
    /// OnlineServiceView.xaml の相互作用ロジック
    /// </summary>
    public partial class OnlineServiceView : Page
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="OnlineServiceView" /> class.
        /// </summary>
        public OnlineServiceView()
        {
            InitializeComponent();
            // The main window must already be an InformationWindow whose DataContext is an
            // InformationWindowViewModel, or the next line throws.
            InformationWindow window = Application.Current.MainWindow as InformationWindow;
            this.DataContext = ((window.DataContext as InformationWindowViewModel).OnlineServiceViewModel);
        }
    }
}

/*
 * A help list whose hyperlinks open in the system's default browser instead of inside the
 * application.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using Obtato.MessageCenter.Client.Log;
using Obtato.MessageCenter.Client.Properties;

namespace Obtato.MessageCenter.Client.Controls.InfoFaq
{
    /// <summary>
    /// InfoFaqListView.xaml の相互作用ロジック
    /// </summary>
    public partial class InfoFaqListView : Grid
    {
        public InfoFaqListView()
        {
            InitializeComponent();
        }

        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            try
            {
                // Starts the absolute URI as a process so the shell opens it with the default
                // handler; the returned Process, which may be null, is disposed at once because
                // nothing else needs it.
                using (System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(e.Uri.AbsoluteUri)))
                {
                }
                e.Handled = true;
            }
            catch (Exception ex)
            {
                // When the start fails, the error is logged and the event stays unhandled.
                Logger.Instance.Error(new MaintenanceCode(61405, 2000), Properties.Resources.L61405_2000, ex);
            }
        }
    }
}

/*
 * Shows a module description with an optional link. Description and DescriptionUrl are dependency
 * properties, and a change to either rebuilds the text block, so the content stays current
 * whichever is set last. The link is added only for a well-formed absolute URL. Clicking it opens
 * the address through the system shell, and failures there are logged rather than thrown.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Navigation;
using Obtato.IxroTo.BizLogic.OnlineUpdate;
using Obtato.IxroTo.Log;
using Obtato.YmUtil;

namespace Obtato.YmUpdate.Controls
{
    public partial class OUModuleDescriptionTextBlock : UserControl
    {
        private static readonly Logger log = new Logger();

        /// <summary>
        /// The change callbacks call UpdateContent on the owning instance; the default values do
        /// not trigger them, so content is built only once a property is set.
        /// </summary>
        public static readonly DependencyProperty DescriptionProperty = DependencyProperty.Register("Description", typeof(string), typeof(OUModuleDescriptionTextBlock), new PropertyMetadata(new PropertyChangedCallback(OnDescriptionChanged)));
        public static readonly DependencyProperty DescriptionUrlProperty = DependencyProperty.Register("DescriptionUrl", typeof(string), typeof(OUModuleDescriptionTextBlock), new PropertyMetadata(new PropertyChangedCallback(OnDescriptionUrlChanged)));

        public OUModuleDescriptionTextBlock()
        {
            this.InitializeComponent();
        }

        public string DescriptionUrl
        {
            get { return (string)this.GetValue(DescriptionUrlProperty); }
            set { this.SetValue(DescriptionUrlProperty, value); }
        }

        public string Description
        {
            get { return (string)this.GetValue(DescriptionProperty); }
            set { this.SetValue(DescriptionProperty, value); }
        }

        private static void OnDescriptionChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            var p = obj as OUModuleDescriptionTextBlock;
            if (p != null)
            {
                p.UpdateContent();
            }
        }

        private static void OnDescriptionUrlChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            var p = obj as OUModuleDescriptionTextBlock;
            if (p != null)
            {
                p.UpdateContent();
            }
        }

        /// <summary>
        /// Rebuilds from scratch each time, so earlier text and links are removed. Example:
        /// Description "Fix" with an absolute URL yields "Fix", a space and a link with the fixed
        /// label; a relative or malformed URL yields only "Fix", and a null Description gives an
        /// empty run.
        /// </summary>
        private void UpdateContent()
        {
            tb.Inlines.Clear();
            tb.Inlines.Add(new Run(Description));
            if (Uri.IsWellFormedUriString(DescriptionUrl, UriKind.Absolute) && !string.IsNullOrEmpty(DescriptionUrl))
            {
                tb.Inlines.Add(" ");

                var hyperlink = new Hyperlink(new Run("詳細"));
                hyperlink.NavigateUri = new Uri(DescriptionUrl);
                // A Hyperlink outside a navigation host does not navigate by itself, so this
                // handler, attached to each new link, starts the process.
                hyperlink.RequestNavigate += Hyperlink_RequestNavigate;
                tb.Inlines.Add(hyperlink);
            }
        }

        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            // ProcessStartInfo with just a file name opens the URI through the shell's default
            // handler; any failure is logged as a system error and swallowed so the UI keeps
            // running.
            try
            {
                if (e.Uri != null && !string.IsNullOrEmpty(e.Uri.ToString()))
                {
                    var info = new ProcessStartInfo(e.Uri.ToString());
                    Process.Start(info);
                }
            }
            catch (Exception ex)
            {
                log.Fatal(new MaintenanceCode(30000), "システムエラーが発生しました。", ex);
            }
        }
    }
}

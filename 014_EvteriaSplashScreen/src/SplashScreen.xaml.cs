namespace Evteria.SplashScreen
{
    using System.Windows;

    /// <summary>
    /// The splash window that Splasher shows: product info and a message.
    /// </summary>
    public partial class SplashScreen : Window
    {
        public SplashScreen()
        {
            InitializeComponent();
        }
    }
}

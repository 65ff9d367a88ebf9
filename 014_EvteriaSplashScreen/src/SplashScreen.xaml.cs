namespace Evteria.SplashScreen
{
    using System.Windows;

    /// <summary>
    /// Splasher が表示するスプラッシュ画面。製品情報とメッセージを表示する。
    /// </summary>
    public partial class SplashScreen : Window
    {
        public SplashScreen()
        {
            InitializeComponent();
        }
    }
}

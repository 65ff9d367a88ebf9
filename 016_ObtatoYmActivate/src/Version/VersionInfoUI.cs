using System.Windows;
using System.Windows.Controls;
using Obtato.IxroTo.BizLogic.ProductApp;

namespace Obtato.YmActivate.Version
{
    /// <summary>
    /// 製品と追加モジュールのバージョン情報を表示するウィンドウです。
    /// </summary>
    public class VersionInfoUI : Window
    {
        /// <param name="productInfo">製品情報</param>
        /// <param name="args">追加モジュールのパス(; 区切り)</param>
        public VersionInfoUI(ProductInfo productInfo, string args)
        {
            Title = productInfo.Caption;
            SizeToContent = SizeToContent.WidthAndHeight;
            ResizeMode = ResizeMode.NoResize;
            ShowInTaskbar = false;
            // CenterOwner only centres the window when the caller sets Owner before showing it.
            WindowStartupLocation = WindowStartupLocation.CenterOwner;

            var panel = new StackPanel { Margin = new Thickness(12) };
            var list = new System.Collections.Generic.List<ProductVersionInfo>();
            list.Add(new ProductVersionInfo(productInfo.ModulePath));
            // GetProductVersionInfoList splits args on ';', and its entries follow the product's
            // own entry in display order.
            list.AddRange(ProductVersionInfo.GetProductVersionInfoList(args, ';'));
            foreach (var info in list)
            {
                panel.Children.Add(new TextBlock { Text = info.Name, FontWeight = FontWeights.Bold, Margin = new Thickness(0, 6, 0, 0) });
                panel.Children.Add(new TextBlock { Text = info.Version });
                panel.Children.Add(new TextBlock { Text = info.Copyright });
            }
            // Because the button is both IsDefault and IsCancel, Enter and Esc both trigger it,
            // and either one closes the window.
            var ok = new Button { Content = "OK", IsDefault = true, IsCancel = true, MinWidth = 80, HorizontalAlignment = HorizontalAlignment.Right, Margin = new Thickness(0, 12, 0, 0) };
            ok.Click += (s, e) => Close();
            panel.Children.Add(ok);
            Content = panel;
        }
    }
}

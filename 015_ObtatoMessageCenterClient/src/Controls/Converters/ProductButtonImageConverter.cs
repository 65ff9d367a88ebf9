namespace Obtato.MessageCenter.Client.Controls.Converters
{
    public class ProductButtonImageConverter : System.Windows.Data.IValueConverter
    {
    }
}

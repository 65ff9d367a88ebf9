namespace Obtato.MessageCenter.Client.Controls.Converters
{
    public class ManualButtonVisibilityConverter : System.Windows.Data.IValueConverter
    {
    }
}

namespace Obtato.MessageCenter.Client.Controls.Converters
{
    public class BackupToolButtonVisibilityConverter : System.Windows.Data.IValueConverter
    {
    }
}

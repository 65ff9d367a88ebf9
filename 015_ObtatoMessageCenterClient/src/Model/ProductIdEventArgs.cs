namespace Obtato.MessageCenter.Client.Model
{
    public class ProductIdEventArgs : System.EventArgs
    {
    }
}

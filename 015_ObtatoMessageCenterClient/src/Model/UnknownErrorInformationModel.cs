/*
 * An empty subclass; only its type carries meaning.
 */
namespace Obtato.MessageCenter.Client.Model
{
    public class UnknownErrorInformationModel : ObtatoInformationModel
    {
    }
}

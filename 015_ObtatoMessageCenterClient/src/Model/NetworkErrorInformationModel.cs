/*
 * An empty subclass whose type alone marks this information case for callers.
 */
namespace Obtato.MessageCenter.Client.Model
{
    public class NetworkErrorInformationModel : ObtatoInformationModel
    {
    }
}

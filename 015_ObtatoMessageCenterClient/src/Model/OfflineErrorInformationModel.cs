/*
 * A member-less subclass; its type alone marks this case.
 */
namespace Obtato.MessageCenter.Client.Model
{
    public class OfflineErrorInformationModel : ObtatoInformationModel
    {
    }
}

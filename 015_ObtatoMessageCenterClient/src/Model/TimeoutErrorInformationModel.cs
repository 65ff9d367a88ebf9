/*
 * Marks this case by type only, with no members.
 */
namespace Obtato.MessageCenter.Client.Model
{
    public class TimeoutErrorInformationModel : ObtatoInformationModel
    {
    }
}

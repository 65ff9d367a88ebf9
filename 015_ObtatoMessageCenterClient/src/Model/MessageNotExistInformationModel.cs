/*
 * Adds nothing to its base; the type alone tells callers which case applies.
 */
namespace Obtato.MessageCenter.Client.Model
{
    public class MessageNotExistInformationModel : ObtatoInformationModel
    {
    }
}

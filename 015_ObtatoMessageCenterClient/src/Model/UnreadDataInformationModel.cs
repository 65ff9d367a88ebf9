/*
 * Carries no data; callers branch on the type itself.
 */
namespace Obtato.MessageCenter.Client.Model
{
    public class UnreadDataInformationModel : ObtatoInformationModel
    {
    }
}

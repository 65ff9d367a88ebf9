/*
 * Declares no members; callers tell this case apart by its type.
 */
namespace Obtato.MessageCenter.Client.Model
{
    public class NoProductInstalledInformationModel : ObtatoInformationModel
    {
    }
}

/*
 * Empty base type that the information messages derive from.
 */
namespace Obtato.MessageCenter.Client.Model
{
    /// <summary>
    /// お知らせ情報コレクションModel
    /// </summary>
    public class ObtatoInformationModel
    {
        public ObtatoInformationModel()
        {
        }
    }
}

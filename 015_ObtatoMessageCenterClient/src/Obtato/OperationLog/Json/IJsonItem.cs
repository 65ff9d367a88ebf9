using System.Xml;

namespace Obtato.OperationLog.Json
{
    /// <summary>
    /// JSON に書き出す値
    /// </summary>
    interface IJsonItem
    {
        void WriteJson(XmlDictionaryWriter writer);
    }
}

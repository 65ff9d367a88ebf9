/*
 * Writes a list of JSON items as a JSON array through the XML-based JSON writer, wrapping each
 * child in an item element and letting the child write its own type and content.
 */
using System.Collections.Generic;
using System.Xml;

namespace Obtato.OperationLog.Json
{
    /// <summary>
    /// 配列タイプのオブジェクト
    /// </summary>
    class ArrayValue : IJsonItem
    {
        /// <summary>
        /// コレクションプロパティ
        /// </summary>
        public ICollection<IJsonItem> Collection { get; set; }

        /// <summary>
        /// JSON出力
        /// </summary>
        /// <param name="writer">JSON出力先</param>
        public void WriteJson(XmlDictionaryWriter writer)
        {
            // This is written as an attribute, so the caller must already have opened the element
            // for this array. Collection must be set before this call.
            writer.WriteAttributeString("type", "array");
            foreach (IJsonItem item in Collection)
            {
                writer.WriteStartElement("item");
                item.WriteJson(writer);
                writer.WriteEndElement();
            }
        }
    }
}

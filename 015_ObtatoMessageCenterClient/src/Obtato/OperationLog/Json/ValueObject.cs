/*
 * Writes one scalar as JSON, choosing string for string values and number for every other value,
 * including null and bool.
 */
using System.Xml;

namespace Obtato.OperationLog.Json
{
    /// <summary>
    /// JSON値情報のみのオブジェクト
    /// </summary>
    class ValueObject : IJsonItem
    {
        /// <summary>
        /// JSON値情報
        /// </summary>
        public object Value { get; set; }

        /// <summary>
        /// JSON出力
        /// </summary>
        /// <param name="writer">JSON出力先</param>
        public void WriteJson(XmlDictionaryWriter writer)
        {
            if (Value is string)
            {
                writer.WriteAttributeString("type", "string");
            }
            else
            {
                writer.WriteAttributeString("type", "number");
            }

            // A null Value is still marked as number and written as the text null, so this branch
            // and the type chosen above work together.
            if (null == Value)
            {
                writer.WriteValue("null");
            }
            else
            {
                writer.WriteValue(Value);
            }
        }
    }
}

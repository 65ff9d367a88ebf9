using System.Collections.Generic;

namespace Obtato.MessageCenter.Client.Model
{
    /// <summary>
    /// データから作成するメッセージコレクション
    /// </summary>
    public class DataMessage : Dictionary<string, DataMessageDetailList>
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public DataMessage()
        {
        }
    }
}

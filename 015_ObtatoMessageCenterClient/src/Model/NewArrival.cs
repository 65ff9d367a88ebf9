/*
 * Counts, balloon text and icon for one new-arrival notice. These are plain settable values with
 * no checks between them.
 */
namespace Obtato.MessageCenter.Client.Model
{
    using System.Windows.Forms;

    /// <summary>
    /// 新着のお知らせ（タスクアイコンのバルーンで知らせる内容）
    /// </summary>
    public class NewArrival
    {
        public int TotalInfoCount { get; set; }

        public int ImportantInfoCount { get; set; }

        public string BalloonMessage { get; set; }

        public ToolTipIcon Icon { get; set; }
    }
}

/*
 * Holds the year-end month and day picked in the initial setup dialog, with the value lists for
 * its two pickers.
 */
namespace Obtato.MessageCenter.Client.ViewModel.OpenData
{
    using System.Linq;

    /// <summary>
    /// 初期設定（決算日の入力）のダイアログ
    /// </summary>
    public class InstallWizardDialogViewModel : ViewModelBase
    {
        /// <summary>
        /// Starts at March 31.
        /// </summary>
        public InstallWizardDialogViewModel()
        {
            this.SelectedMonth = 3;
            this.SelectedDay = 31;
        }

        /// <summary>
        /// Builds a new array on each get.
        /// </summary>
        public int[] Months
        {
            get { return Enumerable.Range(1, 12).ToArray(); }
        }

        /// <summary>
        /// Always lists 1 to 31 whatever month is selected.
        /// </summary>
        public int[] Days
        {
            get { return Enumerable.Range(1, 31).ToArray(); }
        }

        /// <summary>
        /// 決算月
        /// </summary>
        public int SelectedMonth { get; set; }

        /// <summary>
        /// 決算日
        /// </summary>
        public int SelectedDay { get; set; }
    }
}

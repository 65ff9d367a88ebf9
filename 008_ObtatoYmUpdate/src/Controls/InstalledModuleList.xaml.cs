/*
 * Code-behind for a user control whose content is defined entirely in its markup.
 */
using System.Windows.Controls;

namespace Obtato.YmUpdate.Controls
{
    public partial class InstalledModuleList : UserControl
    {
        public InstalledModuleList()
        {
            this.InitializeComponent();
        }
    }
}

/*
 * WinForms user control whose designer part fills it with a docked ElementHost.
 */
using System.Windows.Forms;

namespace Ixtevo.Objectif.Components.WordComponent.WordDocumentAddIn
{
    public partial class PaneManagerHost : UserControl
    {
        public PaneManagerHost()
        {
            InitializeComponent();
        }
    }
}

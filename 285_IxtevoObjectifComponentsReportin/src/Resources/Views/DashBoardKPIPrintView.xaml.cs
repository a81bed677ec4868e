/*
 * Code-behind for the dashboard KPI print view; it only loads the control's XAML content.
 */
using System.Windows.Controls;

namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingXaml.Resources.Views
{
    public partial class DashBoardKPIPrintView : UserControl
    {
        public DashBoardKPIPrintView()
        {
            InitializeComponent();
        }
    }
}

/*
 * Code-behind for the dashboard chart print view; it only loads the control's XAML content.
 */
using System.Windows.Controls;

namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingXaml.Resources.Views
{
    public partial class DashBoardChartPrintView : UserControl
    {
        public DashBoardChartPrintView()
        {
            InitializeComponent();
        }
    }
}

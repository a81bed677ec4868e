/*
 * Code-behind for the dashboard window; it only loads the window's XAML-defined content.
 */
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiControls;

using System.Windows;

namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingXaml.Dialogs
{
    public partial class DashBoardWindow
    {
        public DashBoardWindow()
        {
            InitializeComponent();
        }
    }
}

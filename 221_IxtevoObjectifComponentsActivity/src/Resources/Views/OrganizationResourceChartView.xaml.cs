/*
 * Code-behind for the organization resource chart view; its constructor only loads the content
 * declared in XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityXaml.Resources.Views
{
    public partial class OrganizationResourceChartView : ContentControl
    {
        public OrganizationResourceChartView()
        {
            InitializeComponent();
        }
    }
}

/*
 * Code-behind for a hierarchical query grid user control; the constructor only loads its XAML.
 */
namespace Ixtevo.Objectif.Components.QueryComponent.QueryXaml.Resources.Views
{
    using System.Windows.Controls;

    public partial class DynamicHierarchicalQueryGridView : UserControl
    {
        public DynamicHierarchicalQueryGridView()
        {
            this.InitializeComponent();
        }
    }
}

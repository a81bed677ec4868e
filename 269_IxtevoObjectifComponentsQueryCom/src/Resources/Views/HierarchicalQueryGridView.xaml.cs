/*
 * Code-behind for a hierarchical query grid content control; the constructor only loads its XAML.
 */
namespace Ixtevo.Objectif.Components.QueryComponent.QueryXaml.Resources.Views
{
    using System.Windows.Controls;

    public partial class HierarchicalQueryGridView : ContentControl
    {
        public HierarchicalQueryGridView()
        {
            this.InitializeComponent();
        }
    }
}

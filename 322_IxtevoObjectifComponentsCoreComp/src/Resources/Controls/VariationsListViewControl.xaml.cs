/*
 * Code-behind whose constructor does nothing but load the markup via InitializeComponent.
 */
using System.Windows.Controls;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Resources.Controls
{
    public partial class VariationsListViewControl : UserControl
    {
        public VariationsListViewControl()
        {
            InitializeComponent();
        }
    }
}

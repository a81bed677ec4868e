/*
 * Code-behind that only loads the control's markup through InitializeComponent in its constructor.
 */
using System.Windows.Controls;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Resources.Controls
{
    public partial class VariationConfigurationListViewControl : UserControl
    {
        public VariationConfigurationListViewControl()
        {
            InitializeComponent();
        }
    }
}

/*
 * Code-behind for a user control that only loads its markup; it declares no properties, and its
 * template override just calls the base implementation.
 */
using System.Windows;
using System.Windows.Controls;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Controls
{
    /// <summary>
    /// Interaction logic for ElementAccessHistoryControl.xaml
    /// </summary>
    public partial class ElementAccessHistoryControl : UserControl
    {
        public ElementAccessHistoryControl()
        {
            InitializeComponent();
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
        }
    }
}

/*
 * Code-behind adding no behavior; its constructor only runs InitializeComponent so the control's
 * markup is loaded.
 */
using System.Windows.Controls;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Resources.Controls
{
    /// <summary>
    /// Interaction logic for ElementHistoryWithStateListViewControl.xaml
    /// </summary>
    public partial class ElementHistoryWithStateListViewControl : UserControl
    {
        public ElementHistoryWithStateListViewControl()
        {
            InitializeComponent();
        }
    }
}

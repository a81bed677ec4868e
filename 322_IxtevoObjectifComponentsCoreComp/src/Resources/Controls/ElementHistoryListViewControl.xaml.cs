/*
 * Code-behind with no logic of its own; the constructor only calls InitializeComponent to load the
 * control's markup.
 */
using System.Windows.Controls;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Resources.Controls
{
    /// <summary>
    /// Interaction logic for ElementHistoryListViewControl.xaml
    /// </summary>
    public partial class ElementHistoryListViewControl : UserControl
    {
        public ElementHistoryListViewControl()
        {
            InitializeComponent();
        }
    }
}

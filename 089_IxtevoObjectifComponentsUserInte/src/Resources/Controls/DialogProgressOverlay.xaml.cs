/*
 * Code-behind for a XAML-defined user control; the constructor only loads the markup through the
 * generated InitializeComponent.
 */
using System.Windows.Controls;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Resources.Controls
{
    /// <summary>
    /// Interaction logic for DialogProgressOverlay.xaml
    /// </summary>
    public partial class DialogProgressOverlay : UserControl
    {
        public DialogProgressOverlay()
        {
            InitializeComponent();
        }
    }
}

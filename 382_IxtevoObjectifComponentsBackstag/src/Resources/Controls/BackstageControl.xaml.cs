/*
 * Backstage user control whose behaviour lives entirely in its XAML. The code-behind only loads
 * that markup.
 */
using System.Windows;
using System.Windows.Controls;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore;
using Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Resources;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiControls;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageXaml.Resources.Controls
{
    /// <summary>
    /// Interaction logic for BackstageControl.xaml
    /// </summary>
    public partial class BackstageControl : UserControl
    {
        #region CONSTRUCTOR

        public BackstageControl()
        {
            // Loads the control's XAML-defined content.
            this.InitializeComponent();
        }

        #endregion
    }
}

/*
 * Moves keyboard focus in the navigation bar view in response to the mouse. Releasing the right
 * button over a view group item focuses a Button found in that item's visual tree. A mouse press
 * on a content pane container focuses the container itself.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;

using Ixtevo.RiaFramework.RiaViewModel;


using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Resources.Controls;

namespace Ixtevo.Objectif.Components.InStepWorkspaceComponent.InStepWorkspaceXaml.Resources.Views
{
    public partial class NavigationBarView
    {
        public NavigationBarView()
        {
            this.InitializeComponent();
        }
        
        #region Private Methods

        private void ViewGroupItemMouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            FrameworkElement pc = sender as FrameworkElement;
            if (pc == null)
            {
                return;
            }
            // If the item's visual tree holds no Button, focus stays where it was.
            Button button = UiHelper.FindVisualChild<Button>(pc);
            if (button == null)
            {
                return;
            }
            button.Focus();
        }

        #endregion

        #region Events

        /// <summary>
        /// Focus succeeds only on a focusable element; otherwise the call returns false and focus
        /// is unchanged.
        /// </summary>
        private void ContentPaneContainer_MouseDown(object sender, MouseButtonEventArgs e)
        {
            FrameworkElement fe = sender as FrameworkElement;
            if (fe != null)
            {
                fe.Focus();
            }
        }

        #endregion
    }
}

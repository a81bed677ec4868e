/*
 * Attaches to a ContentPaneContainer and clears the selected records of the ElementTreeGrid that
 * UiHelper.FindChild returns for it whenever the container gets a mouse press without Ctrl or
 * Shift held. The handler is hooked in OnAttached and removed in OnDetaching.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interactivity;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Resources.Controls;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Behaviors
{
    public class BrowserViewBehavior : Behavior<ContentPaneContainer>
    {
        protected override void OnAttached()
        {
            base.OnAttached();
            AssociatedObject.MouseDown += OnMouseDown;
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
            AssociatedObject.MouseDown -= OnMouseDown;
        }

        private void OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            var withCtrl = Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl);
            var withShift = Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift);
            // A press with either Ctrl or Shift held leaves the selection untouched.
            if (withCtrl || withShift) { return; }

            if (sender is DependencyObject obj)
            {
                var treeGrid = UiHelper.FindChild<ElementTreeGrid>(obj);
                // If no tree grid is found, there is nothing to clear.
                if (treeGrid is null) { return; }
                // The null-conditional chain makes a missing selection or record list a no-op.
                treeGrid.SelectedItems?.Records?.Clear();
            }
        }
    }
}

/*
 * Marks Enter key presses inside a ListView as handled during the tunnelling preview, so neither
 * the ListView nor the elements inside it receive them. A key that comes from a ComboBoxItem is
 * the exception.
 */
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interactivity;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Behaviors
{
    public class ListViewNavigationBehavior : Behavior<ListView>
    {
        protected override void OnAttached()
        {
            base.OnAttached();
            AssociatedObject.PreviewKeyDown += OnListViewPreviewKeyDown;
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
            AssociatedObject.PreviewKeyDown -= OnListViewPreviewKeyDown;
        }

        private void OnListViewPreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (AssociatedObject == null)
            {
                return;
            }
            if (e.OriginalSource is ComboBoxItem)
            {
                return; //ENTER makes sense for a combobox
            }
            // All other keys pass through unchanged.
            if (e.Key == Key.Return)
            {
                e.Handled = true;
            }
        }
    }
}

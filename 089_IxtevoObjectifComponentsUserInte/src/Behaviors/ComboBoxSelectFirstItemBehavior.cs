/*
 * Keeps a ComboBox from staying without a selection: whenever its item collection changes and it
 * has items, the first item is selected unless a selection is already present. A null
 * SelectedValue, or a long SelectedValue of 0, counts as no selection.
 */
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Interactivity;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Behaviors
{
    public class ComboBoxSelectFirstItemBehavior : Behavior<ComboBox>
    {
        protected override void OnAttached()
        {
            base.OnAttached();

            ((INotifyCollectionChanged)AssociatedObject.Items).CollectionChanged += HandleCollectionChanged;
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();

            ((INotifyCollectionChanged)AssociatedObject.Items).CollectionChanged -= HandleCollectionChanged;
        }

        private void HandleCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (AssociatedObject.Items.Count < 1)
                return;

            // Example: a SelectedValue of 5L returns here and keeps the selection, while 0L falls
            // through to select the first item.
            if (AssociatedObject.SelectedValue is long && (long)AssociatedObject.SelectedValue != 0)
                return;

            if (!(AssociatedObject.SelectedValue is long) && AssociatedObject.SelectedValue != null)
                return;

            AssociatedObject.SelectedItem = AssociatedObject.Items.Cast<object>().First();
        }
    }
}

/*
 * Each time the ListView's item container generator changes status while an item is selected,
 * queues a step that focuses that item's container. A TextBox found inside it by
 * UiHelper.FindChild gets focus with the caret after its text; otherwise the item itself is
 * focused.
 */
using System;
using System.Windows.Controls;
using System.Windows.Interactivity;
using System.Windows.Threading;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Behaviors
{
    public class ListViewFocusSelectedElementBehavior : Behavior<ListView>
    {
        protected override void OnAttached()
        {
            base.OnAttached();
            AssociatedObject.ItemContainerGenerator.StatusChanged += OnItemContainerGeneratorStatusChanged;
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
            AssociatedObject.ItemContainerGenerator.StatusChanged -= OnItemContainerGeneratorStatusChanged;
        }

        private void OnItemContainerGeneratorStatusChanged(object sender, EventArgs e)
        {
            var listView = AssociatedObject;
            if (listView == null)
            {
                return;
            }
            if (listView.Items.Count == 0)
            {
                return;
            }
            // The index is read now but used later; if no container exists for it then,
            // ContainerFromIndex gives null and nothing is focused.
            int index = listView.SelectedIndex;
            if (index < 0)
            {
                return;
            }
            Action action = () =>
            {
                var listViewItem = listView.ItemContainerGenerator.ContainerFromIndex(index) as ListViewItem;
                if (listViewItem == null)
                {
                    return;
                }
                var textBox = UiHelper.FindChild<TextBox>(listViewItem);
                if (textBox != null)
                {
                    textBox.Focus();
                    textBox.CaretIndex = textBox.Text.Length;
                }
                else
                {
                    listViewItem.Focus();
                }
            };
            // Background priority runs the step after higher-priority dispatcher work such as
            // layout and rendering.
            Dispatcher.BeginInvoke(DispatcherPriority.Background, action);
        }
    }
}

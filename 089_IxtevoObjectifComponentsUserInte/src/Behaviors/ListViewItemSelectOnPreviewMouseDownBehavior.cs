/*
 * Defines an attached IsActive property. When it is set on a ListViewItem, a mouse press selects
 * that item in the preview phase, before controls inside the item handle the press. Setting it to
 * true subscribes to PreviewMouseDown and setting it to false unsubscribes; on any other element
 * type it does nothing. Selection changes only in single-selection ListViews, where the item's
 * container index becomes the SelectedIndex.
 */
using System;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Behaviors
{
    public class ListViewItemSelectOnPreviewMouseDownBehavior
    {
        public static bool GetIsActive(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsActiveProperty);
        }

        public static void SetIsActive(DependencyObject obj, bool value)
        {
            obj.SetValue(IsActiveProperty, value);
        }

        // Using a DependencyProperty as the backing store for IsActive.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty IsActiveProperty =
            DependencyProperty.RegisterAttached("IsActive", typeof(bool), typeof(ListViewItemSelectOnPreviewMouseDownBehavior), new PropertyMetadata(false, OnIsActiveChanged));

        private static void OnIsActiveChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            ListViewItem listViewItem = sender as ListViewItem;
            if (listViewItem == null)
                return;

            if(!(e.NewValue is bool))
                return;

            if ((bool)e.NewValue)
            {
                listViewItem.PreviewMouseDown += ListViewItemOnPreviewMouseDown;
            }
            else
            {
                listViewItem.PreviewMouseDown -= ListViewItemOnPreviewMouseDown;
            }
        }

        private static void ListViewItemOnPreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            ListViewItem listViewItem = sender as ListViewItem;
            if (listViewItem == null)
                return;

            // If no ListView is found above the item, the press is left untouched.
            ListView listView = UiHelper.TryFindParent<ListView>(listViewItem);

            if (listView == null)
                return;

            if (listView.SelectionMode == SelectionMode.Single)
            {
                // IndexFromContainer gives -1 when the item is not a container of this ListView,
                // and setting SelectedIndex to -1 clears the selection.
                int index = listView.ItemContainerGenerator.IndexFromContainer(listViewItem);

                // An exception from the selection change is swallowed, and e.Handled stays false,
                // so the press still reaches the item's content either way.
                try
                {
                    listView.SelectedIndex = index;
                }
                catch (Exception ex)
                {
                    // Do nothing
                }
            }
        }
    }
}

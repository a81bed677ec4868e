/*
 * Sizes the backlog tree view to fit its content instead of scrolling. On load, the tree view's
 * Height is bound to the ActualHeight of an inner StackPanel plus the tree view's vertical padding
 * and border, through a small adding converter, so the tree view follows its items as they change.
 */
using System;
using System.Collections.Specialized;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore;


namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageXaml.Resources.Views
{
    public partial class CreateValueStreamsDialogBacklogAssignmentView
    {
        /// <summary>
        /// Runs on every Loaded event of the tree view; the sender is cast straight to TreeView, so
        /// any other sender throws.
        /// </summary>
        private void ValueStreamBacklogsTreeView_Loaded(object sender, RoutedEventArgs e)
        {
            var attachedControls = ((TreeView) sender);

            // Don't show scrollbar, resize TreeView to fit all its children:
            BindTreeViewHeightToContainedItems(attachedControls);
        }

        private void BindTreeViewHeightToContainedItems(TreeView treeView)
        {
            var contentChangeNotification = (INotifyCollectionChanged) treeView.ItemsSource;
            var innerContentPresenter = treeView.FindChild<StackPanel>();
            // Top alignment keeps the panel at its content height; stretched, its ActualHeight
            // would follow the height the binding gives the tree view instead of the items.
            innerContentPresenter.VerticalAlignment = VerticalAlignment.Top;

            var heightBinding = new Binding
            {
                Path = new PropertyPath(FrameworkElement.ActualHeightProperty),
                Source = innerContentPresenter,
                Converter = new AddConverter(),
                ConverterParameter = treeView.Padding.Top + treeView.Padding.Bottom + 2 // (TreeView border)
            };
            BindingOperations.SetBinding(treeView, FrameworkElement.HeightProperty, heightBinding);
        }

        private class AddConverter : IValueConverter
        {
            [SuppressMessage("ReSharper", "PossibleNullReferenceException")]
            public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
            {
                // Both the value and the parameter must already be doubles; the sum becomes the
                // tree view's Height.
                return (double) value + (double) parameter;
            }

            /// <summary>
            /// Values only flow from the panel to the tree view, so converting back is not
            /// supported.
            /// </summary>
            public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
            {
                throw new NotSupportedException();
            }
        }
    }
}

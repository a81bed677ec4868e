/*
 * Computes a left margin that pushes a tree view item's command buttons toward the right edge of
 * the enclosing TreeView. The multi-binding must supply exactly four values: a Visibility, two
 * button widths as doubles and the item element itself. A missing or mistyped value, a first
 * button that is not visible, or a missing TreeView or ScrollViewer each yield a zero Thickness.
 * Otherwise the margin is the tree's width minus both widths and a fixed allowance, plus the
 * horizontal scroll offset when the scroll bar shows.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiControls.Controls;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageXaml.Resources.Converters {
    public class ProjectUsersTreeViewItemCommandButtonsGridMarginConverter : IMultiValueConverter {
        public static ProjectUsersTreeViewItemCommandButtonsGridMarginConverter Instance = new ProjectUsersTreeViewItemCommandButtonsGridMarginConverter();

        /// <summary>
        /// Fixed space subtracted on top of the two measured button widths.
        /// </summary>
        private const double CommandButtonsControlMargin = 42;

        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture) {
            if (values == null || values.Length != 4) {
                return new Thickness(0, 0, 0, 0);
            }

            object valueToConvert = values[0];
            Visibility iscr21CommandButtonVisible;
            // Any first value other than Visibility.Visible, including Hidden and Collapsed, gives
            // a zero margin.
            if (valueToConvert is Visibility) {
                iscr21CommandButtonVisible = (Visibility) valueToConvert;
                if (iscr21CommandButtonVisible != Visibility.Visible) {
                    return new Thickness(0, 0, 0, 0);
                }
            }
            else {
                return new Thickness(0, 0, 0, 0);
            }

            double isn2CommandButtonActualWidth;
            valueToConvert = values[1];
            if (valueToConvert is double) {
                isn2CommandButtonActualWidth = (double) valueToConvert;
            }
            else {
                return new Thickness(0, 0, 0, 0);
            }

            double upgradeToISN2CommandButtonActualWidth;
            valueToConvert = values[2];
            if (valueToConvert is double) {
                upgradeToISN2CommandButtonActualWidth = (double) valueToConvert;
            }
            else {
                return new Thickness(0, 0, 0, 0);
            }

            var treeViewItem = values[3] as FrameworkElement;
            if (treeViewItem == null) {
                return new Thickness(0, 0, 0, 0);
            }

            // Walks up from the item element to the nearest TreeView ancestor.
            var treeView = VisualHelper.FindAncestor<TreeView>(treeViewItem);
            if (treeView == null) {
                return new Thickness(0, 0, 0, 0);
            }

            var scrollViewer = this.FindScrollViewer(treeView);
            if (scrollViewer == null) {
                return new Thickness(0, 0, 0, 0);
            }

            // Example: tree width 600 and button widths 80 and 120 with no horizontal scroll bar
            // give 600 - 80 - 120 - 42 = 358. With a visible scroll bar at offset 50, the result
            // becomes 408, so the margin follows the scrolled content.
            double marginLeft = ((scrollViewer.ComputedHorizontalScrollBarVisibility == Visibility.Visible) ?
                                     scrollViewer.ContentHorizontalOffset : 0)
                                + treeView.ActualWidth
                                - isn2CommandButtonActualWidth
                                - upgradeToISN2CommandButtonActualWidth
                                - CommandButtonsControlMargin;
            return new Thickness(marginLeft, 0, 0, 0);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture) {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Depth-first search of the visual tree. Returns the element itself if it is a
        /// ScrollViewer, otherwise the first ScrollViewer found among its descendants in child
        /// order, or null if there is none.
        /// </summary>
        private ScrollViewer FindScrollViewer(DependencyObject parent) {
            var result = parent as ScrollViewer;
            if (result != null) {
                return result;
            }

            int childCount = VisualTreeHelper.GetChildrenCount(parent);
            for (int i = 0; i < childCount; i++) {
                var child = VisualTreeHelper.GetChild(parent, i);
                result = FindScrollViewer(child);
                if (result != null) {
                    return result;
                }
            }

            return null;
        }
    }
}

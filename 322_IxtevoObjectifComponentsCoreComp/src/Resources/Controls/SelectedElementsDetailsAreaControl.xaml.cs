/*
 * Shrinks and restores row 1 of an enclosing element tagged "VIEWPORT_CONTAINER", which must be a
 * Grid, as the details expander collapses or expands, or as its data context becomes null or
 * non-null. On collapse or a null context, the row's current height is saved in
 * previousExpandLength and the row is set to Auto. On expand or a new context, the saved height is
 * restored. GetContainerGrid finds that grid by walking up the logical tree, falling back to the
 * visual tree where no logical parent exists.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Resources.Controls
{
    public partial class SelectedElementsDetailsAreaControl : UserControl
    {
        /// <summary>
        /// Row height saved at the last collapse. Until first saved it holds default(GridLength),
        /// which an early expand would apply.
        /// </summary>
        private GridLength previousExpandLength;

        public SelectedElementsDetailsAreaControl()
        {
            InitializeComponent();
        }

        private void SelectedElementsDetailsAreaExpander_Expanded(object sender, RoutedEventArgs e)
        {
            // OriginalSource is used because Expanded is a routed event. The handler requires a
            // tagged Grid ancestor with at least two rows.
            Grid containerGrid = GetContainerGrid(e.OriginalSource as FrameworkElement) as Grid;
            containerGrid.RowDefinitions[1].Height = previousExpandLength;
        }

        private void SelectedElementsDetailsAreaExpander_Collapsed(object sender, RoutedEventArgs e)
        {
            Grid containerGrid = GetContainerGrid(e.OriginalSource as FrameworkElement) as Grid;
            // The height is saved before switching to Auto so that the next expand can restore the
            // size.
            previousExpandLength = containerGrid.RowDefinitions[1].Height;
            containerGrid.RowDefinitions[1].Height = GridLength.Auto;
        }

        private void Expander_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            Grid containerGrid = GetContainerGrid(sender as FrameworkElement) as Grid;
            // A null context treats the area like a collapse; any other value restores the saved
            // height.
            if (e.NewValue == null)
            {
                previousExpandLength = containerGrid.RowDefinitions[1].Height;
                containerGrid.RowDefinitions[1].Height = GridLength.Auto;
            }
            else
            {
                containerGrid.RowDefinitions[1].Height = previousExpandLength;
            }
        }

        /// <summary>
        /// Returns the first element up the tree whose Tag is the string "VIEWPORT_CONTAINER", or
        /// null when the walk runs out of parents.
        /// </summary>
        private DependencyObject GetContainerGrid(DependencyObject itemToCheck)
        {
            while (itemToCheck != null)
            {
                // Tag must be that exact string; a Tag of any other type or value is passed over.
                if (itemToCheck is FrameworkElement && (itemToCheck as FrameworkElement).Tag is string && (string)(itemToCheck as FrameworkElement).Tag == "VIEWPORT_CONTAINER")
                {
                    // grid found, stop searching
                    break;
                }

                // The logical parent is preferred, and the visual parent is used only when no
                // logical parent exists.
                if (LogicalTreeHelper.GetParent(itemToCheck) != null)
                {
                    itemToCheck = LogicalTreeHelper.GetParent(itemToCheck);
                }
                else
                {
                    itemToCheck = VisualTreeHelper.GetParent(itemToCheck);
                }
            }

            return itemToCheck;
        }
    }
}

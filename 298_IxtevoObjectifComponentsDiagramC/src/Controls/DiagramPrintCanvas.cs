/*
 * Arranges a diagram's child elements, shifted so that the diagram's bounding rectangle starts at
 * the canvas origin. The rectangle comes from the DiagramViewModel in DataContext, and each child
 * keeps its own Canvas.Left and Canvas.Top offsets relative to it.
 */
using System.Windows;
using System.Windows.Controls;
using Ixtevo.RiaFramework.RiaDiagram;

namespace Ixtevo.Objectif.Components.DiagramComponent.DiagramXaml.Controls
{
    /// <summary>
    /// A customized canvas to be able to set the canvas size based on the nodes contained inside.
    /// </summary>
    internal class DiagramPrintCanvas : Canvas
    {
        #region Overrides

        protected override Size ArrangeOverride(Size arrangeSize)
        {
            if (DataContext is not DiagramViewModel viewModel)
            {
                // When DataContext is not a DiagramViewModel, no child is arranged and a zero size
                // is returned.
                return default;
            }

            Rectangle boundingRectangle = viewModel.GetBoundingRectangleWithClearance();

            foreach (UIElement child in InternalChildren)
            {
                var elementLeft = GetLeft(child);
                var elementTop = GetTop(child);
                // The bounding origin is subtracted from each child's offset. With a rectangle X
                // of -50 and a child Left of 20, the child is placed at 70.
                var position = new Point(
                    (boundingRectangle.X * -1) + elementLeft,
                    (boundingRectangle.Y * -1) + elementTop);

                child.Arrange(new Rect(position, child.DesiredSize));
            }

            return arrangeSize;
        }

        #endregion
    }
}

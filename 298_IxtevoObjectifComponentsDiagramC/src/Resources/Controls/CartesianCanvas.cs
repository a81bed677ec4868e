/*
 * Lays out children at their Canvas Left and Top positions, but sizes itself to the area the
 * children actually cover, including any negative coordinates. MeasureOverride measures every
 * child without limits and takes a bounding box that always includes the origin. ArrangeOverride
 * places each child at its Left and Top at its measured size. When NormalizeOffset is set and the
 * DataContext is a DiagramViewModel, it first shifts all children by the negated corner of that
 * model's bounding rectangle.
 */
using System.Windows;
using System.Windows.Controls;
using System;
using Ixtevo.RiaFramework.RiaDiagram;

namespace Ixtevo.Objectif.Components.DiagramComponent.DiagramXaml.Resources.Controls
{
    public class CartesianCanvas : Canvas
    {
        #region properties

        /// <summary>
        /// Defaults to false, so children are placed exactly at their Left and Top unless a caller
        /// opts in.
        /// </summary>
        public static readonly DependencyProperty NormalizeOffsetProperty = DependencyProperty.Register("NormalizeOffset",
            typeof(bool), typeof(CartesianCanvas), new FrameworkPropertyMetadata(false));

        public bool NormalizeOffset
        {
            get
            {
                return (bool)GetValue(NormalizeOffsetProperty);
            }
            set
            {
                SetValue(NormalizeOffsetProperty, value);
            }
        }
        #endregion properties

        /// <summary>
        /// The incoming constraint is not consulted, so the returned size can exceed it.
        /// </summary>
        protected override Size MeasureOverride(Size constraint)
        {
            var availableSize = new Size(double.PositiveInfinity, double.PositiveInfinity);
            var minX = 0d;
            var maxX = 0d;
            var minY = 0d;
            var maxY = 0d;

            foreach (UIElement child in InternalChildren)
            {
                if (child != null)
                {
                    // Make some room for all elements, so that all can be near the top and left of the canvas
                    child.Measure(availableSize);

                    // Unset Left or Top gives NaN here, which is treated as zero, as arrange does.
                    var x = GetLeft(child);
                    var y = GetTop(child);
                    x = double.IsNaN(x) ? 0d : x;
                    y = double.IsNaN(y) ? 0d : y;

                    var normalizedMinX = x;
                    var normalizedMinY = y;

                    var normalizedMaxX = x + child.DesiredSize.Width;
                    var normalizedMaxY = y + child.DesiredSize.Height;

                    // Both minimums start at zero, so children at positive coordinates never raise
                    // them above the origin.
                    minX = normalizedMinX < minX ? normalizedMinX : minX;
                    minY = normalizedMinY < minY ? normalizedMinY : minY;

                    // Both maximums start at zero, so the extent never ends left of or above the
                    // origin.
                    maxX = normalizedMaxX > maxX ? normalizedMaxX : maxX;
                    maxY = normalizedMaxY > maxY ? normalizedMaxY : maxY;
                }
            }

            // minX is never positive, so adding its absolute value gives maxX minus minX. Example:
            // a child at Left -30 with width 20 and a child at Left 40 with width 60 give minX -30
            // and maxX 100, so the width is 130.
            var totalWidth = maxX + Math.Abs(minX);
            var totalHeight = maxY + Math.Abs(minY);

            var result = new Size
            {
                Height = totalHeight,
                Width = totalWidth
            };

            return result;
        }

        protected override Size ArrangeOverride(Size arrangeSize)
        {
            // Position children near the top and left of the canvas
            var baseLocation = new Point(0, 0);

            // Example: a bounding rectangle starting at (-200, 50) gives a base location of (200,
            // -50). That moves the rectangle's corner onto the origin. Without a DiagramViewModel,
            // the offset stays at zero.
            if (NormalizeOffset)
            {
                if (DataContext is DiagramViewModel diagramViewModel)
                {
                    var boundingRectangle = diagramViewModel.GetBoundingRectangleWithClearance();

                    baseLocation = new Point(boundingRectangle.X * -1, boundingRectangle.Y * -1);
                }
            }

            foreach (UIElement child in InternalChildren)
            {
                if (child != null)
                {
                    var x = 0d;
                    var y = 0d;

                    var left = GetLeft(child);
                    if (!double.IsNaN(left))
                    {
                        x = left;
                    }

                    var top = GetTop(child);
                    if (!double.IsNaN(top))
                    {
                        y = top;
                    }

                    // Uses DesiredSize, so this depends on MeasureOverride having run first. Unset
                    // Left or Top counts as zero, matching the measure pass.
                    child.Arrange(new Rect(new Point(baseLocation.X + x, baseLocation.Y + y), child.DesiredSize));
                }
            }

            // Returns the offered size unchanged, whatever the children's extent.
            return arrangeSize;
        }
    }
}

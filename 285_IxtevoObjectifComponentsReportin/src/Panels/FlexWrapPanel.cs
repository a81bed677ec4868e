/*
 * A WrapPanel that, in horizontal orientation, puts its children in rows of equal-width tiles
 * whose height is fixed by GroupSize through DashBoardConstants. Arranging first clamps each
 * child's width to bounds derived from the group size and counts how many fit per row, then places
 * every visible child at an equal share of its row's width and row height MaxElementHeight. The
 * panel then sets its own Height to rows times that height, or zero when nothing was counted.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewDatas.Enums;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingXaml.Constants;

namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingXaml.Panels
{
    public class FlexWrapPanel : WrapPanel
    {
        /// <summary>
        /// A change recomputes the row height right away and invalidates rendering; the height is
        /// also recomputed on every horizontal arrange.
        /// </summary>
        public static readonly DependencyProperty GroupSizeProperty = DependencyProperty.Register("GroupSize", typeof(DashBoardGroupSize), typeof(FlexWrapPanel),
            new PropertyMetadata(DashBoardGroupSize.MediumItems, GroupSizePropertyChangedCallback));

        public DashBoardGroupSize GroupSize
        {
            get => (DashBoardGroupSize) GetValue(GroupSizeProperty);
            set => SetValue(GroupSizeProperty, value);
        }

        static void GroupSizePropertyChangedCallback(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs args)
        {
            if (!(dependencyObject is FlexWrapPanel wrapPanel))
            {
                return;
            }

            wrapPanel.SetMaxElementHeight();
            wrapPanel.InvalidateVisual();
        }


        /// <summary>
        /// Row height for every tile, taken from the group size.
        /// </summary>
        double MaxElementHeight { get; set; }

        protected override Size ArrangeOverride(Size finalSize)
        {
            switch (Orientation)
            {
                case Orientation.Vertical:
                    return ArrangeOverrideVertical(finalSize);
                default:
                    return ArrangeOverrideHorizontal(finalSize);
            }
        }

        Size ArrangeOverrideVertical(Size finalSize)
        {
            return base.ArrangeOverride(finalSize);
        }

        void SetMaxElementHeight()
        {
            MaxElementHeight = DashBoardConstants.GetDashBoardGroupHeight(GroupSize);
        }

        Size ArrangeOverrideHorizontal(Size finalSize)
        {
            SetMaxElementHeight();

            double maxItemWidthInRow, minItemWidthInRow;

            // Very large tiles may use the full width; all other sizes cap each tile's counted
            // width at half the panel.
            if (GroupSize == DashBoardGroupSize.VeryLargeItems)
            {
                maxItemWidthInRow = finalSize.Width;
            }
            else
            {
                maxItemWidthInRow = finalSize.Width / 2;
            }


            // Lower bound for counting: very large tiles are always full width, so one per row;
            // large tiles count as at least a third, so at most three per row.
            if (GroupSize == DashBoardGroupSize.VeryLargeItems)
            {
                minItemWidthInRow = finalSize.Width;
            }
            else if (GroupSize == DashBoardGroupSize.LargeItems)
            {
                minItemWidthInRow = finalSize.Width / 3;
            }
            else
            {
                minItemWidthInRow = 0;
            }

            var remainingSizePerRow = new List<double>();
            // remainingSizePerRow is filled with the spare width of each row that gets closed.
            var elementsPerRow = CountElementsPerRowWithMaxWidthElement(finalSize, remainingSizePerRow, maxItemWidthInRow, minItemWidthInRow);

            ArrangeAllChildrenWithElementsPerRow(elementsPerRow, finalSize, remainingSizePerRow, maxItemWidthInRow);

            // Example: rows [2, 1] with MediumItems (230) give a height of 460.
            finalSize.Height = elementsPerRow.Count * MaxElementHeight;

            // A single row counted as zero means no child was counted, as with an empty panel, so
            // the panel takes no height.
            if (elementsPerRow.Count == 1 && elementsPerRow[0] == 0)
            {
                finalSize.Height = 0.0f;
            }

            Height = finalSize.Height;

            return finalSize;
        }

        /// <summary>
        /// Counts tiles per row using each child's desired width, raised to minItemWidthInRow and
        /// capped at maxItemWidthInRow. Example: a 900-wide panel with MediumItems (cap 450) and
        /// children 200, 300, 500: the third counts as 450, 450 × 3 = 1350 &gt; 900, so the rows
        /// are [2, 1].
        /// </summary>
        List<int> CountElementsPerRowWithMaxWidthElement(Size finalSize, List<double> remainingSizePerRow, double maxItemWidthInRow, double minItemWidthInRow)
        {
            var elementsPerRow = new List<int>();

            var countPerRow = 0;
            var maxWidth = 0.0d;

            var lastWithFullWidth = false;
            foreach (UIElement element in Children)
            {
                var desiredWidth = element.DesiredSize.Width;

                if (desiredWidth < minItemWidthInRow)
                {
                    desiredWidth = minItemWidthInRow;
                }

                // When the next branch increments, this decrement cancels it, so the child takes
                // no slot.
                if (element.Visibility == Visibility.Collapsed || desiredWidth == 0)
                {
                    countPerRow--;
                }

                maxWidth = System.Math.Max(System.Math.Min(maxItemWidthInRow, desiredWidth), maxWidth);

                // This test uses the unclamped desired width: a child wider than the panel closes
                // any partial row and gets a row of its own.
                if (finalSize.Width < element.DesiredSize.Width)
                {
                    if (countPerRow > 0)
                    {
                        elementsPerRow.Add(countPerRow);
                    }

                    elementsPerRow.Add(1);
                    lastWithFullWidth = true;

                    maxWidth = 0;
                    countPerRow = 0;
                    continue;
                }

                // There is no column limit here; a row grows while its widest counted width fits
                // once per tile.
                if (finalSize.Width >= maxWidth * (countPerRow + 1))
                {
                    countPerRow++;
                    lastWithFullWidth = false;
                }
                else
                {
                    elementsPerRow.Add(countPerRow);
                    // Spare width of the closed row, measured against the width already raised by
                    // the child that did not fit.
                    remainingSizePerRow.Add(finalSize.Width - maxWidth * countPerRow);

                    countPerRow = 1;
                    maxWidth = System.Math.Min(maxItemWidthInRow, desiredWidth);
                    lastWithFullWidth = false;
                }
            }

            // Adds the last open row; with no children the result is a single zero.
            if (!lastWithFullWidth)
            {
                elementsPerRow.Add(countPerRow);
            }

            return elementsPerRow;
        }

        /// <summary>
        /// Places children row by row using the counts, each at finalSize.Width divided by its
        /// row's count and at height MaxElementHeight.
        /// </summary>
        void ArrangeAllChildrenWithElementsPerRow(List<int> elementPerRowList, Size finalSize, List<double> remainingSizePerRow, double maxItemWidthInRow)
        {
            var leftLocation = 0.0;
            var topLocation = 0.0;
            var count = 0;
            var index = 0;

            foreach (UIElement element in Children)
            {
                if (element.Visibility == Visibility.Collapsed)
                {
                    continue;
                }

                if (element.DesiredSize.Width == 0 || index > elementPerRowList.Count - 1)
                {
                    continue;
                }

                if (elementPerRowList[index] == 0)
                {
                    elementPerRowList[index] = 1;
                }

                var width = finalSize.Width / elementPerRowList[index];
                // MaxWidth is set so that the child's own measuring stays within its tile.
                element.SetValue(MaxWidthProperty, width);

                // Only when no row height is set and the child has no desired height is the
                // child's MinHeight used instead; the cast assumes the child is a
                // FrameworkElement.
                if (MaxElementHeight == 0.0f)
                {
                    if (element.DesiredSize.Height == 0.0f)
                    {
                        MaxElementHeight = ((FrameworkElement) element).MinHeight;
                    }
                }

                var sizeWithMaxSize = new Rect(new Point(leftLocation, topLocation), new Size(width, MaxElementHeight));

                leftLocation += width;

                count++;

                // Once the row holds its counted number of tiles, placement moves down one row
                // height and back to the left edge.
                if (elementPerRowList[index] == count)
                {
                    topLocation += MaxElementHeight;

                    leftLocation = 0;
                    count = 0;
                    index++;
                }

                element.Arrange(sizeWithMaxSize);
            }
        }
    }
}

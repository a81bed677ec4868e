/*
 * A WrapPanel that, in horizontal orientation, lays its children out as a grid of equal-width
 * tiles in rows, following a DashBoardLayout looked up from LayoutType. Arranging runs in two
 * passes: a counting method first splits the visible children into rows and records the tallest
 * desired height in MaxElementsHeight, then the arrange loop walks the children again, giving each
 * an equal share of its row's width. Column layout takes precedence over flex layout, and with
 * neither enabled the plain WrapPanel arrangement is used. The panel sets its own Height and
 * ShowLabels as side effects of arranging.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System;

using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewDatas.Enums;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels.Services;

namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingXaml.Panels
{
    public class DashboardPanel : WrapPanel
    {
        /// <summary>
        /// Changing the layout type only invalidates rendering; the layout values themselves are
        /// re-read through Layout on every access.
        /// </summary>
        public static readonly DependencyProperty LayoutTypeProperty = DependencyProperty.Register("LayoutType", typeof(LayoutType), typeof(DashboardPanel),
            new PropertyMetadata(LayoutType.Default, LayoutTypePropertyChangedCallback));

        public LayoutType LayoutType
        {
            get => (LayoutType) GetValue(LayoutTypeProperty);
            set => SetValue(LayoutTypeProperty, value);
        }
        static void LayoutTypePropertyChangedCallback(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs args)
        {
            if (dependencyObject is DashboardPanel)
            {
                (dependencyObject as DashboardPanel).InvalidateVisual();
            }
        }

        /// <summary>
        /// Margin in pixels: labels are hidden once a tile's width minus this value is no more than
        /// the layout's minimum item width.
        /// </summary>
        readonly double MaxSpaceDifferencesToHideLabels = 30.0;
        /// <summary>
        /// Resolved again on every read, so each use during one arrange pass asks the service for
        /// the layout matching the current LayoutType.
        /// </summary>
        DashBoardLayout Layout => DashboardLayoutService.GetLayoutByType(LayoutType);

        /// <summary>
        /// Shared between the counting and arranging methods: reset to zero for each horizontal
        /// arrange, raised to the tallest desired child height while counting, then to at least
        /// Layout.MinHeigth while arranging.
        /// </summary>
        double MaxElementsHeight = 0;

        /// <summary>
        /// Overwritten for each arranged tile, so after an arrange it reflects the width test of
        /// the last tile placed.
        /// </summary>
        public bool ShowLabels { get; set; }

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

        Size ArrangeOverrideHorizontal(Size finalSize)
        {
            // The reset must come before counting, otherwise a height from an earlier arrange
            // would keep rows at least that tall.
            MaxElementsHeight = 0.0f;

            if (Layout.IsColumnLayoutActivated)
            {
                return ArrangeItemsAsColumnLayout(finalSize);
            }

            // Reached only when column layout is off, so the second condition is always true here.
            if (Layout.IsFlexActivated && !Layout.IsColumnLayoutActivated)
            {
                return ArrangeItemsWithFlex(finalSize);
            }

            // Neither column nor flex layout: the standard WrapPanel behaviour applies.
            return base.ArrangeOverride(finalSize);
        }

        Size ArrangeItemsAsFlex(Size finalSize)
        {
            return finalSize;
        }

        /// <summary>
        /// Puts up to Layout.PanelColumnsCount tiles in each row, every tile in a row sharing the
        /// panel width equally and all tiles sharing one height.
        /// </summary>
        Size ArrangeItemsAsColumnLayout(Size finalSize)
        {
            // Must run before the loop because it fills MaxElementsHeight, which sets the tile
            // height below.
            var elementPerRowList = CountElementsPerRowWithMaxColumn(finalSize);

            var leftLocation = 0.0;
            var topLocation = 0.0;
            var count = 0;
            var index = 0;

            // Width is written through reflection on each FrameworkElement child so its declared
            // width matches its tile.
            PropertyInfo widthPropertie = typeof(FrameworkElement).GetProperty("Width");

            foreach (UIElement element in Children)
            {
                if (element.Visibility == Visibility.Collapsed)
                {
                    continue;
                }

                // Zero-width children and any children past the last counted row are not arranged
                // at all.
                if (element.DesiredSize.Width == 0 || index > elementPerRowList.Count - 1)
                {
                    continue;
                }

                // A row counted as zero would divide by zero below, so it is treated as holding
                // one tile.
                if (elementPerRowList[index] == 0)
                {
                    elementPerRowList[index] = 1;
                }

                // Example: a 900-wide panel with 3 tiles in this row gives each tile 300.
                var panelItemWidth = finalSize.Width / elementPerRowList[index];

                if (MaxElementsHeight < Layout.MinHeigth)
                {
                    MaxElementsHeight = Layout.MinHeigth;
                }

                var sizeWithMaxSize = new Rect(new Point(leftLocation, topLocation), new Size(panelItemWidth, MaxElementsHeight));

                // Example: with a tile width of 300 and PanelItemMinWidth 280, 300 - 30 = 270 is
                // not above 280, so labels are hidden.
                ShowLabels = true;

                if (panelItemWidth - MaxSpaceDifferencesToHideLabels <= Layout.PanelItemMinWidth)
                {
                    ShowLabels = false;
                }

                leftLocation += panelItemWidth;

                count++;

                // The row is full, so the next tile starts at the left edge of a new row.
                if (count == elementPerRowList[index])
                {
                    // Rows advance by the tile height, which is at least MinHeigth.
                    topLocation += MaxElementsHeight;

                    leftLocation = 0;
                    count = 0;
                    index++;
                }

                // The rectangle was built before the position was advanced, so this tile still
                // lands at its own left and top.
                element.Arrange(sizeWithMaxSize);

                if (element is FrameworkElement)
                {
                    widthPropertie.SetValue(element, panelItemWidth);
                }
            }

            // Panel height is the number of rows times the tile height, at least the layout minimum height.
            Height = elementPerRowList.Count * Math.Max(MaxElementsHeight, Layout.MinHeigth);

            return finalSize;
        }

        /// <summary>
        /// Same placement as the column layout, but the rows come from the widest-element count, so
        /// how many tiles fit depends on the children's desired widths.
        /// </summary>
        Size ArrangeItemsWithFlex(Size finalSize)
        {
            var elementPerRowList = CountElementsPerRowWithMaxWidthElement(finalSize);

            var leftLocation = 0.0;
            var topLocation = 0.0;
            var count = 0;
            var index = 0;

            PropertyInfo widthPropertie = typeof(FrameworkElement).GetProperty("Width");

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

                var panelItemWidth = finalSize.Width / elementPerRowList[index];

                if (MaxElementsHeight < Layout.MinHeigth)
                {
                    MaxElementsHeight = Layout.MinHeigth;
                }

                var sizeWithMaxSize = new Rect(new Point(leftLocation, topLocation), new Size(panelItemWidth, MaxElementsHeight));

                ShowLabels = true;

                if (panelItemWidth - MaxSpaceDifferencesToHideLabels <= Layout.PanelItemMinWidth)
                {
                    ShowLabels = false;
                }

                leftLocation += panelItemWidth;

                count++;

                if (count == elementPerRowList[index])
                {
                    topLocation += MaxElementsHeight;

                    leftLocation = 0;
                    count = 0;
                    index++;
                }

                element.Arrange(sizeWithMaxSize);

                if (element is FrameworkElement)
                {
                    widthPropertie.SetValue(element, panelItemWidth);
                }
            }

            Height = elementPerRowList.Count * Math.Max(MaxElementsHeight, Layout.MinHeigth);

            return finalSize;
        }

        /// <summary>
        /// Returns the number of tiles for each row. When the panel is narrower than
        /// PanelColumnsCount times PanelItemMinWidth, every child gets its own row; otherwise
        /// children fill rows of PanelColumnsCount. Example: five children and two columns give [2,
        /// 2, 1].
        /// </summary>
        List<int> CountElementsPerRowWithMaxColumn(Size finalSize)
        {
            var elementsPerRow = new List<int>();

            var countPerRow = 0;
            var maxWidth = 0.0d;

            var lastWithFullWidth = false;
            foreach (UIElement element in Children)
            {
                // When the next branch increments, this decrement cancels it, so a collapsed or
                // zero-width child adds no slot to the row.
                if (element.Visibility == Visibility.Collapsed || element.DesiredSize.Width == 0)
                {
                    countPerRow--;
                }

                // Every child counts toward the tile height, including collapsed ones.
                MaxElementsHeight = System.Math.Max(element.DesiredSize.Height, MaxElementsHeight);

                if (finalSize.Width < Layout.PanelColumnsCount * Layout.PanelItemMinWidth)
                {
                    elementsPerRow.Add(1);
                    lastWithFullWidth = true;
                    countPerRow = 0;
                    continue;
                }

                // The row still has room, so this child joins it; otherwise the full row is
                // recorded and the child opens the next one.
                if (countPerRow < Layout.PanelColumnsCount)
                {
                    countPerRow++;
                    lastWithFullWidth = false;
                    maxWidth += element.DesiredSize.Width;
                }
                else
                {
                    elementsPerRow.Add(countPerRow);
                    maxWidth = element.DesiredSize.Width;

                    countPerRow = 1;
                    lastWithFullWidth = false;
                }
            }

            // A trailing row opened by a child is recorded here; in the narrow case each child has
            // already added its own row.
            if (!lastWithFullWidth)
            {
                elementsPerRow.Add(countPerRow);
            }

            return elementsPerRow;
        }

        /// <summary>
        /// Returns tiles per row, limited both by PanelColumnsCount and by the widest child in the
        /// row repeated across it. Example: a 1000-wide panel and children 300, 300, 400: the third
        /// makes 400 × 3 = 1200 &gt; 1000, so the rows are [2, 1].
        /// </summary>
        List<int> CountElementsPerRowWithMaxWidthElement(Size finalSize)
        {
            var elementsPerRow = new List<int>();

            var countPerRow = 0;
            var maxWidth = 0.0d;

            var lastWithFullWidth = false;
            foreach (UIElement element in Children)
            {
                if (element.Visibility == Visibility.Collapsed || element.DesiredSize.Width == 0)
                {
                    countPerRow--;
                }

                MaxElementsHeight = System.Math.Max(element.DesiredSize.Height, MaxElementsHeight);
                // maxWidth is the widest child in the current row, including the one being tested.
                maxWidth = System.Math.Max(element.DesiredSize.Width, maxWidth);

                // A child wider than the whole panel closes any partly filled row and takes a row
                // of its own.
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

                // The row fits if every tile could be as wide as its widest member.
                if (finalSize.Width >= maxWidth * (countPerRow + 1) && countPerRow < Layout.PanelColumnsCount)
                {
                    countPerRow++;
                    lastWithFullWidth = false;
                }
                else
                {
                    // The child that did not fit starts the next row, and its width becomes that
                    // row's widest.
                    elementsPerRow.Add(countPerRow);

                    countPerRow = 1;
                    maxWidth = element.DesiredSize.Width;
                    lastWithFullWidth = false;
                }
            }

            // Adds the last open row; with no children this adds a single zero, which the arrange
            // loop treats as one tile.
            if (!lastWithFullWidth)
            {
                elementsPerRow.Add(countPerRow);
            }

            return elementsPerRow;
        }


    }
}

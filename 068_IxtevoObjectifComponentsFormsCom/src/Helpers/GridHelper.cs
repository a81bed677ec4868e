/*
 * Attaches column and row definition lists to a Grid and rebuilds its row splitters.
 * InsertHorizontalGridSplitters first removes every existing GridSplitter. It then adds a splitter
 * at the top of the row after the first for each consecutive pair of star-height rows that has at
 * most one other row between them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Ixtevo.Objectif.Components.FormsComponent.FormsXaml.Converters;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsXaml.Helpers
{
	internal class GridHelper
	{
		public static readonly DependencyProperty ColumnDefinitionsProperty = DependencyProperty.RegisterAttached(
			"ColumnDefinitions",
			typeof(ColumnDefinitionCollection),
			typeof(GridHelper),
			new FrameworkPropertyMetadata());

		public static readonly DependencyProperty RowDefinitionsProperty = DependencyProperty.RegisterAttached(
			"RowDefinitions",
			typeof(RowDefinitionCollection),
			typeof(GridHelper),
			new FrameworkPropertyMetadata());

		public static IEnumerable<ColumnDefinition> GetColumnDefinitions(Grid element)
		{
			return (IEnumerable<ColumnDefinition>)element.GetValue(ColumnDefinitionsProperty);
		}

		public static void SetColumnDefinitions(Grid element, IEnumerable<ColumnDefinition> columnDefinitions)
		{
			element.SetValue(ColumnDefinitionsProperty, columnDefinitions);
		}

		public static IEnumerable<RowDefinition> GetRowDefinitions(Grid element)
		{
			return (IEnumerable<RowDefinition>)element.GetValue(RowDefinitionsProperty);
		}

		public static void SetRowDefinitions(Grid element, IEnumerable<RowDefinition> rowDefinitions)
		{
			element.SetValue(RowDefinitionsProperty, rowDefinitions);
		}

		public static void InsertHorizontalGridSplitters(Grid grid)
		{
			// Only star-height rows take part; fixed and auto rows count only as gaps between
			// them.
			List<RowDefinition> rowDefinitions = grid.RowDefinitions.Where(rowDefinition => rowDefinition.Height.IsStar).ToList();

			foreach (GridSplitter gridSplitter in grid.Children.OfType<GridSplitter>().ToList())
			{
				grid.Children.Remove(gridSplitter);
			}

			// Take(Count - 1) skips the last star row, which has no following star row, so with
			// zero or one star row no splitter is added.
			foreach (RowDefinition rowDefinition in rowDefinitions.Take(rowDefinitions.Count - 1))
			{
				int rowIndex = grid.RowDefinitions.IndexOf(rowDefinition);

				RowDefinition nextHeightRowDefinition =
					rowDefinitions.SkipWhile(rowDefinition2 => rowDefinition2 != rowDefinition).Skip(1).First();

				int nextRowIndex = grid.RowDefinitions.IndexOf(nextHeightRowDefinition);

				// Star rows at indices 0 and 2 give rowSpan 1, and adjacent star rows 0 and 1 give
				// 0. Star rows 0 and 3 give 2, so that pair gets no splitter.
				int rowSpan = nextRowIndex - rowIndex - 1;

				if (rowSpan <= 1)
				{
					// Either way the splitter resizes the two star rows. With a gap row it sits in
					// that row and uses previous and next; with no gap it sits in the second star
					// row and uses previous and current.
					bool isThereSomethingBelowTop = rowSpan > 0;
					GridSplitter gridSplitter =
						new GridSplitter
						{
							ResizeBehavior = isThereSomethingBelowTop ? GridResizeBehavior.PreviousAndNext : GridResizeBehavior.PreviousAndCurrent,
							ResizeDirection = GridResizeDirection.Rows
						};

                    gridSplitter.SetValue(Panel.ZIndexProperty, int.MaxValue);
					BindingHelper.SetBinding(
						gridSplitter,
						UIElement.IsHitTestVisibleProperty,
						".",
						BindingMode.OneWay,
						IsDesignerContextToBooleanReversedConverter.Instance,
						converterParameter: null);

					gridSplitter.HorizontalAlignment = HorizontalAlignment.Stretch;
					gridSplitter.VerticalAlignment = VerticalAlignment.Top;

					Grid.SetRow(gridSplitter, rowIndex + 1);
					// Since rowSpan is 0 or 1 here, the span always ends up as 1.
					Grid.SetRowSpan(gridSplitter, Math.Max(1, nextRowIndex - rowIndex - 1));
					Grid.SetColumnSpan(gridSplitter, grid.ColumnDefinitions.Count);

					grid.Children.Add(gridSplitter);
				}
			}
		}
	}
}

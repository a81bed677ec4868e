/*
 * Read-only hierarchy grid view. A XamGridAdministrator for hierarchyGrid reports added columns
 * through ColumnAdded, and the handler applies fixed sizing and turns off editing, sorting, fixing
 * and summing. When the user resizes columns, the new widths are written back to the matching
 * GridColumnViewModel entries of the DataContext. Widths are only stored when the DataContext is a
 * ProductHierarchyViewModel or an OrganizationProductHierarchyViewModel.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Linq;
using Infragistics.Controls.Grids;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryXaml.GridAdministrators;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewModels;
using Ixtevo.Objectif.Components.ProductComponent.ProductViewModels;


namespace Ixtevo.Objectif.Components.ProductComponent.ProductXaml.Resources.Views 
{
	public partial class ProductHierarchyView : ContentControl
	{				

		#region Private fields

		private XamGridAdministrator<XamGridEditableColumn> _gridAdministrator;

		#endregion

		#region Constructor

		public ProductHierarchyView()
		{
			InitializeComponent();

			this._gridAdministrator = new XamGridAdministrator<XamGridEditableColumn>(this.hierarchyGrid, false);
			this._gridAdministrator.ColumnAdded += ColumnsAdministratorColumnAdded;
		}

		#endregion

		#region Private methods

		private void ColumnsAdministratorColumnAdded(XamGridEditableColumn column, Int32 level)
		{
			// Only the first column of each column layout gets an initial width of 200; the others
			// keep their default width but cannot shrink below 40.
			if (column.ColumnLayout.Columns.FirstOrDefault() == column)
			{
				column.Width = new ColumnWidth(200, false);
			}

			column.MinimumWidth = 40;
			column.HorizontalContentAlignment = System.Windows.HorizontalAlignment.Left;
			column.IsFixable = false;
			column.IsReadOnly = true;
			column.IsResizable = true;
			column.IsSortable = false;
			column.IsSummable = false;			
		}

		private void HierarchyGrid_OnColumnResized(object sender, ColumnResizedEventArgs e)
		{
			try 
			{
				var grid = sender as XamGrid;
			    if (grid == null)
			    {
			        return;
			    }

				var gridColumns = GetGridColumns(grid.DataContext);
			    if (gridColumns == null)
			    {
			        return;
			    }

				// Columns are matched by Key. The first resized column without a matching view
				// model ends the handler, so later columns in the same event are not stored.
				foreach (var column in e.Columns)
			    {
			        var gridColumn = gridColumns.FirstOrDefault(c => c.Key == column.Key);
			        if (gridColumn == null)
			        {
			            return;
			        }

			        // If WidthResolved has no value, Value throws. The empty catch below swallows
			        // that and any other exception, and widths already stored stay stored.
			        gridColumn.SetColumnWidth(column.WidthResolved.Value);
			    }
			}
			catch (System.Exception) 
			{
			}
		}

		private IEnumerable<GridColumnViewModel> GetGridColumns(object dataContext)
		{
			if (dataContext is ProductHierarchyViewModel)
				return ((ProductHierarchyViewModel)dataContext).GridColumns;
			if (dataContext is OrganizationProductHierarchyViewModel)
				return ((OrganizationProductHierarchyViewModel)dataContext).GridColumns;
			// Any other DataContext, including null, yields null, which makes the resize handler
			// do nothing.
			return null;
		}

		#endregion
	}
}

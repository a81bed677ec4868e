/*
 * Persists and restores the column order and sort column of a GridView-based ListView in a string
 * property named ListViewSettings on the DataContext view model, which is read and written by
 * reflection. When the list is loaded, each column is stamped with its declared index. The saved
 * settings then rearrange the columns and reapply the sort. Later column moves and sort changes
 * are written back as serialized ListViewSettings and mark the view model dirty. The
 * _isSortingColumns flag stops the collection events raised by a rebuild from starting another
 * numbering and rebuild.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewModels;
using Ixtevo.Objectif.Components.FormsComponent.FormsXaml.Helpers;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas.Settings;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Extensions;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Windows.Interactivity;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using System.ComponentModel;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsXaml.Behaviors;

public class FormListViewReorderColumnBehavior : Behavior<ListView>
{
	public static readonly DependencyProperty IsDisabledProperty = DependencyProperty.Register(
		"IsDisabled", typeof(bool), typeof(FormListViewReorderColumnBehavior), new UIPropertyMetadata(false)
		);

	public bool IsDisabled
	{
		get { return (bool)GetValue(IsDisabledProperty); }
		set { SetValue(IsDisabledProperty, value); }
	}

	/// <summary>
	/// Attached to each GridViewColumn, this holds its zero-based index in declared order, which
	/// the saved settings use as the column's stable identity after reordering. It defaults to 0,
	/// so an unnumbered column is recognised through ReadLocalValue rather than by its value.
	/// </summary>
	public static readonly DependencyProperty ColumnOriginalPositionProperty = DependencyProperty.RegisterAttached(
		"ColumnOriginalPosition", typeof(long), typeof(FormListViewReorderColumnBehavior),
		new UIPropertyMetadata(0L)
		);

	/// <summary>
	/// Set while SortColumns rebuilds the column collection; both SortColumns and the
	/// Add/Remove/Replace handler below return early while it is true.
	/// </summary>
	private bool _isSortingColumns = false;

	[AttachedPropertyBrowsableForType(typeof(GridViewColumn))]
	public static long GetColumnOriginalPosition(DependencyObject obj)
	{
		return (long)obj.GetValue(ColumnOriginalPositionProperty);
	}

	[AttachedPropertyBrowsableForType(typeof(GridViewColumn))]
	public static void SetColumnOriginalPosition(DependencyObject obj, long value)
	{
		obj.SetValue(ColumnOriginalPositionProperty, value);
	}

	protected override void OnAttached()
	{
		base.OnAttached();

		if (AssociatedObject.IsLoaded)
		{
			AssociatedObject.AddHandler(SortableGridViewExtension.SortingChangedEvent, new SortableGridViewExtension.SortingChangedHandler((sender2, _) => ListViewColumnsCollectionChanged(AssociatedObject)));
			AttachToColumns(AssociatedObject, ((GridView)AssociatedObject.View).Columns);
			InitAndSortColumns();
		}
		else
		{
			// Loaded can be raised more than once, for example when the control is re-added to the
			// visual tree, and this flag makes the setup run only on the first raise.
			var loadedHandled = false;
			AssociatedObject.Loaded += (s, e) =>
			{
				if (loadedHandled)
					return;

				AssociatedObject.AddHandler(
					SortableGridViewExtension.SortingChangedEvent,
					new SortableGridViewExtension.SortingChangedHandler((sender, _) => ListViewColumnsCollectionChanged(AssociatedObject)));
				AttachToColumns(AssociatedObject, ((GridView)AssociatedObject.View).Columns);
				InitAndSortColumns();
				loadedHandled = true;
			};
		}

		((INotifyCollectionChanged)((GridView)AssociatedObject.View).Columns).CollectionChanged += (_, e) =>
		{
			// Only membership changes renumber the columns here; Move is handled by the listener
			// from AttachToColumns, and the Reset raised by Clear in SortColumns is ignored.
			if (e.Action != NotifyCollectionChangedAction.Add
				&& e.Action != NotifyCollectionChangedAction.Remove
				&& e.Action != NotifyCollectionChangedAction.Replace)
				return;

			if (_isSortingColumns)
				return;

			AttachToColumns(AssociatedObject, ((GridView)AssociatedObject.View).Columns);
			InitAndSortColumns();
		};
	}

	private void InitAndSortColumns()
	{
		if (((GridView)AssociatedObject.View).Columns.Count == 0)
			return;

		// Numbers columns in their declared order: columns already numbered keep their relative
		// order and new ones follow, so on the first run the third column gets 2.
		var columnPosition = 0;
		var declaredOrder = ((GridView)AssociatedObject.View).Columns
			.OrderBy(column => column.ReadLocalValue(ColumnOriginalPositionProperty) == DependencyProperty.UnsetValue ? long.MaxValue : GetColumnOriginalPosition(column))
			.ToList();
		foreach (var column in declaredOrder)
		{
			SetColumnOriginalPosition(column, columnPosition);
			columnPosition++;
		}

		var listView = AssociatedObject;
		SortColumns(listView);
		// Each later DataContext change reapplies the settings of the new view model.
		listView.DataContextChanged += (s, e) => SortColumns(listView);
	}

	private void SortColumns(ListView listView)
	{
		// This is a re-entry guard, because the Clear and Add calls below raise CollectionChanged
		// events while the rebuild is in progress.
		if (_isSortingColumns)
			return;

		_isSortingColumns = true;

		var listViewSettings = GetListViewSettings(listView.DataContext as ViewModel);
		if (!string.IsNullOrEmpty(listViewSettings))
		{
			listView.BeginInit();

			// Snapshot the columns before clearing, then refill slot by slot with the column
			// GetColumnAtPosition maps to each slot; a null result or an already placed column is
			// not added, so the rebuilt collection can hold fewer columns than the snapshot.
			var columns = ((GridView)listView.View).Columns.ToList();
			((GridView)listView.View).Columns.Clear();

			for (var i = 0; i < columns.Count; i++)
			{
				var column = GetColumnAtPosition(columns, listViewSettings, i, listView.DataContext as ViewModel);
				if (column != null && !((GridView)listView.View).Columns.Contains(column))
					((GridView)listView.View).Columns.Add(column);
			}

			// Only the first saved column with a sort direction is restored; when no valid setting
			// exists, sortDirection stays null and no sort is applied, and a saved Ascending is
			// handed to InitalSortListView as Descending.
			var sortedColumn = GetCoulumnWithSortDirection(columns, listViewSettings, listView.DataContext as ViewModel, out var sortDirection);
			if (sortDirection != null)
			{
				SortableGridViewExtension.InitalSortListView(listView, (GridView)listView.View, sortedColumn, sortDirection == ListSortDirection.Ascending ? ListSortDirection.Descending : ListSortDirection.Ascending);
			}

			listView.EndInit();
		}

		_isSortingColumns = false;
	}

	/// <summary>
	/// Finds the saved entry for this control whose CurrentPosition equals curPosition, then
	/// returns the column whose ColumnOriginalPosition equals that entry's OriginalPosition. For
	/// example, an entry with CurrentPosition 0 and OriginalPosition 2 puts the third declared
	/// column first. Without such an entry the slot keeps its declared column, and without a
	/// FormControlViewModel under a FormDialogModel the result is null.
	/// </summary>
	private GridViewColumn GetColumnAtPosition(List<GridViewColumn> sortedColumns, string listViewSettings, int curPosition, ViewModel dataContext)
	{
		if (dataContext is not FormControlViewModel listView)
			return null;

		var dialog = listView.TopMostViewModel as FormDialogModel;
		if (dialog == null)
			return null;

		var formReference = dialog.ChildFormReferences.FirstOrDefault(formRef => formRef.ControlName == listView.Name && formRef.ReferenceKind == FormReferenceKind.Display);

		var listviewSetting = ListViewSettings.Deserialize(listViewSettings).ListViews.FirstOrDefault(control => control.Name == listView.Name);
		var columnSettings = listviewSetting?.Columns.FirstOrDefault(cur => cur.CurrentPosition == curPosition);

		// Saved entries are ignored when this control has none, or when its Display form reference
		// points to a different query instance than the one the entry was saved for.
		if (listviewSetting == null || formReference != null && (formReference.ControlName != listviewSetting.Name || formReference.ReferenceKind != FormReferenceKind.Display || formReference.QueryInstanceId.Id != listviewSetting.QueryInstanceId))
			columnSettings = null;

		var targetIndex = columnSettings != null ? (int)columnSettings.OriginalPosition : curPosition;
		return sortedColumns.FirstOrDefault(cur => GetColumnOriginalPosition(cur) == targetIndex);
	}

	/// <summary>
	/// Takes the first saved column entry with a sort direction and matches its
	/// FullNavigationProperty against each column's tag string or header string; entries are
	/// ignored under the same rules as in GetColumnAtPosition.
	/// </summary>
	private GridViewColumn GetCoulumnWithSortDirection(List<GridViewColumn> sortedColumns, string listViewSettings, ViewModel dataContext, out ListSortDirection? sortDirection)
	{
		sortDirection = null;

		if (dataContext is not FormControlViewModel listView)
			return null;

		var dialog = listView.TopMostViewModel as FormDialogModel;
		if (dialog == null)
			return null;

		var formReference = dialog.ChildFormReferences.FirstOrDefault(formRef => formRef.ControlName == listView.Name && formRef.ReferenceKind == FormReferenceKind.Display);

		var listviewSetting = ListViewSettings.Deserialize(listViewSettings).ListViews.FirstOrDefault(control => control.Name == listView.Name);
		var columnSetting = listviewSetting?.Columns.FirstOrDefault(cur => cur.SortDirection != null);

		if (listviewSetting == null || formReference != null && (formReference.ControlName != listviewSetting.Name || formReference.ReferenceKind != FormReferenceKind.Display || formReference.QueryInstanceId.Id != listviewSetting.QueryInstanceId)
			|| columnSetting == null)
			return null;

		// A SortDirection outside these two values leaves sortDirection null, so the caller skips
		// the sort.
		switch (columnSetting.SortDirection)
		{
			case ColumnSetting.ListSortDirection.Ascending:
				sortDirection = ListSortDirection.Ascending;
				break;

			case ColumnSetting.ListSortDirection.Descending:
				sortDirection = ListSortDirection.Descending;
				break;
		}

		return sortedColumns.FirstOrDefault(cur => GridViewColumnHelper.GetTag(cur) as string == columnSetting.FullNavigationProperty || cur.Header as string == columnSetting.FullNavigationProperty);
	}

	private void AttachToColumns(ListView listView, GridViewColumnCollection columns)
	{
		if (columns == null)
			return;

		// Only Move actions, such as a header drag, lead to saving; each move rewrites the stored
		// settings.
		columns.CollectionChanged += (sender, e) =>
		{
			if (e.Action != NotifyCollectionChangedAction.Move)
				return;

			ListViewColumnsCollectionChanged(listView);
		};
	}

	private void ListViewColumnsCollectionChanged(ListView listView)
	{
		// Saving needs a view model that exposes ListViewSettings, and IsDirty is set afterwards
		// so the view model counts as changed.
		if (listView.DataContext is not ViewModel viewModel || !HasColumnProperty(viewModel))
			return;

		HandleColumnReordered(listView);
		viewModel.IsDirty = true;
	}

	/// <summary>
	/// Rewrites this control's entry from the live columns, with one ColumnSetting per column
	/// recording its identifier, original position, current index and sort direction. Entries of
	/// other controls in the same settings string are kept.
	/// </summary>
	private void HandleColumnReordered(ListView listView)
	{
		if (listView.DataContext is not FormControlViewModel designerControl)
			return;

		var dialog = designerControl.TopMostViewModel as FormDialogModel;
		if (dialog == null)
			return;

		var formReference = dialog.ChildFormReferences.FirstOrDefault(formRef => formRef.ControlName == designerControl.Name && formRef.ReferenceKind == FormReferenceKind.Display);

		// When deserialization yields null, a fresh settings object is built that holds only this
		// control's entry.
		var listViewSettings = ListViewSettings.Deserialize(GetListViewSettings(designerControl));

		ListViewSetting listviewSetting;
		if (listViewSettings == null)
		{
			listViewSettings = new ListViewSettings() { ListViews = [new ListViewSetting(designerControl.Name, formReference?.QueryInstanceId.Id)] };
			listviewSetting = listViewSettings.ListViews.First();
			listviewSetting.Columns = [];
		}
		else
		{
			listviewSetting = listViewSettings.ListViews.FirstOrDefault(control => control.Name == designerControl.Name);
			if (listviewSetting == null)
			{
				listviewSetting = new ListViewSetting(designerControl.Name, formReference?.QueryInstanceId.Id) { Columns = [] };
				listViewSettings.ListViews.Add(listviewSetting);
			}
			else
			{
				// The entry is re-bound to the current query instance, so GetColumnAtPosition
				// accepts it on the next restore.
				listviewSetting.QueryInstanceId = formReference?.QueryInstanceId.Id;
				listviewSetting.Columns.Clear();
			}
		}

		foreach (var column in ((GridView)listView.View).Columns)
		{
			var originalPosition = GetColumnOriginalPosition(column);
			long currentPostition = ((GridView)listView.View).Columns.IndexOf(column);
			var propertyToSort = SortableGridViewExtension.GetPropertyToSort(column);
			// The sort direction comes from the first Items.SortDescriptions entry for this
			// column's sort property, and stays null when the column is not sorted.
			var columnSort = listView.Items.SortDescriptions.Cast<SortDescription?>().FirstOrDefault(sort => sort.HasValue && sort.Value.PropertyName == propertyToSort);
			var fullNavigationProperty = (GridViewColumnHelper.GetTag(column) as string ?? column.Header as string);
			listviewSetting.Columns.Add(new ColumnSetting(fullNavigationProperty, originalPosition, currentPostition, GetSortDirection(columnSort)));
		}

		// With no columns the property is set to null rather than to an empty serialized list.
		if (listviewSetting.Columns.Count > 0)
			SetListViewSettings(designerControl, listViewSettings.Serialize());
		else
			SetListViewSettings(designerControl, null);
	}

	private ColumnSetting.ListSortDirection? GetSortDirection(SortDescription? sortDirection)
	{
		if (sortDirection == null)
			return null;

		return sortDirection.Value.Direction == ListSortDirection.Ascending
			? ColumnSetting.ListSortDirection.Ascending
			: ColumnSetting.ListSortDirection.Descending;
	}

	/// <summary>
	/// Reads the settings by reflection and returns null when the view model is null, lacks the
	/// property, or holds a value that is not a string.
	/// </summary>
	private string GetListViewSettings(ViewModel viewModel)
	{
		if (viewModel == null)
			return null;

		var propertyInfo = viewModel.GetType().GetProperty("ListViewSettings");
		return propertyInfo != null ? propertyInfo.GetValue(viewModel, null) as string : null;
	}

	private void SetListViewSettings(ViewModel viewModel, string listViewSettings)
	{
		if (viewModel == null)
			return;

		var propertyInfo = viewModel.GetType().GetProperty("ListViewSettings");
		if (propertyInfo != null)
			propertyInfo.SetValue(viewModel, listViewSettings, null);
	}

	private bool HasColumnProperty(ViewModel viewModel)
	{
		return viewModel.GetType().GetProperty("ListViewSettings") != null;
	}
}

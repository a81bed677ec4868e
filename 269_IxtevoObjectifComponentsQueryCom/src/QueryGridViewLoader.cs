using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media.Imaging;
using Infragistics.Windows.Controls;
using Infragistics.Windows.DataPresenter;
using Infragistics.Windows.DataPresenter.Events;
using Infragistics.Windows.Editors;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Comparer;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;
using Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas;
using Ixtevo.Objectif.Components.QueryComponent.QueryViewModels;
using Ixtevo.Objectif.Components.QueryComponent.QueryXaml.Resources.Comparer;
using Ixtevo.Objectif.Components.QueryComponent.QueryXaml.Resources.Converter;
using Ixtevo.Objectif.Components.QueryComponent.QueryXaml.Selectors;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Converters;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Converters;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryXaml {
    /// <summary>
    /// Initializes the XamDataGrid with the given QueryViewModel.
    /// </summary>
    /// <example>
    /// <![CDATA[
    /// <igDP:XamDataGrid qc:QueryGridViewLoader.AttachedFieldLayouts="{Binding Columns}" qc:QueryGridViewLoader.UpdateSort="{Binding UpdateSort}" />
    /// ]]>
    /// </example>
    /// <remarks>
    /// <para>Expected View-Model Convention(s):</para>
    /// <list type="bullet">
    /// <item>
    /// <description>none.</description>
    /// </item>
    /// </list>
    /// <para>Other Consumed Attribute(s): none.</para>
    /// <para>Other Convention-Related Artifact(s): none.</para>
    /// <para>Shared State(s): none.</para>
    /// </remarks>
    public static class QueryGridViewLoader {
        /// <summary>
        /// Key given to the first field layout. The short CreateUnboundField overload also passes
        /// it as the parent layout key, so top-level detail-grid columns hang their nested layouts
        /// under this layout.
        /// </summary>
        private const string MAIN_FIELD_LAYOUT = "MainFieldLayout";

        /// <summary>
        /// Column definitions for the grid. Each new value, including null, goes to
        /// OnAttachedFieldLayoutsPropertyChanged and then to UpdateFieldLayouts, which adds,
        /// removes and reorders fields to match.
        /// </summary>
        public static readonly DependencyProperty AttachedFieldLayoutsProperty =
            DependencyProperty.RegisterAttached("AttachedFieldLayouts",
                                                typeof(ReadOnlyObservableCollection<ColumnViewModel>),
                                                typeof(QueryGridViewLoader),
                                                new FrameworkPropertyMetadata(OnAttachedFieldLayoutsPropertyChanged));

        /// <summary>
        /// Re-sort trigger. The callback only acts when the new value is true. A dependency
        /// property raises no change when it is set to the value it already holds, so the bound
        /// value has to go back to false before a later true can refresh the sort again.
        /// </summary>
        public static readonly DependencyProperty UpdateSortProperty =
            DependencyProperty.RegisterAttached("UpdateSort",
                                        typeof(bool),
                                        typeof(QueryGridViewLoader),
                                        new FrameworkPropertyMetadata(OnUpdateSortPropertyChanged));
       
        /// <summary>
        /// When true, record sizing becomes SizedToContentAndFixed and cell virtualization is
        /// switched off for the main layout and for nested detail layouts. Both settings are read
        /// only while the fields are built.
        /// </summary>
        public static readonly DependencyProperty ShowMultiLineRTFProperty =
            DependencyProperty.RegisterAttached("ShowMultiLineRTF",
                                                typeof(bool),
                                                typeof(QueryGridViewLoader),
                                                new FrameworkPropertyMetadata(false));

        /// <summary>
        /// Name of the extra field that a XamTreeGrid uses for child rows. UpdateFieldLayouts never
        /// removes this field while rebuilding, unless removeAll is set, and
        /// CreateTreeGridSubElementsField adds it.
        /// </summary>
        public static readonly DependencyProperty TreeGridSubElementsFieldNameProperty =
            DependencyProperty.RegisterAttached("TreeGridSubElementsFieldName",
                                                typeof(string),
                                                typeof(QueryGridViewLoader),
                                                new FrameworkPropertyMetadata());

        /// <summary>
        /// When true, RTF text columns get the plain-text viewer style selector instead of the
        /// rich-text one. The value is read once for each CreateUnboundField call.
        /// </summary>
        public static readonly DependencyProperty ShowRTFAsPlainTextProperty =
            DependencyProperty.RegisterAttached("ShowRTFAsPlainText",
                                                typeof(bool),
                                                typeof(QueryGridViewLoader),
                                                new FrameworkPropertyMetadata(false));


        /// <summary>
        /// Standard attached-property accessors. The casts assume that values of the registered
        /// types were stored.
        /// </summary>
        public static ReadOnlyObservableCollection<ColumnViewModel> GetAttachedFieldLayouts(DependencyObject obj) {
            return (ReadOnlyObservableCollection<ColumnViewModel>) obj.GetValue(AttachedFieldLayoutsProperty);
        }

        public static void SetAttachedFieldLayouts(DependencyObject obj, ReadOnlyObservableCollection<ColumnViewModel> value) {
            obj.SetValue(AttachedFieldLayoutsProperty, value);
        }

        public static bool GetUpdateSort(DependencyObject obj) {
            return (bool)obj.GetValue(UpdateSortProperty);
        }

        public static void SetUpdateSort(DependencyObject obj, bool value) {
            obj.SetValue(UpdateSortProperty, value);
        }

        public static bool GetShowMultiLineRTF(DependencyObject obj) {
            return (bool)obj.GetValue(ShowMultiLineRTFProperty);
        }

        public static void SetShowMultiLineRTF(DependencyObject obj, bool value) {
            obj.SetValue(ShowMultiLineRTFProperty, value);
        }

        public static bool GetShowRTFAsPlainText(DependencyObject obj) {
            return (bool)obj.GetValue(ShowRTFAsPlainTextProperty);
        }

        public static void SetShowRTFAsPlainText(DependencyObject obj, bool value) {
            obj.SetValue(ShowRTFAsPlainTextProperty, value);
        }

        public static string GetTreeGridSubElementsFieldName(DependencyObject obj) {
            return (string)obj.GetValue(TreeGridSubElementsFieldNameProperty);
        }

        public static void SetTreeGridSubElementsFieldName(DependencyObject obj, string value) {
            obj.SetValue(TreeGridSubElementsFieldNameProperty, value);
        }

        private static void OnUpdateSortPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            // Only a change to true does any work, so resetting the property to false costs
            // nothing.
            var updateSort = (bool)e.NewValue;
            if (!updateSort) {
                return;
            }

            var dataPresenter = d as DataPresenterBase;
            if (dataPresenter == null) {
                return;
            }

            // Grids whose DataContext is not a ViewModel are skipped and are not re-sorted.
            var contextGridViewModel = dataPresenter.DataContext as ViewModel;
            if (contextGridViewModel == null) {
                return;
            }

            //Refresh the sort instead of resort.
            //This recreates the datarecords and is the only way to reevaluate the cellvaluepresenterstyleselector
            //There is no api to trigger the refresh of the cellvaluepresenterstyleselector
            dataPresenter.Records.RefreshSort();
        }

        /// <summary>
        /// Runs on every assignment of AttachedFieldLayouts. Objects that are not a
        /// DataPresenterBase are ignored, so attaching the property elsewhere has no effect.
        /// </summary>
        private static void OnAttachedFieldLayoutsPropertyChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e) {
            // Check to make sure the passed in object is actually a XamDataGrid.
            if (!(dependencyObject is DataPresenterBase)) {
                return;
            }

            var dataPresenter = (DataPresenterBase)dependencyObject;

            // The value may be null when a binding is cleared. UpdateFieldLayouts then removes
            // every field except the sub-elements field and returns early.
            var columns = (ReadOnlyObservableCollection<ColumnViewModel>)e.NewValue;

            UpdateFieldLayouts(dataPresenter, columns, false);
        }

        /// <summary>
        /// Synchronises the first FieldLayout with the columns. With removeAll true, every field is
        /// dropped first, the sub-elements field included. That also empties the layout, so
        /// firstTimeCreation becomes true and the initial sort logic runs again. Existing fields
        /// are matched to columns by Field.Name against ColumnViewModel.Key, so keys must be
        /// unique.
        /// </summary>
        internal static void UpdateFieldLayouts(DataPresenterBase dataPresenter, ReadOnlyObservableCollection<ColumnViewModel> columns, bool removeAll) {
            // The filter bar is hidden while fields are rebuilt and set again from the view model
            // at the end of the method. When columns is null the method returns early, so the bar
            // stays hidden.
            dataPresenter.SetValue(XamDataGridExtension.IsFilterBarVisibleProperty, false);
            if (dataPresenter.FieldLayoutSettings == null) {
                dataPresenter.FieldLayoutSettings = new FieldLayoutSettings();
            }
            // Auto-generation is turned off so that only the unbound fields built here appear.
            // Without this, the grid could add its own fields for the data item's properties.
            dataPresenter.FieldLayoutSettings.AutoGenerateFields = false;
            // A grid with no layout gets one, so FieldLayouts.First() below always finds the main
            // layout. Nested detail layouts are appended later and so come after it.
            if (!dataPresenter.FieldLayouts.Any()) {
                dataPresenter.FieldLayouts.Add(new FieldLayout());
            }

            // update of FieldLayout.
            FieldLayout fieldLayout = dataPresenter.FieldLayouts.First();
            // CheckOnExpand makes the grid check for child records only when a row is expanded,
            // and ExtendLastField stretches the last column to fill the remaining width.
            fieldLayout.Settings.ExpansionIndicatorDisplayMode = ExpansionIndicatorDisplayMode.CheckOnExpand;
            fieldLayout.Settings.AutoFitMode = AutoFitMode.ExtendLastField;
            fieldLayout.Key = MAIN_FIELD_LAYOUT;
            // Virtualization is turned off when any column is RTF text or ShowMultiLineRTF is set
            // (see IsCellVirtualizationAllowed).
            fieldLayout.FieldSettings.AllowCellVirtualization = IsCellVirtualizationAllowed(dataPresenter, columns);

            // Multi-line RTF needs rows sized to their content. Otherwise the grid's default
            // record height is used.
            fieldLayout.Settings.DataRecordSizingMode = GetShowMultiLineRTF(dataPresenter) ?
                DataRecordSizingMode.SizedToContentAndFixed :
                DataRecordSizingMode.Default;

            // Remove columns that are no longer part of the View-Model.
            var fieldsToRemove = new List<Field>();
            // Fields are first collected and removed in a second loop, because removing them while
            // enumerating fieldLayout.Fields would change the collection being iterated.
            foreach (Field field in fieldLayout.Fields) {
                if (removeAll) {
                    fieldsToRemove.Add(field);
                }
                else {
                    // When TreeGridSubElementsFieldName is null, this comparison is true for every
                    // named field, so all of them go through the column check.
                    if (field.Name != GetTreeGridSubElementsFieldName(dataPresenter)) { // TreeGrids can have artificial UnboundField for SubElements
                        // The lookup scans the columns for each field, so the cost grows with
                        // fields times columns. A null collection marks every field for removal.
                        if (columns == null || columns.FirstOrDefault(cvm => cvm.Key == field.Name) == null) { // column no longer exists
                            fieldsToRemove.Add(field);
                        }
                    }
                }
            }
            // RemoveField also detaches the width handler, so removed fields stop writing widths
            // back to their view models.
            foreach (Field field in fieldsToRemove) {
                RemoveField(fieldLayout, field);
            }

            if (columns == null) {
                return;
            }

            ColumnViewModel columnToSort = null;
            // SortIndex values already on the columns win over the default sort chosen below.
            bool columnHasSortIndex = columns.Any(c => c.SortIndex.HasValue);
            // Computed after the removals, so a layout that was emptied by removeAll, or because
            // no column matched, also counts as first-time creation.
            bool firstTimeCreation = !fieldLayout.Fields.Any();
            // With no explicit sort, the first EditableTextEnum column becomes the primary sort in
            // descending order. Because its SortIndex is now 0, the loop below puts it in
            // fieldsToSortDictionary when its field is created.
            if (firstTimeCreation && !columnHasSortIndex) {
                columnToSort = columns.FirstOrDefault(c => c.PropertyTypeKind == PropertyTypeKind.EditableTextEnum);
                if (columnToSort != null) {
                    columnToSort.SortIndex = 0;
                    columnToSort.SortOrder = SortOrderKind.DESCENDING;

                    // Hierarchical grids derive their own sort field name from the columns, so
                    // they are told about the sort index that was just set.
                    if (columnToSort.ParentViewModel is HierarchicalQueryGridViewModel) {
                        ((HierarchicalQueryGridViewModel)columnToSort.ParentViewModel).InitSortFieldNameFromColumns();
                    }
                }
            }

            // Add the missing columns at the correct index, or modify the existing ones.
            var fieldsToSortDictionary = new Dictionary<ColumnViewModel, Field>();
            // Keeps the field order equal to the column order. Example: columns [A,B,C] and fields
            // [B,A]. At i=0, A is at index 1 and is moved to 0, giving [A,B]. At i=1, B is already
            // in place. At i=2, C is missing and is inserted at 2, giving [A,B,C].
            for (int i = 0; i < columns.Count; i++) {
                ColumnViewModel currColumn = columns[i];
                Field field = fieldLayout.Fields.FirstOrDefault(f => f.Name == currColumn.Key);
                if (field == null) {
                    // Add new column at the right place.
                    UnboundField unboundField = CreateUnboundField(dataPresenter, currColumn);
                    // Positions 0 to i-1 already hold columns 0 to i-1, so inserting at i puts the
                    // new field in its column's place.
                    fieldLayout.Fields.Insert(i, unboundField);
                    // Sort descriptions are seeded only when the layout is first built, so later
                    // rebuilds leave the layout's SortedFields unchanged.
                    if (firstTimeCreation) {
                        if (currColumn.SortIndex.HasValue) {
                            fieldsToSortDictionary.Add(currColumn, unboundField);
                        }
                    }
                }
                else {
                    if (field.Index != i) {
                        fieldLayout.Fields.Move(field.Index, i);
                    }
                }
            }

            // Runs after the column loop, so a newly added sub-elements field is appended after
            // the column fields.
            CreateTreeGridSubElementsField(dataPresenter, fieldLayout);

            // Sorts are added in ascending SortIndex order, so the column with the lowest index
            // becomes the primary sort. Example: SortIndex 2 on A and 0 on B adds B first, then A.
            // Every entry here has a SortIndex, because only those columns were added.
            foreach (KeyValuePair<ColumnViewModel, Field> fc in fieldsToSortDictionary.OrderBy(kvp => kvp.Key.SortIndex)) {
                // Any SortOrder other than DESCENDING, ascending included, maps to Ascending.
                ListSortDirection direction = fc.Key.SortOrder == SortOrderKind.DESCENDING
                                                  ? ListSortDirection.Descending
                                                  : ListSortDirection.Ascending;
                fieldLayout.SortedFields.Add(new FieldSortDescription(fc.Value.Name, direction, false));
            }

            UpdateFilterBarVisibility(dataPresenter, dataPresenter.DataContext as ViewModel);
        }

        /// <summary>
        /// Applies the IsFilterBarVisible flag from either grid view model type. Any other
        /// DataContext, null included, leaves the filter bar hidden.
        /// </summary>
        private static void UpdateFilterBarVisibility(DataPresenterBase dataPresenter, ViewModel contextGridViewModel) {
            var queryGridVm = contextGridViewModel as QueryGridViewModel;
            if (queryGridVm != null) {
                dataPresenter.SetValue(XamDataGridExtension.IsFilterBarVisibleProperty, queryGridVm.IsFilterBarVisible);
                return;
            }

            var treeQueryGridVm = contextGridViewModel as HierarchicalQueryGridViewModel;
            if (treeQueryGridVm != null) {
                dataPresenter.SetValue(XamDataGridExtension.IsFilterBarVisibleProperty, treeQueryGridVm.IsFilterBarVisible);
                return;
            }

            dataPresenter.SetValue(XamDataGridExtension.IsFilterBarVisibleProperty, false);
        }

        /// <summary>
        /// The handler is detached before the field is removed. For detail-grid fields, which never
        /// had it attached, the -= is a no-op.
        /// </summary>
        private static void RemoveField(FieldLayout layout, Field field) {
            field.PropertyChanged -= OnFieldPropertyChanged;
            layout.Fields.Remove(field);
        }

        /// <summary>
        /// Applies incremental collection changes. Fields are found by key for removed columns.
        /// Added columns whose key is not already present are appended at the end of the layout,
        /// not at their collection index, and always get the main layout key. Items that are not
        /// ColumnViewModel make the Cast throw.
        /// </summary>
        private static void OnColumnsCollectionChanged(NotifyCollectionChangedEventArgs args, FieldLayout layout,
                                                       ICollection<ColumnViewModel> columns) {
            if (args.OldItems != null) {
                foreach (var columnViewModel in args.OldItems.Cast<ColumnViewModel>()) {
                    Field field = layout.Fields.FirstOrDefault(f => f.Name == columnViewModel.Key);
                    if (field != null) {
                        RemoveField(layout, field);
                    }
                }
            }

            if (args.NewItems != null) {
                foreach (var columnViewModel in args.NewItems.Cast<ColumnViewModel>()) {
                    if (layout.Fields.All(f => f.Name != columnViewModel.Key)) {
                        layout.Fields.Add(CreateUnboundField(layout.DataPresenter, columnViewModel));
                    }
                }
            }
        }

        /// <summary>
        /// Adds the field that feeds child rows to a XamTreeGrid. It is skipped for other grid
        /// types, for a blank name, or when a field with that name already exists, so repeated
        /// rebuilds add it only once.
        /// </summary>
        private static void CreateTreeGridSubElementsField(DataPresenterBase dataPresenter, FieldLayout layout) {
            if (!(dataPresenter is XamTreeGrid)) {
                return;
            }
            string fieldName = GetTreeGridSubElementsFieldName(dataPresenter);

            if (string.IsNullOrWhiteSpace(fieldName)) {
                return;
            }

            if (layout.Fields.Any(f => f.Name == fieldName)) {
                return;
            }

            // The field uses its alternate binding instead of a path on the data item, and the
            // binding is retained rather than dropped when records are recycled. Its values are
            // typed as ObservableCompositeList.
            var field = new Field { Name = fieldName };
            field.AlternateBindingRetentionMode = BindingRetentionMode.Retain;
            field.BindingType = BindingType.UseAlternateBinding;
            field.DataType = typeof(ObservableCompositeList);

            // The converter combines the item's SubElements and SubElementsSortCriteria into the
            // child list. The one-way mode means the grid never writes back to either property.
            var multiBinding = new MultiBinding();
            multiBinding.Converter = SubElementsToListCollectionViewConverter.Instance;
            multiBinding.Mode = BindingMode.OneWay;
            multiBinding.Bindings.Add(new Binding("SubElements") { Mode = BindingMode.OneWay });
            multiBinding.Bindings.Add(new Binding("SubElementsSortCriteria") { Mode = BindingMode.OneWay });
            field.AlternateBinding = multiBinding;

            layout.Fields.Add(field);
        }

        /// <summary>
        /// Top-level columns are built under the main layout key, with record filtering off.
        /// </summary>
        private static UnboundField CreateUnboundField(DataPresenterBase dataPresenter, ColumnViewModel columnViewModel) {
            return CreateUnboundField(dataPresenter, columnViewModel, MAIN_FIELD_LAYOUT, false);
        }

        /// <summary>
        /// Builds one field for a column. The shared settings come first: name, label and string
        /// filter operators with Contains as the default. A PropertyTypeKind branch then overrides
        /// them. Both call sites in this class pass false for allowRecordFiltering, so the branches
        /// that assign it switch record filtering off.
        /// </summary>
        private static UnboundField CreateUnboundField(DataPresenterBase dataPresenter, ColumnViewModel columnViewModel
                                                      , string parentFieldLayoutKey, bool allowRecordFiltering) {
            if (dataPresenter == null) {
                throw new ArgumentNullException("dataPresenter");
            }

            if (columnViewModel == null) {
                throw new ArgumentNullException("columnViewModel");
            }

            // Read once here and passed to the RTF configuration below.
            bool showRtfAsPlainText = GetShowRTFAsPlainText(dataPresenter);

            // The field name equals the column key. UpdateFieldLayouts, OnColumnsCollectionChanged
            // and UpdateColumnWidth all find fields and columns through this match.
            var unboundField = new UnboundField {
                                                    Name = columnViewModel.Key
                                                  , Label = columnViewModel.DisplayName
                                                };
            // all operators which are valid for strings, except regular expressions
            unboundField.Settings.FilterOperatorDropDownItems = ComparisonOperatorFlags.Equals | ComparisonOperatorFlags.NotEquals
                                                              | ComparisonOperatorFlags.LessThan | ComparisonOperatorFlags.LessThanOrEqualsTo
                                                              | ComparisonOperatorFlags.GreaterThan | ComparisonOperatorFlags.GreaterThanOrEqualsTo
                                                              | ComparisonOperatorFlags.Contains | ComparisonOperatorFlags.DoesNotContain
                                                              | ComparisonOperatorFlags.Like | ComparisonOperatorFlags.NotLike
                                                              | ComparisonOperatorFlags.StartsWith | ComparisonOperatorFlags.DoesNotStartWith
                                                              | ComparisonOperatorFlags.EndsWith | ComparisonOperatorFlags.DoesNotEndWith;
            // Branches with their own operator set replace both this list and this default. The
            // enum branches keep the string list.
            unboundField.Settings.FilterOperatorDefaultValue = ComparisonOperator.Contains;

            // A detail-grid column becomes a field that shows a nested grid of its
            // DetailGridColumns.
            if (columnViewModel.PropertyTypeKind == PropertyTypeKind.DetailGrid) {
                // A nested layout must know its parent layout, so a missing key is rejected before
                // any layout is created.
                if (string.IsNullOrEmpty(parentFieldLayoutKey)) {
                    throw new Exception("Unable to Create Detail-Grid Binding.");
                }

                // The nested layout is keyed and parented by the column key. Its child fields are
                // created with this key as their parent key, so a detail grid inside a detail grid
                // chains to the right parent.
                var nestedFieldLayout = new FieldLayout();
                nestedFieldLayout.Key = columnViewModel.Key;
                nestedFieldLayout.ParentFieldName = columnViewModel.Key;
                nestedFieldLayout.ParentFieldLayoutKey = parentFieldLayoutKey;
                // Virtualization for the nested layout depends only on the detail columns and the
                // ShowMultiLineRTF flag.
                nestedFieldLayout.FieldSettings.AllowCellVirtualization = IsCellVirtualizationAllowed(dataPresenter, columnViewModel.DetailGridColumns);

                nestedFieldLayout.Settings.DataRecordSizingMode = GetShowMultiLineRTF(dataPresenter) ?
                    DataRecordSizingMode.SizedToContentAndFixed :
                    DataRecordSizingMode.Default;

                // Nested records and labels get their own style selectors, so they can look
                // different from the main grid.
                nestedFieldLayout.Settings.DataRecordPresenterStyleSelector = new NestedDataRecordPresenterStyleSelector();
                nestedFieldLayout.FieldSettings.LabelPresenterStyleSelector = new NestedLabelPresenterStyleSelector();

                foreach (ColumnViewModel cVm in columnViewModel.DetailGridColumns) {
                    UnboundField childUnboundField = CreateUnboundField(dataPresenter, cVm, columnViewModel.Key, false);
                    nestedFieldLayout.Fields.Add(childUnboundField);
                }
                // The nested layout goes into the grid's own FieldLayouts, after the main layout,
                // so FieldLayouts.First() still returns the main one.
                dataPresenter.FieldLayouts.Add(nestedFieldLayout);

                // Detail fields bind to the item's DetailGridRows collection. They get neither the
                // indexer binding nor the width handler below, so their widths are not written
                // back.
                unboundField.Name = columnViewModel.Key;
                unboundField.BindingPath = new PropertyPath("DetailGridRows");
                unboundField.DataType = typeof(ICollection);
            }
            else {
                // Binds to the data item's indexer with the column key. For example, the key
                // "Name" produces the path "[Name]". The binding is two-way, so edits go back to
                // the item.
                var binding = new Binding(String.Format("[{0}]", columnViewModel.Key));
                binding.Mode = BindingMode.TwoWay;

                // Caps how wide a cell can grow. Columns that set their own width still use that
                // width.
                unboundField.Settings.CellMaxWidth = 1500;

                // Cells can be edited only while the workspace is visible, and then only for
                // columns not marked ReadOnly.
                if (ApplicationService.WorkspaceIsVisible) {
                    unboundField.Settings.AllowEdit = !columnViewModel.ReadOnly;
                }
                else {
                    unboundField.Settings.AllowEdit = false;
                }

                // Boolean columns offer only Equals and NotEquals, pick the operand from a
                // drop-down and edit through a check editor.
                if (columnViewModel.PropertyTypeKind == PropertyTypeKind.Boolean) {
                    unboundField.Settings.AllowRecordFiltering = allowRecordFiltering;
                    unboundField.Settings.FilterOperatorDropDownItems = ComparisonOperatorFlags.Equals | ComparisonOperatorFlags.NotEquals; // only operators which are valid for booleans
                    unboundField.Settings.FilterOperatorDefaultValue = ComparisonOperator.Equals;


                    unboundField.Settings.FilterOperandUIType = FilterOperandUIType.DropDownList;
                    unboundField.Settings.EditorType = typeof(XamCheckEditor);
                    unboundField.Settings.EditAsType = typeof(bool);
                    // The check-editor style comes from the application resources. A missing key,
                    // or a resource that is not a Style, leaves EditorStyle null.
                    unboundField.Settings.EditorStyle = Application.Current.Resources["XamCheckEditorStyle"] as Style;


                    if (columnViewModel.ColumnWidth != null) {
                        unboundField.Settings.Width = new FieldLength((double)columnViewModel.ColumnWidth);
                    }
                }
                else if ((columnViewModel.PropertyTypeKind == PropertyTypeKind.Integer) ||
                         (columnViewModel.PropertyTypeKind == PropertyTypeKind.Number) ||
                         (columnViewModel.PropertyTypeKind == PropertyTypeKind.Float)) {
                    unboundField.Settings.AllowRecordFiltering = allowRecordFiltering;
                    unboundField.Settings.FilterOperatorDropDownItems = ComparisonOperatorFlags.Equals | ComparisonOperatorFlags.NotEquals
                                                                      | ComparisonOperatorFlags.LessThan | ComparisonOperatorFlags.LessThanOrEqualsTo
                                                                      | ComparisonOperatorFlags.GreaterThan | ComparisonOperatorFlags.GreaterThanOrEqualsTo; // all operators which are valid for numeric values
                    unboundField.Settings.FilterOperatorDefaultValue = ComparisonOperator.Equals;

                    unboundField.Settings.EditorType = typeof(XamNumericEditor);
                    unboundField.Settings.EditorStyleSelector = new NumericCellEditorStyleSelector();
                    unboundField.Settings.CellClickAction = CellClickAction.EnterEditModeIfAllowed;
                    var stc = new NumericCellStyleSelector();
                    // This special case keys on the display name, not the column key. A column
                    // shown as "PercentageDone" gets the P2Right display style and a StringFormat
                    // with a trailing percent sign. All other numeric columns use the default
                    // style.
                    if (columnViewModel.DisplayName == "PercentageDone") {
                        stc.DisplayNumberStyle = NumberStyle.P2Right;
                        binding.StringFormat = "{}{0} %";
                    }
                    else {
                        stc.DisplayNumberStyle = NumberStyle.Default;
                    }

                    unboundField.Settings.CellValuePresenterStyleSelector = stc;
                    if (columnViewModel.ColumnWidth != null) {
                        unboundField.Settings.Width = new FieldLength((double)columnViewModel.ColumnWidth);
                    }
                }
                else if (columnViewModel.PropertyTypeKind == PropertyTypeKind.Currency) {
                    unboundField.Settings.AllowRecordFiltering = allowRecordFiltering;
                    unboundField.Settings.FilterOperatorDropDownItems = ComparisonOperatorFlags.Equals | ComparisonOperatorFlags.NotEquals
                                                                      | ComparisonOperatorFlags.LessThan | ComparisonOperatorFlags.LessThanOrEqualsTo
                                                                      | ComparisonOperatorFlags.GreaterThan | ComparisonOperatorFlags.GreaterThanOrEqualsTo; // all operators which are valid for numeric values
                    unboundField.Settings.FilterOperatorDefaultValue = ComparisonOperator.Equals;

                    unboundField.Settings.EditorType = typeof(XamNumericEditor);
                    unboundField.Settings.EditorStyleSelector = new NumericCellEditorStyleSelector();
                    unboundField.Settings.CellClickAction = CellClickAction.EnterEditModeIfAllowed;
                    unboundField.Settings.EditAsType = typeof(Double);
                    var stc = new NumericCellStyleSelector();
                    stc.DisplayNumberStyle = NumberStyle.P2Right;
                    unboundField.Format = "#,##0.00";
                    unboundField.Settings.CellValuePresenterStyleSelector = stc;

                    unboundField.Settings.SortComparer = new NaturalSortComparer();

                    if (columnViewModel.ColumnWidth != null) {
                        unboundField.Settings.Width = new FieldLength((double)columnViewModel.ColumnWidth);
                    }
                }
                else if(columnViewModel.PropertyTypeKind == PropertyTypeKind.PercentageAsNumber) {
                    unboundField.Settings.AllowRecordFiltering = allowRecordFiltering;
                    unboundField.Settings.FilterOperatorDropDownItems = ComparisonOperatorFlags.Equals | ComparisonOperatorFlags.NotEquals
                                                                      | ComparisonOperatorFlags.LessThan | ComparisonOperatorFlags.LessThanOrEqualsTo
                                                                      | ComparisonOperatorFlags.GreaterThan | ComparisonOperatorFlags.GreaterThanOrEqualsTo; // all operators which are valid for numeric values
                    unboundField.Settings.FilterOperatorDefaultValue = ComparisonOperator.Equals;

                    unboundField.Settings.FilterComparer = new NumberWithUnitComparer();

                    var numericCellStyleSelector = new NumericCellStyleSelector();
                    numericCellStyleSelector.DisplayNumberStyle = NumberStyle.NumberWithUnitRight;

                    unboundField.Settings.AllowEdit = false;
                    unboundField.Settings.CellValuePresenterStyleSelector = numericCellStyleSelector;
                    unboundField.Settings.SortComparer = new NaturalSortComparer();

                    unboundField.Converter = NumberWithUnitToNumberWithLocalizedUnitConverter.Instance;
                    unboundField.ConverterParameter = columnViewModel.EnumTypeName;
                    binding.StringFormat = "{}{0:N2}";

                    if (columnViewModel.ColumnWidth != null) {
                        unboundField.Settings.Width = new FieldLength((double)columnViewModel.ColumnWidth);
                    }
                }
                else if (columnViewModel.PropertyTypeKind == PropertyTypeKind.Enum) {
                    unboundField.Settings.AllowRecordFiltering = allowRecordFiltering;
                    unboundField.Settings.FilterOperatorDefaultValue = ComparisonOperator.Equals;

                    var valueBinding = new Binding {
                        Source = columnViewModel.EnumValues,
                        BindsDirectlyToSource = true,
                        Converter = EnumDictToLocalizedEnumDictConverter.Instance,
                        ConverterParameter = columnViewModel.EnumTypeName
                    };
                    var style = new Style(typeof(XamComboEditor));
                    style.Setters.Add(new Setter(XamComboEditor.ItemsSourceProperty, valueBinding));
                    style.Setters.Add(new Setter(XamComboEditor.SelectedItemProperty, "{Binding}"));
                    style.Setters.Add(new Setter(XamComboEditor.DisplayMemberPathProperty, "Value"));
                    style.Setters.Add(new Setter(XamComboEditor.ValuePathProperty, "Key"));

                    // User-defined enums sort by the position of each key in EnumValues, not by
                    // key or text. Example: keys [X,Y,Z] map to {X:0, Y:1, Z:2}. IndexOf searches
                    // the list once for each key.
                    if (columnViewModel.IsUserDefinedProperty) {
                        var keysCollection = columnViewModel.EnumValues.Keys.ToList();
                        var keysDictionary = keysCollection.ToDictionary(k => k, k => (long)keysCollection.IndexOf(k));

                        unboundField.Settings.SortComparer = new UserDefinedEnumValuePropertyComparer(keysDictionary);
                    }

                    // Set XamComboEditorStyle
                    SetComboEditorDefaultStyle(dataPresenter, style, columnViewModel);

                    unboundField.Settings.EditorType = typeof(XamComboEditor);
                    unboundField.Settings.EditorStyle = style;

                    if (columnViewModel.ColumnWidth != null) {
                        unboundField.Settings.Width = new FieldLength((double)columnViewModel.ColumnWidth);
                    }
                }
                else if (columnViewModel.PropertyTypeKind == PropertyTypeKind.EditableTextEnum) {
                    unboundField.Settings.AllowRecordFiltering = allowRecordFiltering;

                    var valueBinding = new Binding {
                        Source = columnViewModel.EnumValues,
                        BindsDirectlyToSource = true
                    };
                    var style = new Style(typeof(XamComboEditor));
                    style.Setters.Add(new Setter(XamComboEditor.ItemsSourceProperty, valueBinding));
                    style.Setters.Add(new Setter(XamComboEditor.SelectedItemProperty, "{Binding}"));
                    style.Setters.Add(new Setter(XamComboEditor.DisplayMemberPathProperty, "Value"));
                    style.Setters.Add(new Setter(XamComboEditor.ValuePathProperty, "Key"));
                    style.Setters.Add(new Setter(XamComboEditor.IsEditableProperty, true));

                    // Set XamComboEditorStyle
                    SetComboEditorDefaultStyle(dataPresenter, style, columnViewModel);

                    unboundField.Settings.EditorType = typeof(XamComboEditor);
                    unboundField.Settings.EditorStyle = style;
                    unboundField.Settings.SortComparer = new NaturalSortComparer();

                    if (columnViewModel.ColumnWidth != null) {
                        unboundField.Settings.Width = new FieldLength((double)columnViewModel.ColumnWidth);
                    }
                }
                else if (columnViewModel.PropertyTypeKind == PropertyTypeKind.EditableNumberEnum) {
                    unboundField.Settings.AllowRecordFiltering = allowRecordFiltering;

                    var valueBinding = new Binding {
                        Source = columnViewModel.EnumValues,
                        BindsDirectlyToSource = true
                    };
                    var style = new Style(typeof(XamComboEditor));
                    style.Setters.Add(new Setter(XamComboEditor.ItemsSourceProperty, valueBinding));
                    style.Setters.Add(new Setter(XamComboEditor.SelectedItemProperty, "{Binding}"));
                    style.Setters.Add(new Setter(XamComboEditor.DisplayMemberPathProperty, "Value"));
                    style.Setters.Add(new Setter(XamComboEditor.ValuePathProperty, "Key"));
                    style.Setters.Add(new Setter(XamComboEditor.IsEditableProperty, true));


                    SetComboEditorDefaultStyle(dataPresenter, style, columnViewModel);

                    unboundField.Settings.EditorType = typeof(XamComboEditor);
                    unboundField.Settings.EditorStyle = style;
                    unboundField.Settings.SortComparer = new NaturalSortComparer();

                    if (columnViewModel.ColumnWidth != null) {
                        unboundField.Settings.Width = new FieldLength((double)columnViewModel.ColumnWidth);
                    }
                }
                else if (columnViewModel.PropertyTypeKind == PropertyTypeKind.DateTime || columnViewModel.PropertyTypeKind == PropertyTypeKind.Date) {
                    unboundField.Settings.AllowRecordFiltering = allowRecordFiltering;
                    unboundField.Settings.FilterOperatorDropDownItems = ComparisonOperatorFlags.Equals | ComparisonOperatorFlags.NotEquals
                                                                      | ComparisonOperatorFlags.LessThan | ComparisonOperatorFlags.LessThanOrEqualsTo
                                                                      | ComparisonOperatorFlags.GreaterThan | ComparisonOperatorFlags.GreaterThanOrEqualsTo; // all operators which are valid for numeric values
                    unboundField.Settings.FilterOperatorDefaultValue = ComparisonOperator.Equals;

                    unboundField.Settings.EditorType = typeof(XamDateTimeEditor);
                    unboundField.Settings.EditAsType = typeof(DateTime);
                    // DateTime and Date columns use the column's own DateTimeFormat.
                    unboundField.Settings.EditorStyleSelector = GetDateTimeStyleSelector(columnViewModel.DateTimeFormat, columnViewModel.ReadOnly);

                    // UTC values are converted to local time for display.
                    if (columnViewModel.IsUtc) {
                        unboundField.Converter = UtcToLocalTimeConverter.Instance;
                    }

                    if (columnViewModel.ColumnWidth != null) {
                        unboundField.Settings.Width = new FieldLength((double)columnViewModel.ColumnWidth);
                    }
                }
                else if (columnViewModel.PropertyTypeKind == PropertyTypeKind.Binary) {
                    unboundField.DataType = typeof(BitmapImage);
                    unboundField.Converter = new ByteArrayToImageConverter();
                    unboundField.Settings.Width = new FieldLength(columnViewModel.ColumnWidth ?? 50, FieldLengthUnitType.Auto);
                }
                else if (columnViewModel.PropertyTypeKind == PropertyTypeKind.Picture) {
                    unboundField.DataType = typeof(BitmapImage);
                    unboundField.Converter = new ByteArrayToImageConverter();
                    unboundField.Settings.CellValuePresenterStyleSelector = new ImageFieldStyleSelector();

                    unboundField.Settings.AllowResize = false;
                    unboundField.Settings.Width = new FieldLength(18, FieldLengthUnitType.Pixel);
                }
                else if (columnViewModel.PropertyTypeKind == PropertyTypeKind.Text &&
                         columnViewModel.LargeTextFormat == LargeTextFormat.RTF) {
                    ConfigureRichTextEditorUnboundField(unboundField, columnViewModel, allowRecordFiltering, showRtfAsPlainText);
                }
                else if (columnViewModel.PropertyTypeKind == PropertyTypeKind.StateWithPosition) {
                    unboundField.Settings.AllowRecordFiltering = allowRecordFiltering;
                    unboundField.Settings.SortComparer = new StateSortComparer();
                    unboundField.Settings.FilterComparer = new StateSortComparer();
                    unboundField.Settings.Width = new FieldLength(columnViewModel.ColumnWidth ?? 160);
                    unboundField.Settings.CellValuePresenterStyleSelector = new StateCellStyleSelector(){ReadOnly = columnViewModel.ReadOnly};
                }
                else if (columnViewModel.PropertyTypeKind == PropertyTypeKind.StateWithPositionAndIcon) {
                    unboundField.Settings.AllowRecordFiltering = allowRecordFiltering;
                    unboundField.Settings.SortComparer = new StateSortComparer();
                    unboundField.Settings.FilterComparer = new StateSortComparer();
                    unboundField.Settings.Width = new FieldLength(columnViewModel.ColumnWidth ?? 200);
                    unboundField.Settings.CellValuePresenterStyleSelector = new StateWithIconCellStyleSelector(){ReadOnly = columnViewModel.ReadOnly};
                }
                else if (columnViewModel.PropertyTypeKind == PropertyTypeKind.Text ||
                         columnViewModel.PropertyTypeKind == PropertyTypeKind.XHtml) {
                    ConfigureTextOrXHtmlEditorUnboundField(unboundField, columnViewModel, allowRecordFiltering);
                }
                else if (columnViewModel.PropertyTypeKind == PropertyTypeKind.Link ||
                         columnViewModel.PropertyTypeKind == PropertyTypeKind.ProductlineWeblink) {
                    unboundField.Settings.EditorType = typeof(XamTextEditor);
                    unboundField.Settings.EditAsType = typeof(string);
                    unboundField.Settings.EditorStyleSelector = new HyperlinkCellStyleSelector();

                    unboundField.Settings.AllowRecordFiltering = allowRecordFiltering;
                    unboundField.Settings.SortComparer = new NaturalSortComparer();
                    unboundField.Settings.Width = new FieldLength(columnViewModel.ColumnWidth ?? 200);
                }
                else if (columnViewModel.PropertyTypeKind == PropertyTypeKind.EMail) {
                    unboundField.Settings.AllowRecordFiltering = allowRecordFiltering;
                    unboundField.Settings.SortComparer = new NaturalSortComparer();
                    unboundField.Settings.Width = new FieldLength(columnViewModel.ColumnWidth ?? 200);
                    unboundField.Settings.CellValuePresenterStyleSelector = new EMailCellStyleSelector();
                }
                else if (columnViewModel.PropertyTypeKind == PropertyTypeKind.StringWithIcon) {
                    unboundField.Settings.AllowRecordFiltering = allowRecordFiltering;
                    unboundField.Settings.SortComparer = new NaturalSortComparer();
                    unboundField.Settings.Width = new FieldLength(columnViewModel.ColumnWidth ?? 200);
                    unboundField.Settings.CellClickAction = CellClickAction.SelectRecord;
                    unboundField.Settings.EditorStyleSelector = new StringWithIconCellStyleSelector();
                }
                else if (columnViewModel.PropertyTypeKind == PropertyTypeKind.AssignedResourceInitials) {
                    unboundField.Settings.AllowRecordFiltering = allowRecordFiltering;
                    unboundField.Settings.FilterOperandUIType = FilterOperandUIType.TextBox;
                    unboundField.Settings.FilterComparer = new AssignedResourceInitialsComparer();
                    unboundField.Settings.FilterOperatorDropDownItems = ComparisonOperatorFlags.Equals | ComparisonOperatorFlags.NotEquals
                                                                      | ComparisonOperatorFlags.Contains | ComparisonOperatorFlags.DoesNotContain;
                    unboundField.Settings.EditAsType = typeof(string);
                    unboundField.Settings.FilterStringComparisonType = FieldSortComparisonType.CaseInsensitive;
                    unboundField.Settings.FilterEvaluator = new AssignedResourceInitialsFilterEvaluator();
                    unboundField.Settings.SortComparer = new NaturalSortComparer();
                    unboundField.Settings.Width = new FieldLength(columnViewModel.ColumnWidth ?? 200);
                    unboundField.Settings.CellValuePresenterStyleSelector = new AssignedResourceInitialsCellStyleSelector();
                }
                else if (columnViewModel.PropertyTypeKind == PropertyTypeKind.AssignedResource) {
                    unboundField.Settings.AllowRecordFiltering = allowRecordFiltering;
                    unboundField.Settings.FilterOperandUIType = FilterOperandUIType.TextBox;
                    unboundField.Settings.FilterOperatorDropDownItems = ComparisonOperatorFlags.Equals | ComparisonOperatorFlags.NotEquals
                                                                      | ComparisonOperatorFlags.Contains | ComparisonOperatorFlags.DoesNotContain;
                    unboundField.Settings.EditAsType = typeof(string);
                    unboundField.Settings.FilterStringComparisonType = FieldSortComparisonType.CaseInsensitive;
                    unboundField.Settings.FilterEvaluator = new AssignedResourceFilterEvaluator();
                    unboundField.Settings.SortComparer = new NaturalSortComparer();
                    unboundField.Settings.Width = new FieldLength(columnViewModel.ColumnWidth ?? 200);
                    unboundField.Settings.CellValuePresenterStyleSelector = new AssignedResourcesCellStyleSelector();
                }

                // Every non-detail column gets the indexer binding. Kinds that match no branch
                // keep the shared string settings and the default width.
                unboundField.Binding = binding;

                // Width changes on this field are forwarded to its column view model. RemoveField
                // detaches the handler.
                unboundField.PropertyChanged += OnFieldPropertyChanged;
            }

            return unboundField;
        }

        /// <summary>
        /// Returns false when any column is RTF text or ShowMultiLineRTF is set, otherwise true.
        /// Example: [Text/plain, Text/RTF] gives false. A null collection with the flag off gives
        /// true.
        /// </summary>
        private static bool IsCellVirtualizationAllowed(DataPresenterBase dataPresenter, IEnumerable<ColumnViewModel> columns) {
            if ((columns != null && columns.Any(c => (c.PropertyTypeKind == PropertyTypeKind.Text) && (c.LargeTextFormat == LargeTextFormat.RTF)))
                || (GetShowMultiLineRTF(dataPresenter)))           
            {
                return false;   
            }

            return true;
        }

        /// <summary>
        /// Reacts only to CellWidthResolved on unbound fields and ignores every other property
        /// change.
        /// </summary>
        private static void OnFieldPropertyChanged(object sender, PropertyChangedEventArgs e) {
            var changedField = sender as UnboundField;
            if (changedField == null) {
                return;
            }

            if (e.PropertyName == "CellWidthResolved") {
                UpdateColumnWidth(changedField);
            }
        }

        /// <summary>
        /// Copies a field's resolved width into the column with the same key. The column view model
        /// is looked up in the field's DataContext, taken as either grid view model type. Another
        /// DataContext, or no matching column, changes nothing. Because CreateUnboundField reads
        /// ColumnWidth, a field rebuilt later starts at the saved width.
        /// </summary>
        private static void UpdateColumnWidth(UnboundField field) {
            // Any exception from the lookup or the assignment is caught and ignored, so a resize
            // never raises an error here.
            try {
                ColumnViewModel cvm = null;
                var gridVm = field.DataContext as QueryGridViewModel;
                if (gridVm != null) {
                    cvm = gridVm.Columns.FirstOrDefault(c => c.Key == field.Name);
                }
                else {
                    var treeGridVm = field.DataContext as HierarchicalQueryGridViewModel;
                    if (treeGridVm != null) {
                        cvm = treeGridVm.Columns.FirstOrDefault(c => c.Key == field.Name);
                    }
                }

                if (cvm == null) {
                    return;
                }

                cvm.ColumnWidth = field.CellWidthResolved;
            }
            catch {
            }
        }

        /// <summary>
        /// Adds the shared combo-editor setters. A ReadOnly column shows its drop-down button only
        /// in edit mode. Otherwise, inside a hierarchical grid, a trigger does the same for rows
        /// whose value for this key is null.
        /// </summary>
        private static void SetComboEditorDefaultStyle(DataPresenterBase dataPresenter, Style style, ColumnViewModel columnViewModel) {
            if (columnViewModel.ReadOnly) {
                style.Setters.Add(new Setter(XamComboEditor.DropDownButtonDisplayModeProperty, DropDownButtonDisplayMode.OnlyInEditMode));
            }
            else if (columnViewModel.GetThisOrParentViewModelOfType<HierarchicalQueryGridViewModel>() != null) {
                //The CrossTable and all ColumnHeaders or ResultHeaders in HierarchicalQueryGrids should not be editable
                var trigger = new DataTrigger {  Binding = new Binding(string.Format("DataItem[{0}]", columnViewModel.Key)), Value = null };
                // The trigger binds DataItem[key]. For the key "Status" the path is
                // "DataItem[Status]", and the setter applies while that value is null.
                trigger.Setters.Add(new Setter(XamComboEditor.DropDownButtonDisplayModeProperty, DropDownButtonDisplayMode.OnlyInEditMode));
                style.Triggers.Add(trigger);
            }

            if (dataPresenter is XamTreeGrid) {
                //TreeGrids should only display its text in foreground because the from the selection brush is not visible against the dropdown button
                var foregroundBinding = new MultiBinding {
                    Converter = XamTreeGridTextForegroundBrushConverter.Instance,
                    Mode = BindingMode.OneWay
                };
                // The foreground is computed from the cell's IsSelected and IsEnabled state
                // through XamTreeGridTextForegroundBrushConverter.
                foregroundBinding.Bindings.Add(new Binding {
                    Path = new PropertyPath("IsSelected"),
                    Mode = BindingMode.OneWay
                });
                foregroundBinding.Bindings.Add(new Binding {
                    Path = new PropertyPath("IsEnabled"),
                    Mode = BindingMode.OneWay
                });
                // The setter targets TextBlock.ForegroundProperty with the combined binding. It is
                // only added for tree grids.
                style.Setters.Add(new Setter(TextBlock.ForegroundProperty, foregroundBinding));
            }
        }

        /// <summary>
        /// Maps DateTimeFormat to a style selector that carries the ReadOnly flag.
        /// </summary>
        private static StyleSelector GetDateTimeStyleSelector(DateTimeFormat dateTimeFormat, bool isReadOnly) {
            switch (dateTimeFormat) {
                case DateTimeFormat.DateTime:
                    return new DateTimeEditorStyleSelector() { ReadOnly = isReadOnly };
                case DateTimeFormat.Date:
                    return new DateEditorStyleSelector() { ReadOnly = isReadOnly };
            }
            // Formats other than DateTime and Date return null, which leaves the field without an
            // editor style selector.
            return null;
        }

        /// <summary>
        /// RTF cells are never edited in place: AllowEdit is false even though a click asks to
        /// enter edit mode. allowRecordFiltering is not applied here. The viewer is chosen by
        /// showRtfAsPlainText, the editor tag by ReadOnly, and the height is capped at 200.
        /// </summary>
        private static void ConfigureRichTextEditorUnboundField(UnboundField unboundField, ColumnViewModel columnViewModel, bool allowRecordFiltering, bool showRtfAsPlainText) {
            unboundField.Settings.AllowEdit = false;
            unboundField.Settings.CellClickAction = CellClickAction.EnterEditModeIfAllowed;
            if (showRtfAsPlainText) {
                unboundField.Settings.CellValuePresenterStyleSelector = new PlainTextViewerStyleSelector();
            }
            else {
                unboundField.Settings.CellValuePresenterStyleSelector = new RichTextViewerStyleSelector();
            }

            SetAdorningEditorTagValue(unboundField, columnViewModel);
            unboundField.Settings.CellMaxHeight = 200;
            SetFieldWidth(unboundField, columnViewModel);
        }

        /// <summary>
        /// Applies filtering, natural sorting and the default width for Text and XHtml columns.
        /// </summary>
        private static void ConfigureTextOrXHtmlEditorUnboundField(UnboundField unboundField, ColumnViewModel columnViewModel, bool allowRecordFiltering) {
            unboundField.Settings.AllowRecordFiltering = allowRecordFiltering;
            unboundField.Settings.SortComparer = new NaturalSortComparer();
            SetFieldWidth(unboundField, columnViewModel);
        }

        /// <summary>
        /// Stores a marker in the field's Tag: "RichTextViewer" for read-only columns and
        /// "RichTextEditor" otherwise.
        /// </summary>
        private static void SetAdorningEditorTagValue(UnboundField unboundField, ColumnViewModel columnViewModel) {
            var richTextEditorTagValue = columnViewModel.ReadOnly ? "RichTextViewer" : "RichTextEditor";
            unboundField.Tag = richTextEditorTagValue;
        }

        /// <summary>
        /// Uses the column's own width when it has one, otherwise the default. Example: ColumnWidth
        /// null gives 200 and ColumnWidth 120 gives 120.
        /// </summary>
        private static void SetFieldWidth(UnboundField unboundField, ColumnViewModel columnViewModel, int defaultValue = 200) {
            unboundField.Settings.Width = new FieldLength(columnViewModel.ColumnWidth ?? defaultValue);
        }
    }
}

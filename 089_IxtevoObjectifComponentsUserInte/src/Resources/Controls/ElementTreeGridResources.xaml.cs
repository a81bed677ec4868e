/*
 * Handlers for record presenters of an Infragistics data presenter that give an ElementTreeGrid
 * tree-like mouse and keyboard behaviour. Each handler first resolves the presenter's owning grid
 * and does nothing unless that grid is an ElementTreeGrid; most then call
 * ResetPreventRecordExpandCollapse before acting. Double-click toggles expansion or raises the
 * grid's double-click event, and right-click narrows the selection. The key handler maps Left,
 * Right, Space, F2, Delete and numeric-keypad multiply to navigation, selection, renaming,
 * deletion and recursive expansion. Renaming and deletion go through static helpers that check
 * grid flags and view-model access rights, and deletion also asks for confirmation.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using Infragistics.Windows.DataPresenter;
using Infragistics.Windows.Editors;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Extensions;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;


namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Resources.Controls
{
    /// <summary>
    /// Interaction logic for ElementTreeGridResources.xaml
    /// </summary>
    public partial class ElementTreeGridResources : ResourceDictionary
    {
        /// <summary>
        /// Reads DataRecord's private _propertyDescriptorProvider field once, through reflection.
        /// If the field is not found this is null, and HandleEditName then skips the path that
        /// needs it.
        /// </summary>
        private static readonly FieldInfo _descrtiptorProvideFieldInfo = typeof(DataRecord).GetField("_propertyDescriptorProvider", System.Reflection.BindingFlags.Instance |
                                                                                                                                    System.Reflection.BindingFlags.NonPublic);

        /// <summary>
        /// Styles the tooltip only when ToolTip already holds a ToolTip object; plain text or other
        /// tooltip content is left as is.
        /// </summary>
        private void DataRecordPresenter_Loaded(object sender, RoutedEventArgs e)
        {
            var presenter = sender as DataRecordPresenter;
            if (presenter == null)
            {
                return;
            }

            var dp = presenter.DataPresenter as ElementTreeGrid;
            if (dp == null)
            {
                return;
            }

            dp.ResetPreventRecordExpandCollapse();
            var toolTip = presenter.ToolTip as ToolTip;

            if (toolTip == null)
            {
                return;
            }

            toolTip.Style = dp.BrowserItemToolTipStyle;
        }

        private void DataRecordPresenter_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Only single-character input is forwarded, so empty text and multi-character
            // compositions are ignored.
            if (string.IsNullOrEmpty(e.Text) || e.Text.Length > 1)
            {
                return;
            }

            var presenter = sender as DataRecordPresenter;
            if (presenter == null)
            {
                return;
            }

            var dp = presenter.DataPresenter as ElementTreeGrid;
            if (dp == null)
            {
                return;
            }

            dp.OnDataRecordPresenterPreviewTextInput(sender, e);
        }

        private void DataRecordPresenter_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            var presenter = sender as DataRecordPresenter;
            if (presenter == null)
            {
                return;
            }

            var dp = presenter.DataPresenter as ElementTreeGrid;
            if (dp == null)
            {
                return;
            }

            dp.ResetPreventRecordExpandCollapse();
            var inputElement = e.OriginalSource as DependencyObject;

            // Double-clicks inside a cell being edited, or inside a FlowDocument, are left to that
            // content so they do not also expand or collapse the row.
            if (inputElement != null)
            {
                var cellValuePresenter = UiHelper.TryFindParent<CellValuePresenter>(inputElement);

                if (cellValuePresenter != null && cellValuePresenter.IsInEditMode)
                {
                    return;
                }

                var flowDocument = UiHelper.TryFindParent<FlowDocument>(inputElement);

                if (flowDocument != null)
                {
                    return;
                }
            }

            // Records with children toggle their expansion. Only leaf records raise
            // RecordDoubleClickEvent, with the clicked presenter as the source.
            if (presenter.DataRecord.HasChildren)
            {
                presenter.DataRecord.IsExpanded = !presenter.DataRecord.IsExpanded;
            }
            else
            {
                dp.RaiseEvent(new RoutedEventArgs(ElementTreeGrid.RecordDoubleClickEvent, sender));
            }
        }

        private void DataRecordPresenter_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            var presenter = sender as DataRecordPresenter;
            if (presenter == null)
            {
                return;
            }

            var dp = presenter.DataPresenter as ElementTreeGrid;
            if (dp == null)
            {
                return;
            }

            dp.ResetPreventRecordExpandCollapse();

            // Deselects only records whose data item is a ViewModel; other selected records stay
            // selected. The clicked row is then selected and made active, even if it was not
            // selected before.
            foreach (var record in dp.SelectedItems.Records)
            {
                if (record.IsDataRecord && ((DataRecord)record).DataItem is ViewModel)
                {
                    record.IsSelected = false;
                }
            }

            presenter.IsSelected = true;
            presenter.IsActive = true;
        }

        private void DataRecordPresenter_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            var presenter = sender as DataRecordPresenter;
            if (presenter == null)
            {
                return;
            }

            var dp = presenter.DataPresenter as ElementTreeGrid;
            if (dp == null)
            {
                return;
            }

            var dataRecord = presenter.Record as DataRecord;

            // While any cell of the record is in edit mode, every key passes through untouched, so
            // arrows, Space, F2 and Delete reach the editor instead of the tree.
            if (dataRecord == null || dataRecord.Cells == null || dataRecord.Cells.Any(cell => cell.IsInEditMode))
            {
                return;
            }

            dp.ResetPreventRecordExpandCollapse();

            if (e.Key == Key.Left)
            {
                if (!dp.HandleRecordNavigation)
                {
                    return;
                }

                // Left on a collapsed or childless record moves to its parent. The parent is
                // scrolled into view, the whole selection is cleared, and the parent becomes
                // selected and active. On an expanded record with children nothing is handled, and
                // the key continues.
                if ((!dataRecord.IsExpanded || !dataRecord.HasChildren) && dataRecord.ParentDataRecord != null)
                {
                    // focus parent
                    var parentRecord = dataRecord.ParentDataRecord;
                    dp.BringRecordIntoView(parentRecord);
                    dp.SelectedItems.Records.Clear();
                    parentRecord.IsSelected = true;
                    parentRecord.IsActive = true;

                    e.Handled = true;
                }
            }
            else if (e.Key == Key.Right)
            {
                if (!dp.HandleRecordNavigation)
                {
                    return;
                }

                // RecordNext makes the first child the active record, and its presenter is then
                // focused. The key is marked handled only if a presenter is found for that record.
                if (dataRecord.IsExpanded && dataRecord.HasChildren && dataRecord.ChildRecords[0] != null)
                {
                    // focus first child
                    dp.ExecuteCommand(DataPresenterCommands.RecordNext);
                    var selectedPresenter = RecordPresenter.FromRecord(dp.ActiveRecord);

                    if (selectedPresenter != null)
                    {
                        selectedPresenter.Focus();
                        e.Handled = true;
                    }
                }
            }
            else if (e.Key == Key.Space)
            {
                // Space toggles the ViewModel's own IsSelected flag, and only when record
                // selection is Extended.
                if (dp.FieldLayoutSettings != null && dp.FieldLayoutSettings.SelectionTypeRecord == Infragistics.Windows.Controls.SelectionType.Extended)
                {
                    var viewModel = dataRecord.DataItem as ViewModel;
                    if (viewModel != null)
                    {
                        viewModel.IsSelected = !viewModel.IsSelected;
                        e.Handled = true;
                    }
                }
            }
            else if (e.Key == Key.F2)
            {
                if (!dp.AllowEditNameOnF2KeyPressed)
                {
                    return;
                }

                HandleEditName(dp, dataRecord);
                e.Handled = true;
            }
            else if (e.Key == Key.Delete)
            {
                if (!dp.AllowDeleteItemsOnDelKeyPressed)
                {
                    return;
                }

                HandleDeleteItems(dp, dataRecord);
                e.Handled = true;
            }
            else if (e.Key == Key.Multiply)
            {
                // The subtree is expanded through LoadAndExpandRecordRecursively, but the key is
                // not marked handled, so it keeps routing.
                if (!dp.LoadChildrenOnExpanding)
                {
                    return;
                }

                if (dataRecord.HasChildren)
                {
                    dp.LoadAndExpandRecordRecursively(dataRecord);
                }
            }
        }

        /// <summary>
        /// Starts editing the Name cell, only for a ViewModel that is not a reference and has write
        /// access. It first sets the field's AllowEdit to true, which stays set afterwards. If the
        /// cell still reports that editing is not allowed, the record's descriptor provider is
        /// cleared through reflection while StartEditMode runs. The finally block restores the
        /// provider, so the record is never left without it, even if starting edit throws.
        /// </summary>
        private static void HandleEditName(ElementTreeGrid treeGrid, DataRecord dataRecord)
        {
            if (!(bool)treeGrid.GetValue(ElementTreeGrid.AllowEditNameOnF2KeyPressedProperty))
            {
                return;
            }

            var viewModel = dataRecord.DataItem as ViewModel;
            if (viewModel == null || viewModel.IsReferenceViewModel || !viewModel.HasWriteAccessKind)
            {
                return;
            }

            var field = dataRecord.FieldLayout.Fields.FirstOrDefault(fld => fld.Name == "Name");
            if (field == null)
            {
                return;
            }

            var cellValuePresenter = CellValuePresenter.FromRecordAndField(dataRecord, field);
            if (cellValuePresenter == null)
            {
                return;
            }

            field.AllowEdit = true;

            if (cellValuePresenter.IsEditingAllowed)
            {
                cellValuePresenter.StartEditMode();
            }
            else if (_descrtiptorProvideFieldInfo != null)
            {
                var originalValue = _descrtiptorProvideFieldInfo.GetValue(dataRecord);
                try
                {
                    _descrtiptorProvideFieldInfo.SetValue(dataRecord, null);
                    cellValuePresenter.StartEditMode();
                }
                finally
                {
                    _descrtiptorProvideFieldInfo.SetValue(dataRecord, originalValue);
                }
            }
        }

        /// <summary>
        /// Deletes the current selection after checks and a prompt. The selection comes from the
        /// top-most view model of the focused record's ViewModel, so a record without a ViewModel
        /// deletes nothing.
        /// </summary>
        private static void HandleDeleteItems(ElementTreeGrid treeGrid, DataRecord dataRecord)
        {
            if (!(bool)treeGrid.GetValue(ElementTreeGrid.AllowDeleteItemsOnDelKeyPressedProperty))
            {
                return;
            }

            treeGrid.ResetPreventRecordExpandCollapse();
            System.Collections.Generic.List<ViewModel> allSelectedItems = null;

            var viewModel = dataRecord.DataItem as ViewModel;

            if (viewModel != null)
            {
                allSelectedItems = viewModel.TopMostViewModel.GetSelectedChildren(true).ToList();
            }

            // Drops entries that are null or have no EntityId, and drops Project and Organization
            // entities. For example, a selection of two elements and one Project leaves two items.
            allSelectedItems = allSelectedItems?.Where(vm => vm != null && vm.EntityId != null && vm.EntityId.EntityTypeId != "Ixtevo.Objectif.Components.EntityComponent.Entities.Project" &&
                                                             vm.EntityId.EntityTypeId != "Ixtevo.Objectif.Components.EntityComponent.Entities.Organization")
                                                .ToList();

            // All or nothing: if any remaining item lacks delete access, no prompt is shown and
            // nothing is deleted.
            if (allSelectedItems == null || !allSelectedItems.Any() || allSelectedItems.Any(elem => !elem.HasDeleteAccessKind))
            {
                return;
            }

            // If any item is a Profile or FunctionalScope, the active database user must be an
            // administrator, or else the current user must be admin in the workspace context.
            // Otherwise the whole delete is dropped.
            if (allSelectedItems.Count(elem => elem.EntityId != null && (elem.EntityId.EntityTypeId == "Ixtevo.Objectif.Components.EntityComponent.Entities.Profile" ||
                                                                         elem.EntityId.EntityTypeId == "Ixtevo.Objectif.Components.EntityComponent.Entities.FunctionalScope"))
                > 0)
            {
                //exception Profile and Functional Scope
                if (ApplicationService.ActiveDatabaseUser == null || !ApplicationService.ActiveDatabaseUser.IsAdministrator)
                {
                    if (!WorkspaceService.CurrentUserIsAdminInContext())
                    {
                        return;
                    }
                }
            }

            string caption;
            string question;

            // The count chooses the texts: 2 or more items use the multi-target caption and
            // content keys, and 1 item uses the single-target keys. The count is at least 1 here
            // because of the earlier Any check.
            if (allSelectedItems.Count > 1)
            {
                caption = LocalizationService.Localize("DeleteElementService_ConfirmQuestion_Caption_MultiTarget");
                question = allSelectedItems.GetMultiElementDeleteMessageContent("DeleteElementService_ConfirmQuestion_Content_MultiTarget", "DeleteElementService_ConfirmQuestion_Content_MultiTarget_RefHint");
            }
            else
            {
                caption = LocalizationService.Localize("DeleteElementService_ConfirmQuestion_Caption_SingleTarget");
                question = allSelectedItems.FirstOrDefault().GetSingleElementDeleteMessageContent("DeleteElementService_ConfirmQuestion_Content_SingleTarget");
            }

            // Only OK proceeds. The operation receives the application's view model, the items, an
            // empty second list and false. An exception is recorded with ErrorProvider rather than
            // escaping the key handler.
            if (ViewModelService.ViewService.ConfirmOrCancel(question, caption) == DialogResult.OK)
            {
                try
                {
                    ViewModelService.ExecuteOperation("Ixtevo.Objectif.Components.CoreComponent.CoreServices.DeleteElementsService",
                                                      "DeleteElements",
                                                      ApplicationService.Application.ToViewModel(),
                                                      allSelectedItems, Enumerable.Empty<ViewModel>(), false);
                }
                catch (Exception exception)
                {
                    ErrorProvider.Instance.AddError(exception);
                }
            }
        }

        /// <summary>
        /// Tries the item's name, then its element name (both returned quoted), then the localized
        /// entity type name, then the cached stereotype name. It returns null when EntityId or
        /// StereoTypeId is missing, even if a localized type name exists. A localized result
        /// starting with @ counts as missing.
        /// </summary>
        private static string GetItemName(ViewModel item)
        {
            var name = item.TryGetName();

            if (!string.IsNullOrEmpty(name))
            {
                return QuotedString(name);
            }

            if (item.TryGetElementName(out name) && !string.IsNullOrEmpty(name))
            {
                return QuotedString(name);
            }

            if (item.EntityId == null || item.EntityId.StereoTypeId == null)
            {
                return null;
            }

            var localizedName = LocalizationService.Localize(item.EntityId.EntityTypeId);
            if (!string.IsNullOrEmpty(localizedName) && !localizedName.StartsWith("@"))
            {
                return localizedName;
            }

            return ApplicationService.WorkspaceMenu.GetStereotypeNameFromCache(item.EntityId.StereoTypeId);
        }

        /// <summary>
        /// Builds one bulleted line per named item, joined by newlines. If there are more names
        /// than maxCount, or some item gave no name, the list is cut to maxCount and "[…]" is
        /// appended. For example, 12 named items give 10 bullets plus "[…]", and 3 items with one
        /// unnamed give 2 bullets plus "[…]".
        /// </summary>
        private static string GetItemNames(System.Collections.Generic.IEnumerable<ViewModel> items, int maxCount = 10)
        {
            var list = items.Select(GetItemName)
                            .Where(name => !string.IsNullOrEmpty(name))
                            .Select(PrependDot)
                            .ToList();

            if (list.Count() > maxCount || items.Count() > list.Count())
            {
                list = list.Take(maxCount).ToList();
                list.Add("[…]");
            }

            return string.Join(Environment.NewLine, list);
        }

        private static string QuotedString(string name)
        {
            return string.Join(string.Empty, "\"", name, "\"");
        }

        private static string PrependDot(string name)
        {
            return string.Join(string.Empty, "• ", name);
        }
    }
}

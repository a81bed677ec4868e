/*
 * Attaches keyboard behaviour to XamGrid and GanttChartDataGrid controls through the
 * AllowDeleteItemsOnDelKeyPressed attached property. Setting it to true registers a PreviewKeyDown
 * handler, and setting it back to false removes that handler. The handler sends F5 to a refresh of
 * the top-most view model behind the grid, and sends Delete to a confirmed deletion of the view
 * models of the selected elements. The Delete path reads the IsEditing attached property, so a
 * control flagged as editing keeps the key for itself. Any exception thrown while handling either
 * key is reported to ErrorProvider instead of leaving the input event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using Infragistics.Controls.Grids;

using DlhSoft.Windows.Controls;

using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;

using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Extensions;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Extensions
{
    /// <summary>
    /// Provides attached properties to refresh grids with F5 and to delete their selected elements with the Delete key.
    /// </summary>
    public class CustomizedViewTypeKeyDownExtension : DependencyObject
    {
        /// <summary>
        /// Registers the attached property IsEditing.
        /// </summary>
        public static readonly DependencyProperty IsEditingProperty =
            DependencyProperty.RegisterAttached(
                "IsEditing",
                typeof(bool),
                typeof(CustomizedViewTypeKeyDownExtension),
                new PropertyMetadata(false));

        /// <summary>
        /// Returns true if control is in edit mode.
        /// </summary>
        /// <param name="obj">The <see cref="DependencyObject"/>.</param>
        /// <returns>True if obj is in edit mode; otherwise false.</returns>
        public static bool GetIsEditing(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsEditingProperty);
        }

        /// <summary>
        /// Sets IsEditing
        /// </summary>
        /// <param name="obj">The <see cref="DependencyObject"/>.</param>
        /// <param name="value">True if IsEditing; otherwise false.</param>
        public static void SetIsEditing(DependencyObject obj, bool value)
        {
            obj.SetValue(IsEditingProperty, value);
        }

        /// <summary>
        /// Registers the attached property AllowDeleteItemsOnDelKeyPressedProperty.
        /// </summary>
        public static readonly DependencyProperty AllowDeleteItemsOnDelKeyPressedProperty =
            DependencyProperty.RegisterAttached(
                "AllowDeleteItemsOnDelKeyPressed",
#pragma warning disable 612
                typeof(bool),
#pragma warning restore 612
                typeof(CustomizedViewTypeKeyDownExtension),
                new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, AllowDeleteItemsOnDelKeyPressedPropertyChanged));

        /// <summary>
        /// Returns true if control allows deleting elements with del key.
        /// </summary>
        /// <param name="obj">The <see cref="DependencyObject"/>.</param>
        /// <returns>True if obj allows deleting elements with del key; otherwise false.</returns>
        public static bool GetAllowDeleteItemsOnDelKeyPressed(DependencyObject obj)
        {
            return (bool)obj.GetValue(AllowDeleteItemsOnDelKeyPressedProperty);
        }

        /// <summary>
        /// Sets AllowDeleteItemsOnDelKeyPressed
        /// </summary>
        /// <param name="obj">The <see cref="DependencyObject"/>.</param>
        /// <param name="value">True if deleting elements with del key is allowed; otherwise false.</param>
        public static void SetAllowDeleteItemsOnDelKeyPressed(DependencyObject obj, bool value)
        {
            obj.SetValue(AllowDeleteItemsOnDelKeyPressedProperty, value);
        }

        /// <summary>
        /// WPF calls this only when the value changes, so OldValue and NewValue differ here. The
        /// handler is removed on a change from true to false and added on a change from false to
        /// true. This callback therefore never leaves two subscriptions on one element. Objects
        /// that are not FrameworkElements get no handler.
        /// </summary>
        private static void AllowDeleteItemsOnDelKeyPressedPropertyChanged(DependencyObject sender,
            DependencyPropertyChangedEventArgs e)
        {
            var fe = sender as FrameworkElement;
            if (fe == null)
                return;

            if ((bool)e.OldValue)
                fe.RemoveHandler(UIElement.PreviewKeyDownEvent, new KeyEventHandler(OnPreviewKeyDown));
            if ((bool)e.NewValue)
                fe.AddHandler(UIElement.PreviewKeyDownEvent, new KeyEventHandler(OnPreviewKeyDown));
        }

        /// <summary>
        /// Only F5 and Delete are acted on, and other keys pass through untouched. Every exception
        /// is caught and handed to ErrorProvider, so a failing refresh or delete does not propagate
        /// out of the key routing.
        /// </summary>
        private static void OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                switch (e.Key)
                {
                    case Key.F5:
                        HandleF5Key(sender, e);
                        break;
                    case Key.Delete:
                        HandleDeleteKey(sender, e);
                        break;
                }
            }
            catch (Exception ex)
            {
                ErrorProvider.Instance.AddError(ex);
            }
        }

        /// <summary>
        /// For a XamGrid, the grid's data is invalidated first, even when no view model is found,
        /// and then the TopMostViewModel of its DataContext is refreshed. Otherwise the sender is
        /// used when it is a GanttChartDataGrid, or else its nearest GanttChartDataGrid ancestor,
        /// and that grid's DataContext is refreshed the same way. Every early return leaves the
        /// event unhandled, so e.Handled is set only after a refresh was requested.
        /// </summary>
        private static void HandleF5Key(object sender, KeyEventArgs e)
        {
            if (sender is XamGrid)
            {
                (sender as XamGrid).InvalidateData(false);
                
                var currentViewModel = (sender as XamGrid).DataContext as ViewModel;
                if (currentViewModel == null)
                {
                    return;
                }
                
                ViewModelService.RefreshViewModelsWithAllLoadedChildren(new[] { currentViewModel.TopMostViewModel }, true);
            }
            else
            {
                GanttChartDataGrid currentGanttChartDataGrid = sender as GanttChartDataGrid;
                if (currentGanttChartDataGrid == null)
                {
                    var senderAsFrameworkElement = sender as FrameworkElement;
                    if (senderAsFrameworkElement == null)
                    {
                        return;
                    }

                    currentGanttChartDataGrid = UiHelper.TryFindParent<GanttChartDataGrid>(senderAsFrameworkElement);
                }

                if (currentGanttChartDataGrid == null)
                {
                    return;
                }
            
                var currentViewModel = currentGanttChartDataGrid.DataContext as ViewModel;
                if (currentViewModel == null)
                {
                    return;
                }
            
                ViewModelService.RefreshViewModelsWithAllLoadedChildren(new[] { currentViewModel.TopMostViewModel }, true);
            }
            e.Handled = true;
        }
        
        /// <summary>
        /// Gathers the view models behind the current selection, filters them, asks for
        /// confirmation and runs the DeleteElements operation. Nothing happens when the sender is
        /// not a FrameworkElement or when its IsEditing attached property is true.
        /// </summary>
        private static void HandleDeleteKey(object sender, KeyEventArgs e)
        {
            var element = sender as FrameworkElement;
            if (element == null || GetIsEditing(element))
            {
                return;
            }
            
            List<ViewModel> removeCandidates = null;
            
            var xamGrid = sender as XamGrid;
            if (xamGrid != null)
            {
                SelectedCellsCollection selectedCellsCollection = xamGrid.SelectionSettings.SelectedCells;
                // If any selected cell is being edited, the event is left unhandled so that Delete
                // reaches the cell editor instead of removing rows.
                if (selectedCellsCollection.Any(cell => cell.IsEditing))
                {
                    e.Handled = false;
                    return;
                }

                // Selected cells take precedence over selected rows. Several cells of one row
                // share the same row data, so Distinct keeps each view model once. For example,
                // selecting cells A1, B1 and A2 yields the view models of rows 1 and 2.
                if (selectedCellsCollection.Any())
                {
                    removeCandidates = selectedCellsCollection
                        .Select(cur => cur.Row.Data).OfType<ViewModel>().Distinct().ToList();
                }
                else
                {
                    var selectedRowsCollection = xamGrid.SelectionSettings.SelectedRows;
                    if (selectedRowsCollection.Any())
                    {
                        removeCandidates = selectedRowsCollection
                            .Select(cur => cur.Data).OfType<ViewModel>().Distinct().ToList();
                    }
                }
            }
            else
            {
                var ganttChartDataGrid = sender as GanttChartDataGrid;
                if (ganttChartDataGrid != null)
                {
                    // Each selected Gantt item is mapped through its Tag, and OfType drops any Tag
                    // that is not a ViewModel.
                    removeCandidates = ganttChartDataGrid.SelectedItems
                        .Select(cur => cur.Tag).OfType<ViewModel>().Distinct().ToList();
                
                    // With no selected items, the item of the current cell is the fallback. If its
                    // Tag is not a ViewModel, null is added here and then removed by the filter
                    // further down.
                    if (!removeCandidates.Any() && ganttChartDataGrid.CurrentCell.Item is GanttChartItem)
                    {
                        removeCandidates.Add((ganttChartDataGrid.CurrentCell.Item as GanttChartItem).Tag as ViewModel);
                    }
                }
            }
            
            // The attached property is read on the sender itself, and when it is false the key
            // press ends here.
            if (!(bool)element.GetValue(AllowDeleteItemsOnDelKeyPressedProperty))
            {
                return;
            }

            // Drops nulls, view models without an EntityId, and those of the Project and
            // Organization entity types, so those elements are never deleted from here. The
            // null-conditional operator keeps the list null when the sender was neither kind of
            // grid.
            removeCandidates = removeCandidates?
                .Where(vm => vm != null && vm.EntityId != null
                                        && vm.EntityId.EntityTypeId != "Ixtevo.Objectif.Components.EntityComponent.Entities.Project"
                                        && vm.EntityId.EntityTypeId != "Ixtevo.Objectif.Components.EntityComponent.Entities.Organization")
                .ToList();

            // Deletion is all or nothing. If one remaining candidate lacks HasDeleteAccessKind, no
            // dialog is shown and nothing is deleted. For example, three selected rows where one
            // lacks delete access result in no deletion at all.
            if (removeCandidates == null || !removeCandidates.Any() || removeCandidates.Any(elem => !elem.HasDeleteAccessKind))
            {
                return;
            }

            string caption;
            string message;

            // Two or more candidates use the multi-target caption and a message built from the
            // whole list, while exactly one candidate uses the single-target texts.
            if (removeCandidates.Count() > 1)
            {
                caption = LocalizationService.Localize("DeleteElementService_ConfirmQuestion_Caption_MultiTarget");
                message = ViewModelExtension.GetMultiElementDeleteMessageContent(removeCandidates, "DeleteElementService_ConfirmQuestion_Content_MultiTarget",
                    "DeleteElementService_ConfirmQuestion_Content_MultiTarget_RefHint");
            }
            else
            {
                caption = LocalizationService.Localize("DeleteElementService_ConfirmQuestion_Caption_SingleTarget");
                message = ViewModelExtension.GetSingleElementDeleteMessageContent(removeCandidates.FirstOrDefault(), 
                    "DeleteElementService_ConfirmQuestion_Content_SingleTarget");
            }

            // Only an OK result runs the operation, with the application's view model as context
            // and the filtered list as argument. Any other result leaves everything unchanged.
            if (ViewModelService.ViewService.ConfirmOrCancel(message, caption) == DialogResult.OK)
            {
                ViewModelService.ExecuteOperation("Ixtevo.Objectif.Components.CoreComponent.CoreServices.DeleteElementsService", 
                    "DeleteElements",
                    ApplicationService.Application.ToViewModel(),
                    removeCandidates);
            }
        }

        /// <summary>
        /// Looks for a display name in a fixed order: the view model's name, then its element name
        /// (both in double quotes), then the localized entity type id, then the stereotype name
        /// from the workspace menu cache. It returns null when the first two yield nothing and the
        /// EntityId or its StereoTypeId is null. A localized text that is empty or starts with '@'
        /// is skipped in favour of the cache.
        /// </summary>
        private static string GetItemName(ViewModel item) {
            string itemName = item.TryGetName();
            if (!string.IsNullOrEmpty(itemName)) {
                return QuotedString(itemName);
            }
            
            if (item.TryGetElementName(out itemName) && !string.IsNullOrEmpty(itemName)) {
                return QuotedString(itemName);
            }
            
            if (item.EntityId == null || item.EntityId.StereoTypeId == null) {
                return null;
            }
            
            var typeLocalized = LocalizationService.Localize(item.EntityId.EntityTypeId);
            if (!string.IsNullOrEmpty(typeLocalized) && !typeLocalized.StartsWith("@")) {
                return typeLocalized;
            }
            
            return ApplicationService.WorkspaceMenu.GetStereotypeNameFromCache(item.EntityId.StereoTypeId);
        }

        /// <summary>
        /// Builds a bullet list of names separated by new lines, skipping items without a name. The
        /// list is cut to maxCount entries and ends with '[…]' when there are more names than
        /// maxCount or when some items had no name. With maxCount 10, twelve named items give ten
        /// lines plus '[…]', and five items of which four have names give four lines plus '[…]'.
        /// </summary>
        private static string GetItemNames(IEnumerable<ViewModel> items, int maxCount = 10) {
            List<string> list = items.Select(GetItemName).Where(name => !string.IsNullOrEmpty(name)).Select(PrependDot).ToList();
            if (list.Count() > maxCount || items.Count() > list.Count()) {
                list = list.Take(maxCount).ToList();
                list.Add("[…]");
            }
            return string.Join(Environment.NewLine, list);
        }

        private static string QuotedString(string name) {
            return string.Join(string.Empty, "\"", name, "\"");
        }
        
        private static string PrependDot(string name) {
            return string.Join(string.Empty, "• ", name);
        }
    }
}

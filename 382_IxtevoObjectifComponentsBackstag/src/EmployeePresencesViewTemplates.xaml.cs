/*
 * Handles a click on a button inside a row of an employee presence grid. It climbs the visual tree
 * to the enclosing XamGrid and finds the entry view model behind the clicked button. If that entry
 * is an additional date row, it is removed: the date's entry list, break styles, overtime and the
 * grid's collection are updated, and the row above is then selected. Otherwise a new entry is
 * inserted for the same date, but only after the last existing entry of that date has an EntityId
 * and nonzero working time; if not, a warning is shown instead.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Infragistics.Controls.Grids;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Helpers;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageXaml.Resources.Helpers;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Resources.Controls;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.BackstageComponent.
    BackstageXaml.Resources.Templates
{
    /// <summary>
    /// EmployeePresencesViewTemplates.
    /// </summary>
    /// 
    public partial class EmployeePresencesViewTemplates : ResourceDictionary
    {
        /// <summary>
        /// Reads the clicked entry from e.Source, not sender. Sender only serves as the starting
        /// point for finding the grid, so it must sit inside that grid's visual tree.
        /// </summary>
        private void ExecuteAddNewRow(object sender, RoutedEventArgs e)
        {
            try
            {
                var currentControl = (DependencyObject)sender;

                // Walks up one parent at a time. GetParent returns null at the root, so a button
                // that is not hosted in a XamGrid makes the handler return without doing anything.
                while (!(currentControl is XamGrid))
                {
                    currentControl = VisualTreeHelper.GetParent(currentControl);

                    if (currentControl == null)
                    {
                        return;
                    }
                }

                var epsGrid = (XamGrid)currentControl;

                // Only grids bound to an ObservableCollection of EmployeePresenceEntryViewModel
                // are handled, because the entry is both looked up and changed in that collection.
                if (epsGrid.ItemsSource is not ObservableCollection<EmployeePresenceEntryViewModel> assignedTasks)
                {
                    return;
                }

                var rows = epsGrid.Rows;
                var selectedIndex = 0;
                // If the source is not a TransparentButton, the data context is null and the
                // pattern check below ends the handler.
                var datacontext = (e.Source as TransparentButton)?.DataContext;

                if (datacontext is not EmployeePresenceEntryViewModel
                        clickedEmployeePresenceRow)
                {
                    return;
                }

                // This position in the bound collection is used both as the removal index and as
                // the insertion point handed to the helpers.
                selectedIndex = assignedTasks.IndexOf(clickedEmployeePresenceRow);

                if (clickedEmployeePresenceRow.IsAdditionalDate)
                {
                    // remove it
                    if ((epsGrid.DataContext as
                        EmployeePresenceRecordingViewModel) is not
                        EmployeePresenceRecordingViewModel employeePresenceRecording)
                    {
                        return;
                    }

                    // The entries the recording view model holds for the clicked row's date. The
                    // clicked row is taken out of this per-date list first, so the styling and
                    // overtime steps below only see the entries that remain.
                    var employeePresenceForDate =
                        EmployeePresenceXamGridHelper
                            .GetEmployeePresencesForDate(
                                employeePresenceRecording,
                                clickedEmployeePresenceRow);

                    if (employeePresenceForDate.Contains(
                        clickedEmployeePresenceRow))
                    {
                        employeePresenceForDate.Remove(
                            clickedEmployeePresenceRow);
                    }

                    // Break styles and overtime are recomputed from the reduced per-date list
                    // before the row leaves the grid's own collection.
                    EmployeePresenceXamGridHelper.SetInvalidBreakStyle(
                        epsGrid, employeePresenceForDate);
                    EmployeePresenceHelper.RecalculateTotalOvertime(
                        clickedEmployeePresenceRow);
                    EmployeePresenceHelper.SetOvertimeForLastRow(
                        employeePresenceForDate);
                    EmployeePresenceHelper.
                        RemoveEmployeePresence(assignedTasks,
                        clickedEmployeePresenceRow, selectedIndex);

                    // Selects the row that sat directly above the removed one.
                    var selectRow = rows.ElementAt(selectedIndex - 1);
                    if (selectRow != null)
                    {
                        selectRow.IsSelected = true;
                    }
                }
                else
                {
                    // Comparing Date.Date ignores the time of day. Where is lazy, so it is
                    // evaluated again by LastOrDefault and by the OrderBy below.
                    var employeePresenceForSameDate =
                        assignedTasks.Where(emp =>
                        emp.Date.Date == clickedEmployeePresenceRow.Date.Date);
                    // The last matching entry in collection order, not the one with the latest
                    // TimeFrom.
                    var lastEmployeePresence =
                        employeePresenceForSameDate.LastOrDefault();

                    // if there is no EmployeePresenceForSameDate, don't create another line
                    if (lastEmployeePresence == null || lastEmployeePresence.
                        EntityId == null || lastEmployeePresence.
                        ActualWorkingTime == 0)
                    {
                        // Adding a row is refused while the newest entry of that date is unsaved
                        // (no EntityId) or has zero working time.
                        OutputProvider.Instance.AddMessage(MessageType.Warning,
                            "_MESSAGE_|EmployeePresencesView_Exception_AddNewRowWarning");

                        return;
                    }

                    // Hands over the same-date entries sorted by TimeFrom, together with the date
                    // and the clicked index, so the helper can build and place the new row.
                    EmployeePresenceHelper.CreateEmployeePresenceRow(
                        assignedTasks, employeePresenceForSameDate.OrderBy(
                        r => r.TimeFrom), clickedEmployeePresenceRow.Date,
                        selectedIndex);
                }
            }
            catch (Exception ex)
            {
            }
        }
    }
}

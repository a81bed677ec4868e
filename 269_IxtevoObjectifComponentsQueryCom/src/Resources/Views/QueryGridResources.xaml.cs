/*
 * Handles events raised by the cell templates of the query grids. Clicking a state cell opens a
 * state-selection menu. Its commands come from the row view model's current workflow and state.
 * Double-clicking a rich-text cell makes the owning grid raise a request for an adorning editor.
 * Initials lists are trimmed when they are resized, and also when their items change, through one
 * ItemsSource descriptor attached on Loaded and detached on Unloaded. Errors from hyperlinks and
 * from resource assignment go to the error provider.
 */
namespace Ixtevo.Objectif.Components.QueryComponent.QueryXaml.Resources.Views
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Windows;
    using System.Windows.Documents;
    using System.Windows.Input;
    using System.Windows.Navigation;
    using Infragistics.Windows.DataPresenter;
    using Infragistics.Windows.Editors;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Types;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
    using Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Extensions;
    using Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Resources.Helpers;
    using Ixtevo.Objectif.Components.QueryComponent.QueryViewModels;
    using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.RiaFramework.RiaViewModel;
    using Ixtevo.RiaFramework.RiaViewModel.Commands;

    // Additional resources with all types that can be returned by the query.
    public partial class QueryGridResources : ResourceDictionary
    {
        #region fields & constructors

        /// <summary>
        /// One descriptor for ItemsControl.ItemsSource, shared by every initials list; ItemsControl
        /// has no public event for a changed ItemsSource.
        /// </summary>
        private DependencyPropertyDescriptor _dpd = DependencyPropertyDescriptor.FromProperty(System.Windows.Controls.ItemsControl.ItemsSourceProperty, typeof(System.Windows.Controls.ItemsControl));

        #endregion

        #region methods

        private void StateMouseClick(object sender, MouseButtonEventArgs e)
        {
            // A state cell whose value is null opens no menu; any other sender goes on to the
            // handler.
            if (((sender is CellValuePresenter) && (((CellValuePresenter)sender).Value == null)))
            {
                return;
            }

            // The handler receives GetQueryChangeStateCommands as a delegate to build the commands
            // for the context view model.
            XamDataGridStateSelectionMenuExtension.QueryStateSelectionMenuOpeningEventHandler(sender, e, GetQueryChangeStateCommands);
        }

        private void RtvMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            OpenRtfEditor(sender);
        }

        private void OpenRtfEditor(object sender)
        {
            // Only a cell inside a XamDataGrid can request the editor; any other sender or data
            // presenter is ignored.
            CellValuePresenter cellValuePresenter = sender as CellValuePresenter;
            if (cellValuePresenter == null)
            {
                return;
            }

            XamDataGrid xamDataGrid = cellValuePresenter.DataPresenter as XamDataGrid;
            if (xamDataGrid == null)
            {
                return;
            }

            // The grid itself raises the routed request, so handlers for it on the grid receive
            // it.
            xamDataGrid.RaiseEvent(new UserInterfaceComponent.UiControls.XamDataGridExtensions.RequestAdorningEditorRoutedEventArgs(xamDataGrid));
        }

        /// <summary>
        /// Reads the current workflow and state from the named property of a flat or hierarchical
        /// query row, then asks the extension for commands from that state. Any other view model,
        /// or a property without a current state value, yields an empty list rather than null.
        /// </summary>
        private static List<DynamicViewModelCommand> GetQueryChangeStateCommands(ViewModel contextViewModel, string propertyName, IDynamicViewModelCommandExtension dynamicCommandExtension)
        {
            EntityId currentStateId;
            EntityId currentWorkflowId;

            RowViewModel currentRowViewModel = contextViewModel as RowViewModel;
            if (currentRowViewModel != null)
            {
                if (!currentRowViewModel.GetCurrentStateValue(propertyName, out currentWorkflowId, out currentStateId))
                {
                    return new List<DynamicViewModelCommand>();
                }
            }
            else
            {
                HierarchicalQueryRowViewModel currentHierarchicalQueryRowViewModel = contextViewModel as HierarchicalQueryRowViewModel;
                if (currentHierarchicalQueryRowViewModel != null)
                {
                    if (!currentHierarchicalQueryRowViewModel.GetCurrentStateValue(propertyName, out currentWorkflowId, out currentStateId))
                    {
                        return new List<DynamicViewModelCommand>();
                    }
                }
                else
                {
                    return new List<DynamicViewModelCommand>();
                }
            }

            // This line runs only after one lookup succeeded, so both ids are assigned; the state
            // id is passed before the workflow id.
            return dynamicCommandExtension.GetDynamicCommands(contextViewModel, currentStateId, currentWorkflowId).ToList();
        }

        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            try
            {
                // OriginalString passes the link as written, not in canonical form; failures go to
                // the error provider instead of leaving the handler.
                LinkControlHelper.TryOpenCurrentLink(e.Uri.OriginalString);
            }
            catch (Exception ex)
            {
                ErrorProvider.Instance.AddError(ex);
            }
        }

        private void StringWithIconCellEditGrid_GotFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                FrameworkElement stringWithIconEditGrid = sender as FrameworkElement;
                if (stringWithIconEditGrid == null)
                {
                    return;
                }

                // When the surrounding grid gets focus, focus is moved to the text editor inside
                // it, unless that editor already holds keyboard focus; exceptions here are
                // swallowed.
                XamTextEditor cellEditor = UiHelper.FindVisualChild<XamTextEditor>(stringWithIconEditGrid);
                if (!cellEditor.IsKeyboardFocusWithin)
                {
                    System.Windows.Input.FocusManager.SetFocusedElement(stringWithIconEditGrid, cellEditor);
                }
            }
            catch
            {
            }
        }


        private void InitialsItemsControl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            InitialsControlHelper.TrimmInitials(sender, e);
        }

        private void InitialsItemsControl_Loaded(object sender, RoutedEventArgs e)
        {
            System.Windows.Controls.ItemsControl grid = sender as System.Windows.Controls.ItemsControl;
            if (grid == null)
            {
                return;
            }

            if (_dpd != null)
			{
                // The list is subscribed on each Loaded and removed on Unloaded. Otherwise the
                // shared descriptor would keep holding lists that have left the visual tree.
                _dpd.AddValueChanged(grid, TrimInitialsOnItemsSourceChanged);
            }
        }

        private void InitialsItemsControl_UnLoaded(object sender, RoutedEventArgs e)
        {
            System.Windows.Controls.ItemsControl grid = sender as System.Windows.Controls.ItemsControl;
            if (grid == null)
            {
                return;
            }

            if (_dpd != null)
            {
                _dpd.RemoveValueChanged(grid, TrimInitialsOnItemsSourceChanged);
            }
        }

        private static void TrimInitialsOnItemsSourceChanged(object sender, EventArgs e)
        {
            // The trim is queued at Loaded priority rather than run at once, so it follows pending
            // layout of the new items; it gets null args because no size change occurred.
            Action action = () => InitialsControlHelper.TrimmInitials(sender, null);
            System.Windows.Threading.Dispatcher.CurrentDispatcher.BeginInvoke(action, System.Windows.Threading.DispatcherPriority.Loaded);
        }

        private void AssignResourceButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                System.Windows.Controls.Button button = sender as System.Windows.Controls.Button;
                if (button == null)
                {
                    return;
                }

                // Only a button whose data context implements IAssignedResourcesProperty opens the
                // dialog; exceptions are reported, not rethrown.
                IAssignedResourcesProperty assignedResourcesProperty = button.DataContext as IAssignedResourcesProperty;
                if (assignedResourcesProperty != null)
                {
                    AssignedResourcesPropertyExtension.OpenAndSaveAssignedResourcesDialog(assignedResourcesProperty);
                }
            }
            catch (Exception ex)
            {
                ErrorProvider.Instance.AddError(ex);
            }
        }

        #endregion
    }
}

/*
 * Code-behind for a tile board bound to a UserBoardViewModel. Clicking a user board tile turns its
 * open command into a routed command and executes it with the tile as target. During a drag, each
 * position change records a tile's new index. When the drag ends, those indices are matched to
 * tile view models and sent with the board to UpdateTileGroups, then the list is cleared and
 * moving is re-enabled. A wheel handler scrolls the content of an info icon's tooltip.
 */
using DevExpress.Xpf.LayoutControl;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageServices;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Extensions;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaXamlView;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageXaml.Resources.Views
{
    /// <summary>Interaction logic for UserBoardView.xaml</summary>
    public partial class UserBoardView : ResourceDictionary
    {
        #region Private fields
        /// <summary>
        /// Filled by ItemPositionChanged during a drag, then consumed and emptied by EndDrag. It
        /// can hold the same index more than once, and the matching tile is then added to the
        /// update list once per occurrence.
        /// </summary>
        private List<int> _changedTileIndices = new List<int>();

        #endregion

        #region EventHandler
        private void TileLayoutControlTileClick(object sender, TileClickEventArgs e)
        {
            var viewModel = e.Tile.DataContext as ViewModel;
            if (viewModel == null) return;

            IViewModelCommand command = null;
            // Only UserBoardTileViewModel tiles have a click action, and any other tile returns
            // without effect.
            if (viewModel is UserBoardTileViewModel)
            {
                // user board tile
                command = viewModel.Commands[@"Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands.UserBoardTileViewOpenCommand"];
            }
            else
            {
                return;
            }

            // The converter receives the command together with the tile. A null result means
            // nothing is executed.
            var routedCommand = ViewModelCommandConverter.Instance.Convert(new object[] { command, e.Tile }, typeof(object), null, null) as RoutedCommand;
            if (routedCommand != null)
            {
                routedCommand.Execute(viewModel, e.Tile);
            }
        }

        private void TileLayoutControlItemPositionChanged(object sender, DevExpress.Xpf.Core.ValueChangedEventArgs<int> e)
        {
            _changedTileIndices.Add(e.NewValue);
        }

        private void TileLayoutControl_EndDrag(object sender, EventArgs e)
        {
            var tileLayout = (TileLayoutControl)sender;
            // A drag that changed no position sends nothing to the service.
            if (_changedTileIndices.Count == 0) return;

            var viewModel = tileLayout.DataContext as UserBoardViewModel;
            if (viewModel == null) return;

            try
            {
                // Moving stays disabled while the update runs, and the finally block re-enables it
                // even if the operation throws.
                tileLayout.AllowItemMoving = false;
                // The lookup below compares each tile's TileIndex with the recorded new positions,
                // so the indices must be refreshed before it runs.
                viewModel.ResetTileIndices(); // otherwise selected index is old one

                var userViewModel = new List<ViewModel> { viewModel }; // refresh user

                var userBoardTileViewModel = new List<ViewModel>();
                // The board view model goes first in the items list, followed by each moved tile.
                // Recorded indices with no matching tile are skipped.
                userBoardTileViewModel.Add(viewModel);
                foreach (var changedTileIndex in _changedTileIndices)
                {
                    var tileViewModel = viewModel.FlatTileList.FirstOrDefault(cur => cur.TileIndex == changedTileIndex);
                    if (tileViewModel != null)
                    {
                        userBoardTileViewModel.Add(tileViewModel);
                    }
                }

                const string serviceid = @"Ixtevo.Objectif.Components.BackstageComponent.BackstageServices.UserBoardService";
                const string operationid = @"UpdateTileGroups";

                ViewModelService.ExecuteOperation(serviceid, operationid, ApplicationService.Application.ToViewModel(), userBoardTileViewModel, userViewModel, false);
            }
            catch (Exception ex)
            {
                ErrorProvider.Instance.AddError(ex);
            }
            finally
            {
                // Clearing in finally means a failed update does not carry stale indices into the
                // next drag.
                _changedTileIndices.Clear();
                tileLayout.AllowItemMoving = true;
            }
        }
        #endregion

        private void InfoIcon_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            var uiElement = sender as FrameworkElement;
            if (uiElement == null || uiElement.ToolTip == null) return;
            var scrollViewer = UiHelper.FindVisualChild<ScrollViewer>(uiElement.ToolTip as DependencyObject);
            if (scrollViewer != null)
                scrollViewer.ScrollToVerticalOffset(scrollViewer.VerticalOffset - e.Delta);
        }
    }
}

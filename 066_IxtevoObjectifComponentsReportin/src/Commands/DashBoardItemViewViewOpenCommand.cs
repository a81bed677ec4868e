/*
 * Opens the element behind a dashboard view item: first its workspace, then, if that succeeded, a
 * document pane showing the query result for the element. The element's entity type decides which
 * remote service operation runs the query. Three types are handled, and any other type yields
 * nothing to show. A wait cursor is held for the whole sequence and reset in a finally block.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels.Commands
{
    [CommandPosition(1100)]
    [CommandRequiredAccessRight(AccessKind.None)]
    [IsSessionContextIndependent]
    public class DashBoardItemViewViewOpenCommand : ViewModelCommand<DashBoardItemViewViewModel>
    {
        public override void Execute(DashBoardItemViewViewModel contextViewModel, object contextView)
        {
            if (contextViewModel.ContextElementId == null) return;

            try
            {
                ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(DashBoardItemViewViewModel));

                ViewModel workspace;
                var wasOpened = this.OpenElementWorkspace(contextViewModel, out workspace);
                // If the workspace could not be opened, no query runs and no pane is opened.
                if (!wasOpened)
                    return;

                var vm = this.QueryViewModel(contextViewModel);
                // An unhandled entity type or a null query result leaves only the workspace open.
                if (vm == null) return;

                WpfViewService.PaneService.OpenInDocumentContentHost(vm, true, true, false);
            }
            finally
            {
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }

        public bool OpenElementWorkspace(DashBoardItemViewViewModel contextViewModel,
            out ViewModel newWorkspaceContextViewModel)
        {
            return DashBoardItemGotoService.OpenElementWorkspace(contextViewModel.ContextElementId,
                out newWorkspaceContextViewModel);
        }

        /// <summary>
        /// Compares EntityTypeId with full entity type names by exact string equality. For example,
        /// a HierarchicalQuery element is routed to QueryHierarchicalQuery, while an unlisted type
        /// returns null.
        /// </summary>
        public ViewModel QueryViewModel(DashBoardItemViewViewModel contextViewModel)
        {
            // The null check is repeated here because this public method can be called without
            // going through Execute.
            if (contextViewModel.ContextElementId == null)
                return null;

            if (contextViewModel.ContextElementId.EntityTypeId ==
                "Ixtevo.Objectif.Components.EntityComponent.Entities.QueryInstance")
                return this.QueryQueryInstance(contextViewModel);

            if (contextViewModel.ContextElementId.EntityTypeId ==
                "Ixtevo.Objectif.Components.EntityComponent.Entities.CustomizedViewType")
                return this.QueryCustomizedViewType(contextViewModel);

            if (contextViewModel.ContextElementId.EntityTypeId ==
                "Ixtevo.Objectif.Components.EntityComponent.Entities.HierarchicalQuery")
                return this.QueryHierarchicalQuery(contextViewModel);

            return null;
        }

        /// <summary>
        /// Runs a service operation named by string ids, passing the element id and an empty
        /// view-model sequence; the refreshed-view-models list is created per call and not used
        /// afterwards.
        /// </summary>
        public ViewModel QueryCustomizedViewType(DashBoardItemViewViewModel contextViewModel)
        {
            var refreshedViewModels = new List<ViewModel>();
            var queryResult = ViewModelService.ExecuteOperation(
                "Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryRiaServices.TreeQueryService",
                "QueryCustomizedViewType", null, contextViewModel.ContextElementId,
                Enumerable.Empty<ViewModel>(), refreshedViewModels);

            return queryResult;
        }

        /// <summary>
        /// Query instances go through the Query operation of the query grid service.
        /// </summary>
        public ViewModel QueryQueryInstance(DashBoardItemViewViewModel contextViewModel)
        {
            var refreshedViewModels = new List<ViewModel>();
            var queryResult = ViewModelService.ExecuteOperation(
                "Ixtevo.Objectif.Components.QueryComponent.QueryServices.QueryGridService",
                "Query", null, contextViewModel.ContextElementId,
                Enumerable.Empty<ViewModel>(), refreshedViewModels);

            return queryResult;
        }
        
        /// <summary>
        /// Hierarchical queries use the same Query operation name, but on the hierarchical grid
        /// service.
        /// </summary>
        public ViewModel QueryHierarchicalQuery(DashBoardItemViewViewModel contextViewModel)
        {
            var refreshedViewModels = new List<ViewModel>();
            var queryResult = ViewModelService.ExecuteOperation(
                "Ixtevo.Objectif.Components.QueryComponent.QueryServices.HierarchicalQueryGridService",
                "Query", null, contextViewModel.ContextElementId,
                Enumerable.Empty<ViewModel>(), refreshedViewModels);

            return queryResult;
        }
    }

}

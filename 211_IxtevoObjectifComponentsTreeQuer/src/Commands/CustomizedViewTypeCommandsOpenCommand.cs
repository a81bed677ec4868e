/*
 * Opens the query result for a CustomizedViewType entity as a document, reusing an already open
 * top-most view when one matches. The UI overload forces a wait cursor, calls the model overload
 * with executeAsync false, and hands any non-null result to the pane service; the cursor is reset
 * in finally. The model overload searches the view model factory for a top-most view model whose
 * QueryId equals DevianceContextEntityId ignoring version, whose EntityId is of kind Entity and
 * whose view data type is not in the ignore list. A match is fully refreshed and returned;
 * otherwise the TreeQueryService operation QueryCustomizedViewType runs with empty view model
 * lists and no filters.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewModels.Commands
{
    [CommandRequiredAccessRight(AccessKind.Read)]
    [CommandPosition(100)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.CustomizedViewType")]
    [DefaultCommand]
    public class CustomizedViewTypeCommandsOpenCommand : GenericExecuteCmd
    {
        /// <summary>
        /// Together with OperationId below, this names the service operation the model overload of
        /// Execute runs when no existing view is reused.
        /// </summary>
        protected override string ModelServiceId
        {
            get { return "Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryRiaServices.TreeQueryService"; }
        }

        protected override string OperationId
        {
            get { return "QueryCustomizedViewType"; }
        }

        /// <summary>
        /// Only the context view model is listed, so no other view model is handed back for
        /// refresh.
        /// </summary>
        protected override List<ViewModel> GetViewModelsToRefresh(ViewModel contextViewModel)
        {
            return new List<ViewModel> { contextViewModel };
        }

        protected override bool GetExecuteAsync(ViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }

        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            // Because the reset sits in finally, the wait cursor is cleared even when Execute
            // throws or returns null.
            ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(ViewModel));
            try
            {
                ViewModel diffViewModel = Execute(contextViewModel, false);
                if (diffViewModel != null)
                {
                    // The result is activated in the document area and saved in the workspace layout.
                    WpfViewService.PaneService.OpenInDocumentContentHost(diffViewModel, activateDiagramAfterOpening: true, saveInLayout: true, refreshTabHeaderOnReactivate: false);
                }
            }
            finally
            {
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }

        public override ViewModel Execute(ViewModel contextViewModel, bool executeAsync)
        {
            // Views of these two view data types never count as reusable, so when only such a view
            // is open, a new result is still created.
            var diffViewsToIgnore = new List<string>
            {
                "Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.ProjectPlanDifferenceViewData",
                "Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.ActivityProjectPlanDifferenceViewData"
            };

            // ChangeContextElement-Fall: Wenn bereits eine TopMostView mit derselben View-To-Compare geöffnet ist,
            // muss die existierende TopMostView aktiviert und zurückgegeben werden.
            var existingTopMostView = ViewModelFactory.GetViewModels(v => v.QueryId != null && v.QueryId.EqualsIgnoreVersion(DevianceContextEntityId)
                                            && v.EntityId != null && v.EntityId.EntityIdKind == EntityIdKind.Entity
                                            && v.IsTopMostViewModel
                                            && !diffViewsToIgnore.Contains(v.ViewDataId.ViewDataTypeId))
                                            .FirstOrDefault();
            // If several view models match, FirstOrDefault takes the first one the factory yields.
            if (existingTopMostView != null)
            {
                ViewModelService.RefreshViewModel(existingTopMostView, LoadState.Full, true);
                return existingTopMostView;
            }
            else
            {
                // Regulärer Fall: Kein TopMostView-ViewModel vorhanden -> Neues anlegen.
                return ViewModelService.ExecuteOperation(ModelServiceId, OperationId, contextViewModel, DevianceContextEntityId, new List<ViewModel>(), Enumerable.Empty<Filter>(), new List<ViewModel>());
            }
        }
    }
}

/*
 * Default command for a kanban board that opens its pane. QueryViewModelToProceed runs
 * KanbanBoardService's QueryKanbanBoardPane operation for DevianceContextEntityId, passing the
 * context view model and no further input view models. It casts the result to
 * KanbanBoardPaneModel. A wait cursor is shown for the duration of the operation and reset in
 * finally. The inherited Execute then hands the result to ShowView, which opens a non-null pane in
 * the document content host.
 */
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Commands
{
    [CommandPosition(200)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.KanbanBoard")]
    [DefaultCommand]
    [CommandRequiredAccessRight(AccessKind.Read)]

    public class KanbanBoardCommandsOpenCommand : GenericProceedToNextViewCmd
    <KanbanBoardPaneModel> 
    {

        /// <summary>
        /// Plain protected properties rather than overrides. They feed only the ExecuteOperation
        /// call below.
        /// </summary>
        protected string ModelServiceId =>
            "Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.KanbanBoardService";
        protected string OperationId => "QueryKanbanBoardPane";

        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
            
        }

        public override KanbanBoardPaneModel QueryViewModelToProceed(
                 ViewModel contextViewModel)
        {
            ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(ViewModel));

            try
            {
                // Because of the "as" cast, any result of another type becomes null, and ShowView
                // then opens nothing.
                return ViewModelService.ExecuteOperation(ModelServiceId,
                OperationId, contextViewModel, DevianceContextEntityId, contextViewModel,
                System.Linq.Enumerable.Empty<ViewModel>(), false) as KanbanBoardPaneModel;
            }
            finally
            {
                // The reset runs after the return value has been computed, including when
                // ExecuteOperation throws.
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }

        protected override void ShowView(KanbanBoardPaneModel viewModelToShow)
        {
            if (viewModelToShow != null)
            {
                WpfViewService.PaneService.OpenInDocumentContentHost(viewModelToShow, true); 
            }
        }
    }
}

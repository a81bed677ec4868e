/*
 * Shows the history dialog for an activity or an activity revision, and is enabled only when the
 * session allows revisions. QueryViewModelToProceed loads the history dialog model for the current
 * entity id. When the context is an activity view model whose Gantt view is a project-plan type,
 * it links both the activity and the Gantt view to the dialog; otherwise it clears the plan link.
 * For a revision id it also highlights the newest history entry before that revision. Execute
 * shows the dialog and removes the dialog model from the view model factory when the dialog
 * closes.
 */
using System.Linq;

using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using static Ixtevo.RiaFramework.RiaViewModel.ViewModelService;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Commands
{
    /// <summary>
    /// Implements ShowHistoryCommand for ActivityViewModel.
    /// </summary>
    [CommandPosition(1200)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.Activity")]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ActivityRevision")]
    [CommandRequiredAccessRight(AccessKind.Write)]
    [IsSessionContextIndependent]
    public class ActivityCommandsShowHistoryCommand : GenericProceedToNextViewCmd<ActivityHistoryDialogModel>
    {
        /// <inheritdoc/>    
        public override bool CanExecute(ViewModel contextViewModel)
        {
            // Revision ids are not excluded here, so history is also available when the context
            // entity is a revision.
            return base.CanExecute(contextViewModel) && ((ObjectifSessionInfo)ViewModelService.SessionInfo).CreateRevisions && contextViewModel != null;
        }

        /// <inheritdoc/>
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            // Query the ViewModel to proceed
            ActivityHistoryDialogModel dialog = QueryViewModelToProceed(contextViewModel);

            // Show the ViewModel
            ViewService.ShowDialog(dialog, contextView, contextViewModel, result => { ViewModelFactory.RemoveViewModelInstanceFromFactory(dialog); });
        }

        /// <inheritdoc/>
        public override ActivityHistoryDialogModel QueryViewModelToProceed(ViewModel contextViewModel)
        {
            // DevianceContextEntityId may be a plain entity id or a RevisionEntityId; the dialog
            // model is queried with whichever one it is.
            var activityHistoryDialogModel = ViewModelService.QueryViewModel<ActivityHistoryDialogModel>(this.DevianceContextEntityId);
            {
                var activityToDevWin = contextViewModel as ActivityViewModel;
                if (activityToDevWin != null)
                {
                    var gantt = activityToDevWin.GanttViewModel;
                    // Only ProjectPlanViewModel and ActivityProjectPlanViewModel set the context.
                    // In every other branch only ContextProjectPlanViewModel is set to null, and
                    // ContextActivityViewModel is left as the query returned it.
                    if (gantt is ProjectPlanViewModel || gantt is ActivityProjectPlanViewModel)
                    {
                        activityHistoryDialogModel.ContextActivityViewModel = activityToDevWin;
                        activityHistoryDialogModel.ContextProjectPlanViewModel = gantt;
                    }
                    else
                        activityHistoryDialogModel.ContextProjectPlanViewModel = null;
                }
                else
                    activityHistoryDialogModel.ContextProjectPlanViewModel = null;

            }//revisons:
            var revisionEntityId = this.DevianceContextEntityId as Ixtevo.RiaFramework.RiaViewData.RevisionEntityId;
            if (revisionEntityId == null)
            {
                // A non-revision id returns the model without highlighting any entry.
                return activityHistoryDialogModel;
            }

            // Each entry's ElementHistoryEntryView is passed through a deferred Select. The
            // revision id determines which entry, the newest one before that revision, is
            // highlighted.
            HistoryDialogService.HighlightNewestEntryBeforeRevision(activityHistoryDialogModel.HistoryEntries.Select(he => he.ElementHistoryEntryView), 
                revisionEntityId);

            return activityHistoryDialogModel;
        }
    }
}

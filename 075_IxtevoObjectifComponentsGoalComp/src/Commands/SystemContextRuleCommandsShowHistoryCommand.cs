/*
 * Opens the history dialog for a system context rule or for one of its revisions. It needs write
 * access and a session whose CreateRevisions flag is set. When the command's deviance context is a
 * revision, the newest history entry before that revision is highlighted. The dialog's view model
 * is taken out of the factory once the dialog closes.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using static Ixtevo.RiaFramework.RiaViewModel.IViewServiceDelegates;
using System.Linq;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.Commands
{
    [CommandPosition(600)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextRule")]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.SystemContextRuleRevision")]
    [CommandRequiredAccessRight(AccessKind.Write)]
    [IsSessionContextIndependent]
    public class SystemContextRuleCommandsShowHistoryCommand : GenericProceedToNextViewCmd<SystemContextRuleHistoryDialogModel>
    {
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            // Only delegates to the base, which queries the model and then shows it.
            base.Execute(contextViewModel, contextView);
        }

        /// <inheritdoc />
        public override SystemContextRuleHistoryDialogModel QueryViewModelToProceed(ViewModel contextViewModel)
        {
            // If the base returns no model, or the deviance context is not a RevisionEntityId, the
            // model is returned untouched and nothing is highlighted.
            SystemContextRuleHistoryDialogModel model = base.QueryViewModelToProceed(contextViewModel);
            if (model == null || !(DevianceContextEntityId is RevisionEntityId rId))
            {
                return model;
            }
            // Projects each history entry to its ElementHistoryEntryView and lets the service
            // choose, relative to rId, which entry to highlight.
            HistoryDialogService.HighlightNewestEntryBeforeRevision(model.HistoryEntries.Select(he => he.ElementHistoryEntryView), rId);
            return model;
        }

        /// <inheritdoc />
        protected override void ShowView(SystemContextRuleHistoryDialogModel viewModelToShow)
        {
            // A null model from QueryViewModelToProceed means there is nothing to show, so no
            // dialog opens.
            if (viewModelToShow == null)
            {
                return;
            }

            // The close callback ignores the dialog result, so the model is removed from the
            // factory on every outcome.
            ViewModelService.ViewService.ShowDialog(viewModelToShow, null, null, result => {
                ViewModelFactory.RemoveViewModelInstanceFromFactory(viewModelToShow, true);
            });
        }
        
        /// <inheritdoc />
        public override bool CanExecute(ViewModel contextViewModel)
        {
            // The hard cast throws InvalidCastException if SessionInfo is not an
            // ObjectifSessionInfo. It is evaluated only after the base check passes, because &&
            // short-circuits.
            return base.CanExecute(contextViewModel)
                   && ((ObjectifSessionInfo)ViewModelService.SessionInfo).CreateRevisions;
        }
    }
}

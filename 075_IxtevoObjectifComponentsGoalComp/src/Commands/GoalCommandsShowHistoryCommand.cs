using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using static Ixtevo.RiaFramework.RiaViewModel.ViewModelService;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.Commands
{
    /// <summary>
    /// Provides a command for showing the history of a Goal.
    /// </summary>
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.Goal")]
    [CommandPosition(600)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.GoalRevision")]
    [IsSessionContextIndependent]
    public class GoalCommandsShowHistoryCommand : GenericProceedToNextViewCmd<GoalHistoryDialogModel>
    {
      /// <summary>
      /// Executes this command.
      /// </summary>
      /// <param name="contextViewModel">The contextViewModel.</param>
      /// <param name="contextView">The contextView.</param>
      public override void Execute(ViewModel contextViewModel,
            object contextView)
        {
            // The base class queries the history view model through the override below and then
            // calls ShowView.
            base.Execute(contextViewModel, contextView);
        }

      /// <summary>
      /// Queries the history dialog model. Highlights the newest entry before the revision if in revision context.
      /// </summary>
      /// <param name="contextViewModel">The context view model.</param>
      /// <returns></returns>
      public override GoalHistoryDialogModel QueryViewModelToProceed(ViewModel contextViewModel)
        {
         // The history is loaded first; highlighting applies only to entries that are already in
         // it.
         var goalHistory = base.QueryViewModelToProceed(contextViewModel);

            // if we're in revision context, highlight the latest revision
            if (goalHistory == null || !(DevianceContextEntityId is RiaFramework.RiaViewData.RevisionEntityId devianceRevision))
            {
                // For a plain entity id or a missing history, the history is returned without any highlighted entry.
                return goalHistory;
            }

         // The entry highlighted is the newest one before the revision being viewed, so the user
         // can see which state that revision matches.
         HistoryDialogService.HighlightNewestEntryBeforeRevision(goalHistory.HistoryEntries.Select(he => he.ElementHistoryEntryView), devianceRevision);

            // The same history instance is returned, with any highlight set on it.
            return goalHistory;
        }

      /// <summary>
      /// Shows the history of a Goal.
      /// </summary>
      /// <param name="viewModelToShow">The viewmodel that has been queried.</param>
      protected override void ShowView(GoalHistoryDialogModel viewModelToShow)
        {
            // A null history result ends the command without showing a dialog.
            if (viewModelToShow == null)
            {
                return;
            }

         // The history view model is removed from the factory once the dialog closes.
         ViewService.ShowDialog(viewModelToShow, null, null, result =>
         {
            // we don't need the viewmodel anymore
            ViewModelFactory.RemoveViewModelInstanceFromFactory(viewModelToShow);
         });
      }

        /// <summary>
        /// Determines whether this instance can execute for the specified context view model (revisions enabled in the session).
        /// </summary>
        ///<param name="contextViewModel">
        /// The view model on which the command is to be invoked.
        /// </param>
        /// <returns></returns>
        public override bool CanExecute(ViewModel contextViewModel)
        {
            // The same session flag as for creating revisions; the cast requires an
            // ObjectifSessionInfo session.
            return base.CanExecute(contextViewModel) && ((Components.CoreComponent.CoreViewDatas.ObjectifSessionInfo)ViewModelService.SessionInfo).CreateRevisions;
        }
    }
}

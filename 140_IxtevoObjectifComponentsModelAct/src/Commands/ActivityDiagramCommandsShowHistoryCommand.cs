/*
 * History command for activity diagrams and diagram revisions. It gets a history dialog model from
 * the base, highlights an entry when the context id is a revision, and shows the dialog. When the
 * dialog closes, the callback removes the dialog model from the view model factory. CanExecute
 * also requires the session's CreateRevisions flag, so the command is hidden from sessions without
 * revisions.
 */
using System.Linq;

using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using static Ixtevo.RiaFramework.RiaViewModel.ViewModelService;

namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels.Commands
{
   [CommandPosition(600)]
   [GenericeCommandForEntityType("Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityDiagram")]
   [GenericeCommandForEntityType("Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappersRevisions.ActivityDiagramRevision")]
   [CommandRequiredAccessRight(AccessKind.Read)]
   [IsSessionContextIndependent]
   public class ActivityDiagramCommandsShowHistoryCommand : GenericProceedToNextViewCmd<ModelActivityDiagramHistoryDialogModel>
   {
      public override void Execute(ViewModel contextViewModel, object contextView)
      {
         base.Execute(contextViewModel, contextView);
      }

      public override ModelActivityDiagramHistoryDialogModel QueryViewModelToProceed(ViewModel contextViewModel)
      {
         ModelActivityDiagramHistoryDialogModel result = base.QueryViewModelToProceed(contextViewModel);
         // For a non-revision context such as a plain diagram id, the as-cast gives null. The
         // result is then returned without any highlighting.
         RevisionEntityId revId = this.DevianceContextEntityId as RevisionEntityId;
         if (result == null || revId == null)
         {
            return result;
         }

         // Each history entry's ElementHistoryEntryView is passed with the revision id to the
         // highlighting service.
         HistoryDialogService.HighlightNewestEntryBeforeRevision(result.HistoryEntries.Select(he => he.ElementHistoryEntryView), revId);
         return result;
      }

      protected override void ShowView(ModelActivityDiagramHistoryDialogModel viewModelToShow)
      {
         // Without a dialog model nothing is shown and no callback is registered.
         if (viewModelToShow == null)
         {
            return;
         }

         ViewService.ShowDialog(viewModelToShow, null, null, result =>
         {
            // Runs after the dialog closes, whatever its result, and drops the dialog model from
            // the factory.
            ViewModelFactory.RemoveViewModelInstanceFromFactory(viewModelToShow, true);
         });
      }

      /// <summary>
      /// Return true if the command is executable, false otherwise.
      /// </summary>
      /// <param name="contextViewModel">
      /// The given context view model, can be null.
      /// </param>
      /// <returns>
      /// A true or false value.
      /// </returns>
      public override bool CanExecute(ViewModel contextViewModel)
      {
         bool result = base.CanExecute(contextViewModel);
         // The cast and CreateRevisions are evaluated only when the base result is true. A session
         // info that is not an ObjectifSessionInfo makes the cast throw.
         result = result && ((Objectif.Components.CoreComponent.CoreViewDatas.ObjectifSessionInfo)ViewModelService.SessionInfo).CreateRevisions;
         return result;
      }
   }
}

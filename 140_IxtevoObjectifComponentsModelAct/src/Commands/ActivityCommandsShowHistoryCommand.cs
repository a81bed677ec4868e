/*
 * History command for model activities and their revisions. It obtains a history dialog model,
 * marks an entry when the context is a revision, and shows the dialog. Once the dialog closes, the
 * dialog model is removed from the view model factory. CanExecute adds the session's
 * CreateRevisions flag to the base check, so history is offered only when the session allows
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
   [GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.ModelActivity")]
   [GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ModelActivityRevision")]
   [CommandRequiredAccessRight(AccessKind.Read)]
   [IsSessionContextIndependent]
   public class ActivityCommandsShowHistoryCommand : GenericProceedToNextViewCmd<ModelActivityHistoryDialogModel>
   {
      public override void Execute(ViewModel contextViewModel, object contextView)
      {
         base.Execute(contextViewModel, contextView);
      }

      public override ModelActivityHistoryDialogModel QueryViewModelToProceed(ViewModel contextViewModel)
      {
         ModelActivityHistoryDialogModel result = base.QueryViewModelToProceed(contextViewModel);
         // The as-cast gives null for a context id that is not a RevisionEntityId, such as a plain
         // activity id. That case returns the result without highlighting.
         RevisionEntityId revId = this.DevianceContextEntityId as RevisionEntityId;
         if (result == null || revId == null)
         {
            return result;
         }

         // Each history entry is projected to its ElementHistoryEntryView. Those views and the
         // revision id go to the highlighting service.
         HistoryDialogService.HighlightNewestEntryBeforeRevision(result.HistoryEntries.Select(he => he.ElementHistoryEntryView), revId);
         return result;
      }

      protected override void ShowView(ModelActivityHistoryDialogModel viewModelToShow)
      {
         // A null model means there is nothing to show, so no dialog is opened.
         if (viewModelToShow == null)
         {
            return;
         }

         ViewService.ShowDialog(viewModelToShow, null, null, result =>
         {
            // The close callback removes the dialog model from the factory, so the factory does
            // not keep it after the dialog is gone, whatever the dialog result.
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
         // Short-circuit: the session info is cast and CreateRevisions is read only when the base
         // check passes. A session info that is not an ObjectifSessionInfo makes the cast throw.
         result = result && ((Objectif.Components.CoreComponent.CoreViewDatas.ObjectifSessionInfo)ViewModelService.SessionInfo).CreateRevisions;
         return result;
      }
   }
}

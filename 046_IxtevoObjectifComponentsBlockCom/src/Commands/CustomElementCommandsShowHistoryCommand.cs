/*
 * Offers a read-access command for custom elements and their revisions that opens the element's
 * history dialog. QueryViewModelToProceed gets the history view model from the base, and when the
 * command runs on a revision, marks the newest history entry before that revision. ShowView
 * displays the dialog and, once it closes, removes the view model from the factory. The command is
 * enabled only when the base checks pass and the session allows creating revisions.
 */
namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands
{
   using System.Linq;

   using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
   using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
   using Ixtevo.Objectif.Components.EntityComponent.Entities;
   using Ixtevo.RiaFramework.RiaAccessScopes;
   using Ixtevo.RiaFramework.RiaViewData;
   using Ixtevo.RiaFramework.RiaViewModel;
   using Ixtevo.RiaFramework.RiaViewModel.Commands;

   [CommandPosition(600)]
   [GenericeCommandForEntityType("Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.CustomElement")]
   [GenericeCommandForEntityType("Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.CustomElementRevision")]
   [CommandRequiredAccessRight(AccessKind.Read)]
   [IsSessionContextIndependent]
   public class CustomElementCommandsShowHistoryCommand : GenericProceedToNextViewCmd<CustomElementHistoryDialogModel>
   {
      public override void Execute(ViewModel contextViewModel, object contextView)
      {
         base.Execute(contextViewModel, contextView);
      }

      public override CustomElementHistoryDialogModel QueryViewModelToProceed(ViewModel contextViewModel)
      {
         var viewModel = base.QueryViewModelToProceed(contextViewModel);

         // For a non-revision context, such as a plain custom element, the cast yields null and
         // the history is returned without highlighting.
         var idToHighlight = this.DevianceContextEntityId as RevisionEntityId;
         if (viewModel == null || idToHighlight == null)
         {
            return viewModel;
         }

         // The service works on the entry views rather than on the entries themselves, so each
         // entry is projected to its ElementHistoryEntryView.
         HistoryDialogService.HighlightNewestEntryBeforeRevision(viewModel.HistoryEntries.Select(he => he.ElementHistoryEntryView), idToHighlight);

         return viewModel;
      }

      protected override void ShowView(CustomElementHistoryDialogModel viewModelToShow)
      {
         // With no view model to show, no dialog is opened and nothing is removed from the
         // factory.
         if (viewModelToShow == null)
         {
            return;
         }

         ViewModelService.ViewService.ShowDialog(viewModelToShow, null, null, result =>
         {
            // The callback ignores the dialog result, so the view model is removed from the
            // factory however the dialog is closed.
            ViewModelFactory.RemoveViewModelInstanceFromFactory(viewModelToShow, true);
         });
      }

      /// <summary>
      /// Returns whether the command can be executed for the specified <paramref name="contextViewModel"/>.
      /// </summary>
      /// <param name="contextViewModel">The view model for which the command should be checked.</param>
      /// <returns>True if the command can be executed for the specified <paramref name="contextViewModel"/>, otherwise false.</returns>
      public override bool CanExecute(ViewModel contextViewModel)
      {
         // The cast throws if the session info is not an ObjectifSessionInfo; with && it runs only
         // after the base check passes.
         return base.CanExecute(contextViewModel) && ((ObjectifSessionInfo)ViewModelService.SessionInfo).CreateRevisions;
      }
   }
}

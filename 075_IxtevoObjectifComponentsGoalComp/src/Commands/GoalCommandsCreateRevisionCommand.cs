using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using static Ixtevo.RiaFramework.RiaViewModel.ViewModelService;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.Commands
{
   /// <summary>
   /// Provides a command for creating a revision of a Goal.
   /// </summary>
   [GenericeCommandForEntityType("Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.Goal")]
   [CommandPosition(500)]
   [CommandRequiredAccessRight(AccessKind.Create)]
   public class GoalCommandsCreateRevisionCommand : GenericExecuteWithDialogCmd<RevisionInfoDialogModel>
   {
      /// <summary>
      /// Gets the model service identifier.
      /// </summary>
      /// <value>The model service identifier.</value>
      protected override string ModelServiceId => "Ixtevo.Objectif.Components.CoreComponent.CoreServices.RevisionService";

      /// <summary>
      /// Gets the operation identifier.
      /// </summary>
      /// <value>The operation identifier.</value>
      protected override string OperationId => "CreateRevision";

      /// <summary>
      /// Gets the view models to refresh.
      /// </summary>
      /// <param name="contextViewModel">The context view model.</param>
      protected override List<ViewModel> GetViewModelsToRefresh(ViewModel contextViewModel,
            RevisionInfoDialogModel inputViewModel)
      {
         // Only the context view model is refreshed, so that it shows the new revision state after
         // the operation.
         return new List<ViewModel> { contextViewModel };
      }

      /// <summary>
      /// Gets a value indicating whether the command should be executing asynchronously.
      /// </summary>
      /// <param name="contextViewModel"></param>
      /// <param name="inputViewModel"></param>
      /// <returns></returns>
      protected override bool GetExecuteAsync(ViewModel contextViewModel, RevisionInfoDialogModel inputViewModel)
      {
         // Returns the base decision unchanged for the revision operation.
         return base.GetExecuteAsync(contextViewModel, inputViewModel);
      }

      /// <summary>
      /// Executes the Goal Create Revision command.
      /// </summary>
      /// <param name="contextViewModel">The contextViewModel.</param>
      /// <param name="contextView">The contextView.</param>
      public override void Execute(ViewModel contextViewModel,
         object contextView)
      {
         // Any exception from the dialog or the revision operation is shown to the user as an
         // error box instead of being passed upward.
         try
         {
            base.Execute(contextViewModel, contextView);
         }
         catch (Exception)
         {
            // The message key is spelled "Connot" while the caption key is spelled "Cannot"; both
            // must match the resource names exactly.
            string title = LocalizationService.Localize("CoreComponent_Exceptions_CannotCreateRevision_ErrorCaption");
            string message = LocalizationService.Localize("CoreComponent_Exceptions_ConnotCreateRevision_ErrorMessage");
            ViewService.ShowErrorMessageBox(message, title, contextViewModel);
         }
      }

      /// <summary>
      /// Executes the Goal Create Revision command, initialised by the dialog model RevisionInfoDialogModel.
      /// </summary>
      /// <param name="contextViewModel">The context view model.</param>
      /// <param name="dialogModel">The revision dialog view model.</param>
      /// <param name="executeAsync"></param>
      /// <returns></returns>
      public override ViewModel Execute(ViewModel contextViewModel, RevisionInfoDialogModel dialogModel, bool executeAsync)
      {
         try
         {
            // The output line is written first so the success or failure text below can be
            // appended to that same last message.
            OutputProvider.Instance.AddMessage(LocalizationService.BuildMessage("Revision_CreateRevision"));

            // The output message is added before this call, so a failure here still leaves a line
            // that can be marked as failed.
            var result = base.Execute(contextViewModel, dialogModel, executeAsync);

            // This is reached only if the base Execute did not throw.
            OutputProvider.Instance.AddToLastMessage(LocalizationService.BuildMessage("OutputProvider_Succeeded"));

            return result;
         }
         catch (Exception)
         {
            OutputProvider.Instance.AddToLastMessage(LocalizationService.BuildMessage("OutputProvider_Failed"));
            throw;
         }
      }

      /// <summary>
      /// Determines whether this instance can execute for the specified context view model.
      /// </summary>
      /// <param name="contextViewModel">The context view model.</param>
      /// <returns></returns>
      public override bool CanExecute(ViewModel contextViewModel)
      {
         // The cast requires the session info to be an ObjectifSessionInfo; the command is offered
         // only when revisions are enabled for the session.
         return base.CanExecute(contextViewModel) && ((Components.CoreComponent.CoreViewDatas.ObjectifSessionInfo)ViewModelService.SessionInfo).CreateRevisions;
      }
   }
}

/*
 * Creates a revision of a process state machine from its diagram window, calling the
 * CreateRevision operation of the core revision service after a revision info dialog. The outer
 * Execute runs the base dialog flow and turns any exception into a localised error box. The inner
 * Execute makes the service call under a wait cursor, logs its progress to the output provider and
 * rethrows failures. The command is offered only when the session allows creating revisions.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewModels.Commands
{
    /// <summary>Defines the ProcessStateMachineDiagramWindowCreateRevisionCommand.</summary>
	[CommandPosition(1600)]
	[CommandRequiredAccessRight(AccessKind.Write)]
	public class ProcessStateMachineDiagramWindowCreateRevisionCommand : ExecuteWithDialogCmd<ProcessStateMachineDiagramWindowModel, RevisionInfoDialogModel>
	{
        /// <see cref="ExecuteWithDialogCmd{T, T2}.ModelServiceId"/>
        protected override string ModelServiceId => "Ixtevo.Objectif.Components.CoreComponent.CoreServices.RevisionService";

        /// <see cref="ExecuteWithDialogCmd{T, T2}.OperationId"/>
        protected override string OperationId => "CreateRevision";

		/// <see cref="ExecuteWithDialogCmd{T, T2}.Execute(T, Object)"/>
		public override void Execute(ProcessStateMachineDiagramWindowModel contextViewModel, object contextView)
			{
			try
				{
				// Runs the base flow for this command's dialog.
				base.Execute(contextViewModel, contextView);
				}
			catch(Exception)
				{
				// Any exception reaching this point is reported to the user here and does not
				// propagate further.
				var errorCaption = LocalizationService.Localize("CoreComponent_Exceptions_CannotCreateRevision_ErrorCaption");
				var errorMessage = LocalizationService.Localize("CoreComponent_Exceptions_ConnotCreateRevision_ErrorMessage");
				ViewModelService.ViewService.ShowErrorMessageBox(errorMessage, errorCaption, contextViewModel);
				}
			}

		/// <see cref="ExecuteWithDialogCmd{T, T2}.Execute(T, T2, Boolean)"/>
        public override ViewModel Execute(ProcessStateMachineDiagramWindowModel contextViewModel, RevisionInfoDialogModel dialogModel, bool executeAsync)
			{
			try
				{
				// The wait cursor is forced for the whole operation. The finally block resets it
				// on success and on failure alike.
				ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(ProcessStateMachineDiagramWindowModel));
				// This starts a progress message. The success or failure text later appended to it
				// completes the same line.
				OutputProvider.Instance.AddMessage(LocalizationService.BuildMessage("Revision_CreateRevision"));

                // The operation targets a system view model of the state machine that owns the
                // diagram, not the window model.
                var systemProcessStateMachineViewModel = new SystemProcessStateMachineViewModel();
                systemProcessStateMachineViewModel.Init(contextViewModel.OwnerEntityId);

				// Holds only the diagram window (see GetViewModelsToRefresh below).
				var vmsToRefresh = GetViewModelsToRefresh(contextViewModel, dialogModel);

				// Do not send the RevisionEntry data to the service.  Just the Iteration & Artefact Ids
				ViewModelFactory.RemoveViewModelInstanceFromFactory(dialogModel, true);

				// The inputs are gathered only after the dialog instance has been removed from the
				// factory.
				var inputVms = GetInputViewModels(contextViewModel, dialogModel);

                // The result of the revision operation is returned to the caller unchanged.
                var result = ViewModelService.ExecuteOperation(ModelServiceId, OperationId, systemProcessStateMachineViewModel, inputVms, vmsToRefresh, executeAsync);
				OutputProvider.Instance.AddToLastMessage(LocalizationService.BuildMessage("OutputProvider_Succeeded"));

				return result;
				}
			catch(Exception)
				{
				// Appends the failure text to the progress line and rethrows the original
				// exception.
				OutputProvider.Instance.AddToLastMessage(LocalizationService.BuildMessage("OutputProvider_Failed"));
				throw;
				}
			finally
				{
				// Runs on both paths, so the cursor override never outlives the call.
				ViewModelService.CursorService.ResetOverrideCursor();
				}
			}

        /// <see cref="ExecuteWithDialogCmd{T, T2}.CanExecute(T)"/>
        public override bool CanExecute(ProcessStateMachineDiagramWindowModel contextViewModel)
            {
            // The session info must be an ObjectifSessionInfo or the cast throws. Its
            // CreateRevisions flag is required in addition to the base checks.
            return base.CanExecute(contextViewModel) &&
                ((ObjectifSessionInfo)ViewModelService.SessionInfo).CreateRevisions;
            }


		/// <see cref="ExecuteWithDialogCmd{T, T2}.GetViewModelsToRefresh(T, T2)"/>
        protected override List<ViewModel> GetViewModelsToRefresh(ProcessStateMachineDiagramWindowModel contextViewModel, RevisionInfoDialogModel inputViewModel)
			{
			// Only the diagram window is refreshed after the revision is created.
			return new List<ViewModel>()
				{
				contextViewModel
				};
			}

		/// <see cref="ExecuteWithDialogCmd{T, T2}.GetExecuteAsync"/>
        protected override bool GetExecuteAsync(ProcessStateMachineDiagramWindowModel contextViewModel, RevisionInfoDialogModel inputViewModel)
			{
			// Returns the base decision unchanged.
			return base.GetExecuteAsync(contextViewModel, inputViewModel);
			}
		}
}

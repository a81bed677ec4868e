/*
 * Creates a new revision of a state machine after revision details are entered in a dialog,
 * calling the revision service's CreateRevision operation. The two-argument Execute runs the base
 * flow and turns any exception into a localized error box. The three-argument Execute writes a
 * start line to the output provider and appends success or failure to it. Only the context view
 * model is refreshed, and the command is offered only when the base check passes and the session
 * allows creating revisions.
 */
#region Using Directives

using System;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaAccessScopes;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;

#endregion

namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewModels.Commands
{
	/// <summary>
	/// Creates a new revision of the state machine. 
	/// </summary>
	[CommandPosition(500)]
	[GenericeCommandForEntityType(typeof(IStateMachine))]
	[CommandRequiredAccessRight(AccessKind.Write)]

	public class StateMachineCommandsCreateRevisionCommand : GenericExecuteWithDialogCmd<RevisionInfoDialogModel>
	{
		#region Properties

		/// <inheritdoc />
		protected override string ModelServiceId
		{
			get { return "Ixtevo.Objectif.Components.CoreComponent.CoreServices.RevisionService"; }
		}

		/// <inheritdoc />
		protected override string OperationId
		{
			get { return "CreateRevision"; }
		}

		#endregion

		#region Methods
		/// <inheritdoc />
		protected override List<ViewModel> GetViewModelsToRefresh(ViewModel contextViewModel, RevisionInfoDialogModel inputViewModel)
		{
			return new List<ViewModel> { contextViewModel };
		}

		/// <inheritdoc />
		protected override bool GetExecuteAsync(ViewModel contextViewModel, RevisionInfoDialogModel inputViewModel)
		{
			return base.GetExecuteAsync(contextViewModel, inputViewModel);
		}

		/// <inheritdoc />
		public override void Execute(ViewModel contextViewModel, object contextView)
		{
			try
			{
				// Any exception from the base flow is caught here and not rethrown, so the caller
				// never sees it and the user gets an error box instead.
				base.Execute(contextViewModel, contextView);
			}
			catch (Exception)
			{
				var message = LocalizationService.Localize("CoreComponent_Exceptions_CannotCreateRevision_ErrorCaption");
				var caption = LocalizationService.Localize("CoreComponent_Exceptions_ConnotCreateRevision_ErrorMessage");

				ViewModelService.ViewService.ShowErrorMessageBox(caption, message, contextViewModel);
			}
		}

		/// <inheritdoc />
		public override ViewModel Execute(
			ViewModel contextViewModel,
			RevisionInfoDialogModel dialogModel,
			bool executeAsync)
		{
			try
			{
				// The start message is written before the base call so that the success or failure
				// text can be appended to it as the last message.
				OutputProvider.Instance.AddMessage(LocalizationService.BuildMessage("Revision_CreateRevision"));

				var result = base.Execute(contextViewModel, dialogModel, executeAsync);

				OutputProvider.Instance.AddToLastMessage(LocalizationService.BuildMessage("OutputProvider_Succeeded"));

				return result;
			}
			catch (Exception)
			{
				OutputProvider.Instance.AddToLastMessage(LocalizationService.BuildMessage("OutputProvider_Failed"));
				// After the output is marked as failed, the exception is rethrown unchanged, so
				// callers still see the failure.
				throw;
			}
		}

		#endregion

		/// <inheritdoc />
		public override bool CanExecute(ViewModel contextViewModel)
		{
			// create revision rights:
			return base.CanExecute(contextViewModel) && ((ObjectifSessionInfo)ViewModelService.SessionInfo).CreateRevisions;
		}
	}
}

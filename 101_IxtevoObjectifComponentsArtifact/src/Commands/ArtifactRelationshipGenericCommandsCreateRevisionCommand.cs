/*
 * Write-access context-menu command that opens a revision info dialog and creates a revision of an
 * artifact relationship through the CreateRevision operation of the revision service. The
 * view-level Execute turns any exception from the base dialog flow into a localized error message
 * box. The dialog-model Execute records progress and outcome in the output provider and rethrows.
 * The command is offered only when the session allows revisions.
 */
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.ArtifactComponent.ArtifactViewModels.Commands
{
	/// <summary>
	/// Creates a new revision.
	/// </summary>
	[CommandPosition(200)]
	[GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.ArtifactRelationship")]
	[CommandRequiredAccessRight(AccessKind.Write)]
	[GenericCommandContextMenuBehavior]
	public class ArtifactRelationshipGenericCommandsCreateRevisionCommand : GenericExecuteWithDialogCmd<RevisionInfoDialogModel>
	{
		#region implemented abstract members of  GenericCommandWithInputViewModel

		/// <summary>
		/// Together with OperationId, these ids select the service operation that is run with the
		/// dialog input.
		/// </summary>
		protected override string ModelServiceId => "Ixtevo.Objectif.Components.CoreComponent.CoreServices.RevisionService";
		protected override string OperationId => "CreateRevision";

		/// <summary>
		/// Only the view model the command was started from is refreshed after the operation.
		/// </summary>
		protected override List<ViewModel> GetViewModelsToRefresh(ViewModel contextViewModel, RevisionInfoDialogModel inputViewModel)
		{
			return new List<ViewModel>
			{
				contextViewModel
			};
		}

		protected override bool GetExecuteAsync(ViewModel contextViewModel, RevisionInfoDialogModel inputViewModel)
		{
			return base.GetExecuteAsync(contextViewModel, inputViewModel);
		}
		#endregion

		#region Overrides of GenericExecuteWithDialogCmd<RevisionInfoDialogModel>

		public override void Execute(ViewModel contextViewModel, object contextView)
		{
			try
			{
				// Any exception from the base flow ends in the catch below and is shown to the
				// user instead of propagating.
				base.Execute(contextViewModel, contextView);
			}
			catch (Exception )
			{
                string caption = LocalizationService.Localize("CoreComponent_Exceptions_CannotCreateRevision_ErrorCaption");
				string message = LocalizationService.Localize("CoreComponent_Exceptions_ConnotCreateRevision_ErrorMessage");
				ViewModelService.ViewService.ShowErrorMessageBox(message, caption, contextViewModel);
			}
		}

		/// <summary>
		/// Writes a progress line to the output, then appends success or failure to that same line.
		/// On failure the exception is passed on to the caller.
		/// </summary>
		public override ViewModel Execute(ViewModel contextViewModel, RevisionInfoDialogModel dialogModel, bool executeAsync)
		{
			try
			{
				RiaFramework.RiaViewModel.OutputProvider.Instance.AddMessage(LocalizationService.BuildMessage("Revision_CreateRevision"));
				ViewModel vm = base.Execute(contextViewModel, dialogModel, executeAsync);
				// This line runs only when base.Execute returned without throwing, so the success
				// text is appended to the progress line written just above.
				RiaFramework.RiaViewModel.OutputProvider.Instance.AddToLastMessage(LocalizationService.BuildMessage("OutputProvider_Succeeded"));
				return vm;
			}
			catch (Exception)
			{
				RiaFramework.RiaViewModel.OutputProvider.Instance.AddToLastMessage(LocalizationService.BuildMessage("OutputProvider_Failed"));
				throw;
			}
		}

		public override bool CanExecute(ViewModel contextViewModel)
		{
			// The session info is cast directly, so a session object of another type throws
			// InvalidCastException. Otherwise the CreateRevisions flag must be true in addition to
			// the base checks.
			return base.CanExecute(contextViewModel) && ((ObjectifSessionInfo)ViewModelService.SessionInfo).CreateRevisions;
		}
		#endregion
	}
}

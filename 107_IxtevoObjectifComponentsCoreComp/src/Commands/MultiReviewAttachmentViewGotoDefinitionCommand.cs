/*
 * Opens the definition of the file attached to a multi-review attachment. Every step is delegated
 * to GotoDefinitionService with the attachment's FileProductId, the BrowserService id, the
 * QueryBrowserForGotoDefinition operation, the attachment itself as the only view model to
 * refresh, and an async flag. The view-bound Execute opens the definition with createNewBrowser
 * set to true. The bool overload calls QueryContextBrowser instead and returns its view model.
 * GetInputViewModels yields one input built from the same file product id.
 */
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Commands
{
	/// <summary>
	/// Goes to the definition of the attached file
	/// </summary>
	[CommandPositionAttribute(1100)]
	[CommandRequiredAccessRightAttribute((Ixtevo.RiaFramework.RiaAccessScopes.AccessKind)2)]
	public class MultiReviewAttachmentViewGotoDefinitionCommand : Ixtevo.RiaFramework.RiaViewModel.Commands.ExecuteCmd<Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.MultiReviewAttachmentViewModel>
	{
		/// <inheritdoc cref="GotoDefinitionCmd{T}" />
		protected override string ModelServiceId => "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService";

		/// <inheritdoc cref="GotoDefinitionCmd{T}" />
		protected override string OperationId => "QueryBrowserForGotoDefinition";

		/// <inheritdoc cref="ExecuteCmd{T}.GetViewModelsToRefresh" />
		protected override List<ViewModel> GetViewModelsToRefresh(MultiReviewAttachmentViewModel contextViewModel)
		{
			// Only the attachment view is refreshed after the operation, not its parent or
			// siblings.
			return new List<ViewModel>() { contextViewModel };
		}

		/// <inheritdoc cref="ExecuteCmd{T}.GetExecuteAsync" />
		protected override bool GetExecuteAsync(MultiReviewAttachmentViewModel contextViewModel)
		{
			// Keeps whatever async decision the base class makes.
			return base.GetExecuteAsync(contextViewModel);
		}

		/// <inheritdoc cref="ExecuteCmd{T}.Execute(T, object)" />
		public override void Execute(MultiReviewAttachmentViewModel contextViewModel, object? contextView)
		{
			// Passes createNewBrowser: true, whereas the bool overload below returns a context
			// browser and does not take this argument.
			Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services.GotoDefinitionService.GotoDefinition(contextViewModel, contextViewModel.FileProductId,
				this.ModelServiceId, this.OperationId, this.GetViewModelsToRefresh(contextViewModel), this.GetExecuteAsync(contextViewModel), createNewBrowser: true);
		}

		/// <inheritdoc cref="ExecuteCmd{T}.GetInputViewModels(T)" />
		protected override IEnumerable<ViewModel> GetInputViewModels(MultiReviewAttachmentViewModel contextViewModel)
		{
			// Yields a single input view model built from the file product id, which is also the
			// id the Execute overloads pass.
			yield return Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services.GotoDefinitionService.GetInputViewModel(contextViewModel.FileProductId);
		}

		/// <inheritdoc cref="ExecuteCmd{T}.Execute(T, bool)" />
		public override ViewModel? Execute(MultiReviewAttachmentViewModel contextViewModel, bool executeAsync)
		{
			// Runs with the caller's executeAsync flag instead of GetExecuteAsync and returns the
			// queried view model, which may be null.
			return Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services.GotoDefinitionService.QueryContextBrowser(contextViewModel, contextViewModel.FileProductId,
				this.ModelServiceId, this.OperationId, this.GetViewModelsToRefresh(contextViewModel), executeAsync);
		}
	}
}

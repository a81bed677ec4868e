using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Commands
{
	/// <summary>
	/// Browser activation command for the "Goto Definition" operation defined on Generic path.
	/// </summary>
	[CommandRequiredAccessRight(AccessKind.Read)]
	[CommandPosition(1100)]
	public class ReviewAttachmentViewGotoDefinitionCommand : ExecuteCmd<ReviewAttachmentViewModel>
	{

		#region GotoSourceCommand

		/// <inheritdoc />
		protected override string ModelServiceId => "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService";

		/// <inheritdoc />
		protected override string OperationId => "QueryBrowserForGotoDefinition";

		/// <inheritdoc />
		protected override List<ViewModel> GetViewModelsToRefresh(ReviewAttachmentViewModel contextViewModel)
		{
			// Only the attachment itself is refreshed after the operation.
			return new List<ViewModel> { contextViewModel };
		}

		/// <inheritdoc />
		protected override bool GetExecuteAsync(ReviewAttachmentViewModel contextViewModel)
		{
			// This defers to the base behaviour. The override changes nothing.
			return base.GetExecuteAsync(contextViewModel);
		}

		/// <inheritdoc />
		public override void Execute( ReviewAttachmentViewModel contextViewModel, object contextView)
		{
			// Navigation is keyed on the attachment's FileProductId, not on the attachment itself.
			// The same service and operation ids are used by the overload that returns a view
			// model.
			GotoDefinitionService.GotoDefinition(contextViewModel, contextViewModel.FileProductId, ModelServiceId, OperationId, GetViewModelsToRefresh(contextViewModel), GetExecuteAsync(contextViewModel));
		}

		/// <summary>
		/// Gets the input view models necessary for operation execution.
		/// </summary>
		/// <param name="contextViewModel">The context view model on which the command is executed.</param>
		/// <returns>All view models that are necessary for operation execution.</returns>
		protected override IEnumerable<ViewModel> GetInputViewModels(ReviewAttachmentViewModel contextViewModel)
		{
            // Only the view model resolved from FileProductId is sent as operation input. The
            // attachment is not part of the input.
            yield return GotoDefinitionService.GetInputViewModel(contextViewModel.FileProductId);
        }
        #endregion

        /// <inheritdoc/>
		public override ViewModel Execute(ReviewAttachmentViewModel contextViewModel, bool executeAsync)
		{
			// This overload returns the browser model that was queried instead of navigating, and
			// it uses the caller's executeAsync flag in place of GetExecuteAsync.
			return GotoDefinitionService.QueryContextBrowser(contextViewModel, contextViewModel.FileProductId, ModelServiceId,
				OperationId, GetViewModelsToRefresh(contextViewModel), executeAsync);
		}
	}
}

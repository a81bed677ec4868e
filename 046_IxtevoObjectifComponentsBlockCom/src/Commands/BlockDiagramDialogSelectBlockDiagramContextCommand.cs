/*
 * Lets a user with write access pick a context element for a block diagram dialog from a selection
 * dialog, then writes the choice back onto the dialog model. The overrides give the base
 * SelectFromDialogAndProcessCmd the browser service and operation ids, the query input model, the
 * filters, dialog setup and selection handling.
 */
using Ixtevo.Objectif.Components.BlockComponent.BlockViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Filters;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System.Collections.Generic;
using CoreService=Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands
{
	[CommandPosition(900)]
	[CommandRequiredAccessRight(AccessKind.Write)]
	public class BlockDiagramDialogSelectBlockDiagramContextCommand : SelectFromDialogAndProcessCmd<BlockDiagramDialogModel,SelectElementDialogModel>
	{
		protected override string ModelServiceId => "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService";
		protected override string OperationId => "QueryBrowser";

		/// <summary>
		/// The browser is expanded to the preloaded entity only when one is set; otherwise the
		/// dialog stays as the base prepared it.
		/// </summary>
		protected override void SetupDialog(BlockDiagramDialogModel contextViewModel, SelectElementDialogModel dialogModel)
		{
			if (dialogModel.PreloadedEntityId != null)
			{
				CoreService.BrowserService.ExpandSelectElementBrowser(dialogModel, dialogModel.PreloadedEntityId);
			}
		}

		protected override ViewModel GetInputViewModel(BlockDiagramDialogModel contextViewModel)
		{
			var vm = new QueryBrowserInfoModel();
			vm.InitNew(null);
			// Asks the query to also load the children of the preloaded entity.
			vm.LoadPreloadedEntityChildren = true;
			return vm;
		}

		/// <summary>
		/// Returns null on every path and applies the result by setting fields on contextViewModel.
		/// </summary>
		public override IEnumerable<ViewModel> ProcessSelection(BlockDiagramDialogModel contextViewModel, SelectElementDialogModel dialogModel)
		{
			if (dialogModel.SelectedElement != null)
			{
				// An invalid selection returns early, leaving any existing DiagramContextId and
				// DiagramContextName unchanged.
				if (!dialogModel.SelectionIsValid) return null;

				contextViewModel.DiagramContextId = dialogModel.SelectedElement.EntityId;
				contextViewModel.DiagramContextName = dialogModel.SelectedElement.TryGetName();
			}
			else
			{
				// Confirming with nothing selected clears both fields, which removes a previously
				// set diagram context.
				contextViewModel.DiagramContextId = null;
				contextViewModel.DiagramContextName = null;
			}
			return null;
		}

		public override void Execute(BlockDiagramDialogModel contextViewModel, object contextView)
		{
			base.Execute(contextViewModel, contextView);
		}

		protected override IEnumerable<Filter> GetFilters(BlockDiagramDialogModel contextViewModel)
		{
			var filters = new List<Filter>();
			// The null-conditional chain passes a null id when contextViewModel or its EntityId is
			// null, instead of throwing.
			filters.AddElementHasIdFilter(contextViewModel?.EntityId?.Id, "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement", "*");
			return filters;
		}
	}
}

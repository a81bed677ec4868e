/*
 * Lets the user choose, in a browser dialog, the element that a system context diagram dialog
 * takes as its context, and stores that choice on the dialog model. The hooks work together under
 * the base command: GetInputViewModel and GetFilters shape the browser query, SetupDialog expands
 * the preloaded entity, and ProcessSelection writes back the chosen id and name.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Filters;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.Commands
{
	[CommandPosition(500)]
	[CommandRequiredAccessRight(AccessKind.Write)]
	public class SystemContextDiagramDialogSelectSystemContextDiagramContextCommand : SelectFromDialogAndProcessCmd<SystemContextDiagramDialogModel, SelectElementDialogModel>
	{
		/// <summary>
		/// Service and operation names given to the base command for the browser query.
		/// </summary>
		protected override string ModelServiceId => "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService";

		protected override string OperationId => "QueryBrowser";

		protected override void SetupDialog(SystemContextDiagramDialogModel contextViewModel, SelectElementDialogModel dialogModel)
		{
			// Expansion happens only when a preloaded entity id is present.
			if (dialogModel.PreloadedEntityId != null)
			{
				BrowserService.ExpandSelectElementBrowser(dialogModel, dialogModel.PreloadedEntityId);
			}
		}

		protected override ViewModel GetInputViewModel(SystemContextDiagramDialogModel contextViewModel)
		{
			QueryBrowserInfoModel queryBrowserInfoModel = new QueryBrowserInfoModel();
			queryBrowserInfoModel.InitNew(null);
			// Requests that the preloaded entity's children be loaded too.
			queryBrowserInfoModel.LoadPreloadedEntityChildren = true;
			return queryBrowserInfoModel;
		}

		public override IEnumerable<ViewModel> ProcessSelection(SystemContextDiagramDialogModel contextViewModel, SelectElementDialogModel dialogModel)
		{
			if (dialogModel.SelectedElement != null)
			{
				// An invalid selection exits early without changing the stored context.
				if (!dialogModel.SelectionIsValid)
				{
					return null;
				}
				contextViewModel.DiagramContextId = dialogModel.SelectedElement.EntityId;
				contextViewModel.DiagramContextName = dialogModel.SelectedElement.TryGetName();
			}
			else
			{
				// No selection clears the context, and id and name are reset together. Every path
				// returns null, so no view models are produced.
				contextViewModel.DiagramContextId = null;
				contextViewModel.DiagramContextName = null;
			}
			return null;
		}

		public override void Execute(SystemContextDiagramDialogModel contextViewModel, object contextView)
		{
			base.Execute(contextViewModel, contextView);
		}

		protected override IEnumerable<Filter> GetFilters(SystemContextDiagramDialogModel contextViewModel)
		{
			List<Filter> list = new List<Filter>();
			// A null dialog model or EntityId gives a null id here rather than an exception.
			list.AddElementHasIdFilter(contextViewModel?.EntityId?.Id, "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement", "*");
			return list;
		}
	}
}

/*
 * Lets the user pick, in a browser dialog, the element that a goal diagram dialog uses as its
 * context, and writes the choice back onto that dialog model. The base command calls the overrides
 * here in turn: GetInputViewModel builds the browser query input, GetFilters narrows it,
 * SetupDialog expands the preloaded entry, and ProcessSelection stores the result.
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
	public class GoalDiagramDialogSelectGoalDiagramContextCommand : SelectFromDialogAndProcessCmd<GoalDiagramDialogModel, SelectElementDialogModel>
	{
		protected override string ModelServiceId => "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService";

		protected override string OperationId => "QueryBrowser";

		protected override void SetupDialog(GoalDiagramDialogModel contextViewModel, SelectElementDialogModel dialogModel)
		{
			// The browser is expanded only when there is a preloaded entity id; without one the
			// dialog is left unexpanded.
			if (dialogModel.PreloadedEntityId != null)
			{
				BrowserService.ExpandSelectElementBrowser(dialogModel, dialogModel.PreloadedEntityId);
			}
		}

		protected override ViewModel GetInputViewModel(GoalDiagramDialogModel contextViewModel)
		{
			QueryBrowserInfoModel queryBrowserInfoModel = new QueryBrowserInfoModel();
			queryBrowserInfoModel.InitNew(null);
			// Asks the query to load the preloaded entity's children as well.
			queryBrowserInfoModel.LoadPreloadedEntityChildren = true;
			return queryBrowserInfoModel;
		}

		public override IEnumerable<ViewModel> ProcessSelection(GoalDiagramDialogModel contextViewModel, SelectElementDialogModel dialogModel)
		{
			if (dialogModel.SelectedElement != null)
			{
				// An invalid selection returns early and leaves the previous context id and name
				// in place.
				if (!dialogModel.SelectionIsValid)
				{
					return null;
				}
				contextViewModel.DiagramContextId = dialogModel.SelectedElement.EntityId;
				contextViewModel.DiagramContextName = dialogModel.SelectedElement.TryGetName();
			}
			else
			{
				// With no selected element the context is cleared, and id and name are always
				// reset as a pair. Every path returns null, so no view models are produced.
				contextViewModel.DiagramContextId = null;
				contextViewModel.DiagramContextName = null;
			}
			return null;
		}

		public override void Execute(GoalDiagramDialogModel contextViewModel, object contextView)
		{
			base.Execute(contextViewModel, contextView);
		}

		protected override IEnumerable<Filter> GetFilters(GoalDiagramDialogModel contextViewModel)
		{
			List<Filter> list = new List<Filter>();
			// If the dialog model or its EntityId is null, the null-conditional chain passes a
			// null id to the filter instead of throwing.
			list.AddElementHasIdFilter(contextViewModel?.EntityId?.Id, "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement", "*");
			return list;
		}
	}
}

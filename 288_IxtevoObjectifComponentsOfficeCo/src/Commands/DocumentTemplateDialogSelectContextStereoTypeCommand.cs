/*
 * Lets the user pick a context stereotype for a document template dialog and writes the choice
 * back onto the dialog model. QueryDialog asks a browser service operation for a stereotype
 * selection dialog. The dialog is filtered to global stereotypes of either the active project or
 * the organization, and is preloaded and expanded at the stereotype already set. ProcessSelection
 * then removes the dialog model from the factory and copies the chosen element's id and name, or
 * clears both when nothing was chosen. Execute adds nothing to the base implementation.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Filters;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreViewModels.Commands
{
	[CommandPosition(600)]
	[CommandRequiredAccessRight(AccessKind.Write)]
	public class DocumentTemplateDialogSelectContextStereoTypeCommand : SelectFromDialogAndProcessCmd<DocumentTemplateDialogModel, SelectStereoTypeDialogModel>
	{
		protected override string ModelServiceId => "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService";

		protected override string OperationId => "QueryStereotypeBrowserAndPreloadFirstInput";

		public override void Execute(DocumentTemplateDialogModel contextViewModel, object contextView)
		{
			base.Execute(contextViewModel, contextView);
		}

		public override SelectStereoTypeDialogModel QueryDialog(DocumentTemplateDialogModel contextViewModel)
		{
			IEnumerable<ViewModel> viewModelsToRefresh = GetViewModelsToRefresh(contextViewModel);
			QueryBrowserInfoModel queryBrowserInfoModel = new QueryBrowserInfoModel
			{
				PreLoadedEntityId = contextViewModel.ContextStereoTypeId
			};
			queryBrowserInfoModel.InitNew(null);
			// With an active project the browser lists project-context global stereotypes; without
			// one it uses organization-context ones.
			Filter filter = (WorkspaceService.GetActiveProject() != null) ? StereoTypeFilterHelper.GetFilterForProjectContextGlobalStereoTypes() : StereoTypeFilterHelper.GetFilterForOrganizationContextGlobalStereoTypes();
			SelectStereoTypeDialogModel selectStereoTypeDialogModel = (SelectStereoTypeDialogModel)ViewModelService.ExecuteOperation(ModelServiceId, OperationId, contextViewModel, queryBrowserInfoModel, new Filter[1] { filter }, viewModelsToRefresh, refreshContextSet: false);
			// Only a stereotype already set on the dialog is expanded and selected in the browser;
			// a null id leaves the browser as the operation returned it.
			if (contextViewModel.ContextStereoTypeId != null)
			{
				BrowserService.ExpandSelectElementBrowser(selectStereoTypeDialogModel, contextViewModel.ContextStereoTypeId);
			}
			return selectStereoTypeDialogModel;
		}

		public override IEnumerable<ViewModel> ProcessSelection(DocumentTemplateDialogModel contextViewModel, SelectStereoTypeDialogModel dialogModel)
		{
			// The dialog model is removed from the factory before any check, so this happens
			// whether or not something was selected.
			ViewModelFactory.RemoveViewModelInstanceFromFactory(dialogModel, true);
			if (dialogModel.SelectedElement != null)
			{
				// The name is read by reflection, so the selected element's runtime type must
				// expose a string property called Name; the id and the name are then stored
				// together.
				System.Reflection.PropertyInfo property = dialogModel.SelectedElement.GetType().GetProperty("Name", typeof(string));
				contextViewModel.ContextStereoTypeId = dialogModel.SelectedElement.EntityId;
				contextViewModel.NewlySelectedContextStereoTypeName = (string)property.GetValue(dialogModel.SelectedElement);
			}
			else
			{
				// An empty selection clears the stereotype: the id becomes null and the name an
				// empty string rather than null.
				contextViewModel.ContextStereoTypeId = null;
				contextViewModel.NewlySelectedContextStereoTypeName = "";
			}
			return null;
		}
	}
}

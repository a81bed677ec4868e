/*
 * Lets the user pick the context stereotype of the insert-document-template dialog from a
 * stereotype browser. The browser is queried through the browser service's
 * QueryStereotypeBrowserAndPreloadFirstInput operation, with the current stereotype preloaded and
 * a global-stereotype filter for the project or organization context. It is then expanded to that
 * stereotype and shown. On confirmation the chosen element's id and Name are written back;
 * confirming with nothing selected clears both.
 */
using System.Collections.Generic;
using System.Reflection;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Filters;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreViewModels.Commands
{
  [CommandPosition(900)]
  [CommandRequiredAccessRight(AccessKind.Read)]
  public class InsertDocumentTemplateDialogSelectContextStereoTypeCommand : ExecuteCmd<InsertDocumentTemplateDialogModel>
  {
    protected override string ModelServiceId => "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService";

    protected override string OperationId => "QueryStereotypeBrowserAndPreloadFirstInput";

    public override void Execute(InsertDocumentTemplateDialogModel contextViewModel, object contextView)
    {
      // Without a dialog model there is nothing to update, so the command does nothing.
      if (contextViewModel == null)
        return;
      List<ViewModel> viewModelsToRefresh = GetViewModelsToRefresh(contextViewModel);
      QueryBrowserInfoModel queryBrowserInfoModel = new QueryBrowserInfoModel()
      {
        PreLoadedEntityId = contextViewModel.ContextStereoTypeId
      };
      queryBrowserInfoModel.InitNew();
      // An active project selects the project-context filter; with no active project, the
      // organization-context filter is used.
      Filter filter = WorkspaceService.GetActiveProject() != null ? StereoTypeFilterHelper.GetFilterForProjectContextGlobalStereoTypes() : StereoTypeFilterHelper.GetFilterForOrganizationContextGlobalStereoTypes();
      SelectStereoTypeDialogModel browser = (SelectStereoTypeDialogModel) ViewModelService.ExecuteOperation(ModelServiceId, OperationId, contextViewModel, queryBrowserInfoModel, new Filter[1]
      {
        filter
      }, viewModelsToRefresh);
      // Expansion is skipped when no stereotype is set yet, since there is no element to expand
      // to.
      if (contextViewModel.ContextStereoTypeId != null)
        BrowserService.ExpandSelectElementBrowser(browser, contextViewModel.ContextStereoTypeId);
      // A cancelled dialog returns here, leaving the current stereotype id and name as they were.
      if (!ViewModelService.ViewService.ShowDialog(browser, contextView))
        return;
      if (browser.SelectedElement != null)
      {
        // Name is looked up by reflection on the selected element's runtime type, as a property of
        // type string.
        PropertyInfo property = browser.SelectedElement.GetType().GetProperty("Name", typeof (string));
        contextViewModel.ContextStereoTypeId = browser.SelectedElement.EntityId;
        contextViewModel.NewlySelectedContextStereoTypeName = (string) property.GetValue(browser.SelectedElement);
      }
      else
      {
        // Confirming with no selection clears the id and sets the name to an empty string rather
        // than null.
        contextViewModel.ContextStereoTypeId = null;
        contextViewModel.NewlySelectedContextStereoTypeName = "";
      }
    }
  }
}

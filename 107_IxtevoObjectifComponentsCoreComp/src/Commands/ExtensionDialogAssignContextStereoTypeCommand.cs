/*
 * Lets the user pick a stereotype from a browser dialog and stores it as the context stereotype of
 * an extension dialog model. QueryDialog asks the BrowserService operation for a stereotype
 * selection dialog. The request is preloaded with the current context stereotype and filtered to
 * global and project extension stereotypes. QueryDialog then blacklists stereotypes not allowed
 * for extensions. ProcessSelection reads the element selected in that dialog type and copies its
 * id, name and cached type onto the context model.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Filters;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Commands
{
    [CommandRequiredAccessRight(AccessKind.Write)]
    [CommandPosition(2000)]
    public class ExtensionDialogAssignContextStereoTypeCommand : SelectFromDialogAndProcessCmd<ExtensionDialogModel, SelectStereoTypeDialogModel>
    {
        #region Commands Overrides

        protected override string ModelServiceId
        {
            get { return "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService"; }
        }

        protected override string OperationId
        {
            get { return "QueryStereotypeBrowserAndPreloadFirstInput"; }
        }

        public override SelectStereoTypeDialogModel QueryDialog(ExtensionDialogModel contextViewModel)
        {
            IEnumerable<ViewModel> viewModelsToRefresh = GetViewModelsToRefresh(contextViewModel);
            // PreLoadedEntityId is the currently assigned stereotype and may be null when none is
            // assigned yet, which the check below handles.
            QueryBrowserInfoModel filterModel = new QueryBrowserInfoModel { PreLoadedEntityId = contextViewModel.ContextStereoTypeId };
            filterModel.InitNew();
            SelectStereoTypeDialogModel result = (SelectStereoTypeDialogModel)ViewModelService.ExecuteOperation(
                ModelServiceId, OperationId, contextViewModel, filterModel, StereoTypeFilterHelper.GetExtensionStereoTypeFilters(StereoTypeFilterHelper.GlobalAndProject), viewModelsToRefresh);
            result.IsResetDisabled = true;
            // The blacklist is applied on the returned dialog model, in addition to the filters
            // sent with the operation above.
            result.AddBlacklistStereoTypes(CoreViewDatas.Constants.StereoTypeFilters.NotAllowedStereoTypesForExtension);
            // The tree is expanded to the current stereotype only when one is assigned; otherwise
            // the dialog stays as the operation returned it.
            if (contextViewModel.ContextStereoTypeId != null)
            {
                BrowserService.ExpandSelectElementBrowser(result, contextViewModel.ContextStereoTypeId);
            }
            return result;
        }

        public override IEnumerable<ViewModel> ProcessSelection(ExtensionDialogModel contextViewModel, SelectStereoTypeDialogModel dialogModel)
        {
            // Without a selection the context model is left unchanged.
            if (dialogModel.SelectedElement == null)
            {
                return null;
            }

            contextViewModel.ContextStereoTypeId = dialogModel.SelectedElement.EntityId;
            contextViewModel.ContextStereoTypeName = dialogModel.SelectedElement.TryGetName();
            // The type is looked up in the workspace menu cache by the raw id of the chosen
            // stereotype, so it always matches the new selection.
            contextViewModel.EntityOrWrapperType = CoreViewServices.ApplicationService.WorkspaceMenu.GetStereoTypeObjectifTypeFromCache(dialogModel.SelectedElement.EntityId.Id);

            // Both branches return null; all changes are written directly onto contextViewModel.
            return null;
        }
        #endregion
    }
}

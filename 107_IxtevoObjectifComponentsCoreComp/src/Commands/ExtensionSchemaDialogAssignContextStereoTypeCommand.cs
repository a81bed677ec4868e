/*
 * Lets the user pick a stereotype for an extension schema dialog model and keeps the model's
 * entity view in step with it. QueryDialog builds a filtered stereotype selection dialog through
 * the BrowserService operation and blacklists stereotypes not allowed for extensions.
 * ProcessSelection writes the chosen stereotype's id, name and cached type onto the model. It then
 * either resets the entity view or, when one exists, calls KeepCheckState. KeepCheckState
 * regenerates the schema code and asks the extension schema service to rebuild the entity view
 * from it.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Filters;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Commands
{
    [CommandRequiredAccessRight(AccessKind.Write)]
    [CommandPosition(900)]
    public class ExtensionSchemaDialogAssignContextStereoTypeCommand : SelectFromDialogAndProcessCmd<ExtensionSchemaDialogModel, SelectStereoTypeDialogModel>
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

        public override SelectStereoTypeDialogModel QueryDialog(ExtensionSchemaDialogModel contextViewModel)
        {
            IEnumerable<ViewModel> viewModelsToRefresh = GetViewModelsToRefresh(contextViewModel);
            // The current context stereotype is preloaded; it may be null, which the expansion
            // check below handles.
            QueryBrowserInfoModel filterModel = new QueryBrowserInfoModel { PreLoadedEntityId = contextViewModel.ContextStereoTypeId };
            filterModel.InitNew();
            SelectStereoTypeDialogModel result = (SelectStereoTypeDialogModel)ViewModelService.ExecuteOperation(
                ModelServiceId, OperationId, contextViewModel, filterModel, GetFilters(), viewModelsToRefresh);
            result.IsResetDisabled = true;
            // The blacklist is applied on the returned dialog model on top of the filters sent
            // with the operation.
            result.AddBlacklistStereoTypes(CoreViewDatas.Constants.StereoTypeFilters.NotAllowedStereoTypesForExtension);
            if (contextViewModel.ContextStereoTypeId != null)
            {
                BrowserService.ExpandSelectElementBrowser(result, contextViewModel.ContextStereoTypeId);
            }
            return result;
        }

        public override IEnumerable<ViewModel> ProcessSelection(ExtensionSchemaDialogModel contextViewModel, SelectStereoTypeDialogModel dialogModel)
        {
            // Without a selection nothing on the context model changes.
            if (dialogModel.SelectedElement == null)
            {
                return null;
            }

            contextViewModel.ContextStereoTypeId = dialogModel.SelectedElement.EntityId;
            contextViewModel.ContextStereoTypeName = dialogModel.SelectedElement.TryGetName();
            contextViewModel.EntityOrWrapperType = CoreViewServices.ApplicationService.WorkspaceMenu.GetStereoTypeObjectifTypeFromCache(dialogModel.SelectedElement.EntityId.Id);
            // A model without an entity view gets a fresh one from ResetEntityView. An existing
            // view is updated so that its state is kept, as the method name says.
            if (contextViewModel.EntityView == null)
            {
                contextViewModel.ResetEntityView();
            }
            else
            {
                KeepCheckState(contextViewModel);
            }

            // Both branches return null; the changes live on contextViewModel itself.
            return null;
        }

        /// <summary>
        /// Same filter set as the extension variant: extension stereotypes from the global and
        /// project scopes.
        /// </summary>
        private IList<Filter> GetFilters()
        {
            return StereoTypeFilterHelper.GetExtensionStereoTypeFilters(StereoTypeFilterHelper.GlobalAndProject);
        }

        /// <summary>
        /// Order matters here. The entity view first takes the new type and stereotype. Then the
        /// schema code is regenerated from the whole model, and only after that does the service
        /// rebuild the view from that schema.
        /// </summary>
        private void KeepCheckState(ExtensionSchemaDialogModel contextViewModel)
        {
            contextViewModel.EntityView.EntityOrWrapperType = contextViewModel.EntityOrWrapperType;
            contextViewModel.EntityView.StereoTypeId = contextViewModel.ContextStereoTypeId;
            // CreateSchemaCode receives the whole model after the two assignments above, so the
            // regenerated schema reflects the new stereotype.
            contextViewModel.Schema = ExtensionSchemaService.CreateSchemaCode(contextViewModel);

            // The model is passed both as the context and as the single input. The direct cast
            // throws if the operation returns a different view model type.
            var result = (ExtensionSchemaDialogModel)ViewModelService.ExecuteOperation("Ixtevo.Objectif.Components.CoreComponent.ProductlineExtensionServices.ExtensionSchemaService", "ApplyJsonSchemaToExtensionSchemaDialog", contextViewModel,
                contextViewModel, Enumerable.Empty<ViewModel>());
            // The rebuilt entity view from the service result replaces the existing one on the
            // context model.
            contextViewModel.SetEntityView(result.EntityView);

            // ContextStereoTypeId is non-null here because ProcessSelection set it from the
            // selected element just before. Both Name and LocalizationKey take the cached
            // stereotype name.
            var stereoTypeName = CoreViewServices.ApplicationService.WorkspaceMenu.GetStereotypeNameFromCache(contextViewModel.ContextStereoTypeId.Id);
            contextViewModel.EntityView.Name = stereoTypeName;
            contextViewModel.EntityView.LocalizationKey = stereoTypeName;
        }

        #endregion
    }
}

/*
 * Builds and runs the stereotype-selection dialog for an artifact owner or for one side of an
 * artifact relationship, then writes the user's choice back into a StereoTypeDetailViewModel. The
 * two Query methods turn the context kind into a pipe-separated scope string, convert it into
 * filters through StereoTypeFilterHelper and share QueryStereotypeSelectionDialog, which creates
 * the dialog model through a model-service operation, adds a blacklist of stereotypes and
 * optionally preselects a node. After the dialog closes, ProcessRshStereotypeSelectionDialog must
 * be called with the same isSource flag so the result lands on the matching side.
 */
using System.Collections.Generic;
using System.Windows;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Constants;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Filters;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels.Services;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Constants = Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Constants;

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels.Helpers
{
    internal static class ArtifactStereotypeSelectionHelper
    {
        internal static SelectStereoTypeDialogModel QueryRshStereotypeSelectionDialog(
            StereoTypeDetailViewModel contextViewModel, string modelServiceId, string operationId, bool isSource)
        {
            // The stereotype already stored for this side becomes the preload id, so the dialog
            // opens with that node expanded and selected.
            var queryContextId = isSource
                ? contextViewModel.RshipSourceStereoTypeId
                : contextViewModel.RshipTargetStereoTypeId;

            // The source side gets the narrower owner/source scope string and the target side gets
            // the wider target scope string before both become relationship filters.
            var artifactStereoTypeFilter =
                StereoTypeFilterHelper.GetArtifactRelationshipStereoTypeFilters(isSource
                    ? GetOwnerOrRshipSourceStereoTypeFilters(contextViewModel)
                    : GetRshipTargetStereoTypeFilters(contextViewModel));

            // Reset is disabled here, so the dialog depends on the preselected node (when one
            // exists) to make the reset button usable.
            return QueryStereotypeSelectionDialog(contextViewModel, queryContextId, modelServiceId, operationId, true,
                Constants.StereoTypeFilters.NotAllowedStereoTypesForArtifactRelationship, artifactStereoTypeFilter);
        }

        internal static SelectStereoTypeDialogModel QueryOwnerStereotypeSelectionDialog(
            StereoTypeDetailViewModel contextViewModel, string modelServiceId, string operationId)
        {
            var artifactStereoTypeFilter =
                StereoTypeFilterHelper.GetArtifactStereoTypeFilters(
                    GetOwnerOrRshipSourceStereoTypeFilters(contextViewModel));
            // No preload id is passed, so the owner dialog opens without any node expanded or
            // preselected.
            return QueryStereotypeSelectionDialog(contextViewModel, null, modelServiceId, operationId, true,
                Constants.StereoTypeFilters.NotAllowedStereoTypesForArtifact, artifactStereoTypeFilter);
        }

        private static SelectStereoTypeDialogModel QueryStereotypeSelectionDialog(
            ViewModel contextViewModel, EntityId preLoadEntityId, string modelServiceId, string operationId,
            bool isResetDisabled, IList<string> notAllowedStereoTypesForContext, IList<Filter> artifactStereoTypeFilter)
        {
            // The preload id is set before InitNew, and the query model is fully initialized
            // before the operation receives it.
            var queryModel = new QueryBrowserInfoModel { PreLoadedEntityId = preLoadEntityId };
            queryModel.InitNew();
            // The cast requires that the operation named by modelServiceId and operationId returns
            // a SelectStereoTypeDialogModel; any other result throws InvalidCastException.
            var dialogModel = (SelectStereoTypeDialogModel)ViewModelService.ExecuteOperation(modelServiceId,
                operationId, contextViewModel, queryModel, artifactStereoTypeFilter, new List<ViewModel>());
            // The blacklist is applied to the dialog model after it is created, on top of the
            // filters already passed to the operation.
            dialogModel.AddBlacklistStereoTypes(notAllowedStereoTypesForContext);
            dialogModel.IsResetDisabled = isResetDisabled;

            // Load and Expand NodeItem of preselected SystemStereoType - #18347
            if (preLoadEntityId != null)
            {
                // Expanding the browser first loads the preselected node, which the recursive
                // search below can only find once it exists.
                BrowserService.ExpandSelectElementBrowser(dialogModel, preLoadEntityId);
                ViewModel preSelectedNodeVm = null;

                // recursively search for the newly loaded preselected node
                if (dialogModel.TryGetChildViewModel(preLoadEntityId, out preSelectedNodeVm, true))
                {
                    // now select preselected to allow "reset" button
                    dialogModel.SelectedElement = preSelectedNodeVm;
                }
            }
            // END: #18347

            return dialogModel;
        }


        /// <summary>
        /// Every path first removes the dialog model from the view model factory, so the model is
        /// released even when the selection is rejected.
        /// </summary>
        internal static void ProcessRshStereotypeSelectionDialog(StereoTypeDetailViewModel contextViewModel,
            SelectStereoTypeDialogModel dialogModel, bool isSource)
        {
            // Cleanup dialog model
            ViewModelFactory.RemoveViewModelInstanceFromFactory(dialogModel, true);

            // Update contextViewModel
            var stereoType = dialogModel.SelectedElement as SystemStereoTypeSimpleViewModel;
            // When nothing is selected, or the selection is not a SystemStereoTypeSimpleViewModel,
            // the chosen side is cleared to a null id and an empty name.
            if (stereoType == null)
            {
                if (isSource)
                {
                    contextViewModel.RshipSourceStereoTypeId = null;
                    contextViewModel.RshipSourceStereoTypeName = "";
                }
                else
                {
                    contextViewModel.RshipTargetStereoTypeId = null;
                    contextViewModel.RshipTargetStereoTypeName = "";
                }
                return;
            }

            // An abstract stereotype is rejected with a message box, and the side keeps its
            // previous id and name because the method returns before any assignment.
            if (stereoType.Abstract)
            {
                // The stereotype name fills the trailing placeholder of the localization key, for
                // example "_MESSAGE_|AbstractStereotypeSelected_Error|Foo" when the name is Foo.
                var text = LocalizationService.Localize(string.Format(
                    "_MESSAGE_|AbstractStereotypeSelected_Error|{0}", stereoType.Name));
                var title = LocalizationService.Localize("SelectStereoTypeDialog_Caption");
                System.Windows.MessageBox.Show(text, title, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return;
            }

            if (isSource)
            {
                contextViewModel.RshipSourceStereoTypeId = stereoType.EntityId;
                contextViewModel.RshipSourceStereoTypeName = stereoType.Name;
            }
            else
            {
                contextViewModel.RshipTargetStereoTypeId = stereoType.EntityId;
                contextViewModel.RshipTargetStereoTypeName = stereoType.Name;
            }
        }


        /// <summary>
        /// Target scopes are cumulative: both organization kinds return the three global scopes,
        /// and the project kinds add their own enum name, so Project gives
        /// "Global|GlobalForProject|GlobalForOrganization|Project". Unlisted kinds return an empty
        /// string.
        /// </summary>
        private static string GetRshipTargetStereoTypeFilters(StereoTypeDetailViewModel contextViewModel)
        {
            switch (contextViewModel.ContextKind)
            {
                case StereoTypeContextKind.Global:
                    return "Global";
                case StereoTypeContextKind.Organization:
                case StereoTypeContextKind.OrganizationModel:
                    return "Global|GlobalForProject|GlobalForOrganization";
                case StereoTypeContextKind.Project:
                case StereoTypeContextKind.ProjectModel:
                    return string.Format("Global|GlobalForProject|GlobalForOrganization|{0}",
                        contextViewModel.ContextKind.ToString());
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Each context kind maps to its own fixed scope list, for example Organization gives
        /// "Global|GlobalForOrganization" and ProjectModel gives "Global|GlobalForProject|Project".
        /// Unlisted kinds return an empty string.
        /// </summary>
        private static string GetOwnerOrRshipSourceStereoTypeFilters(StereoTypeDetailViewModel contextViewModel)
        {
            switch (contextViewModel.ContextKind)
            {
                case StereoTypeContextKind.Global:
                    return "Global";
                case StereoTypeContextKind.Organization:
                    return "Global|GlobalForOrganization";
                case StereoTypeContextKind.OrganizationModel:
                    return "Global|GlobalForProject";
                case StereoTypeContextKind.Project:
                    return "Global|GlobalForOrganization|Organization";
                case StereoTypeContextKind.ProjectModel:
                    return "Global|GlobalForProject|Project";
                default:
                    return string.Empty;
            }
        }
    }
}

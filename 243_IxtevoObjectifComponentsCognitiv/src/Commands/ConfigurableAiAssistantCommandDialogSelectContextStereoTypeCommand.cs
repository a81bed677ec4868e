/*
 * Lets the user choose the context stereotype of an AI assistant command in a stereotype browser
 * dialog. QueryDialog runs the browser query operation with the filter from GetFilters, hides
 * stereotypes taken from the assistant's hierarchy string, disables reset and preselects the
 * command's current stereotype. ProcessSelection accepts the choice only if it equals or derives
 * from the assistant's context element stereotype. On a mismatch it posts a warning and keeps the
 * old values; otherwise it writes the selected id and name onto the dialog model.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Filters;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Filters;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Helper;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesViewModels.Commands {
    [CommandRequiredAccessRight]
    [CommandPosition(1000)]
    public class ConfigurableAiAssistantCommandDialogSelectContextStereoTypeCommand : SelectFromDialogAndProcessCmd<ConfigurableAiAssistantCommandDialogModel, SelectStereoTypeDialogModel> {
        private const string NotCompatibleStereoTypeLocalizationKey = "ConfigurableAiAssistantCommandDialog_Validation_SelectedStereoTypeIsIncompatibleWithExtension";

        protected override string ModelServiceId => "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService";

        protected override string OperationId => "QueryStereotypeBrowserAndPreloadFirstInput";

        public override SelectStereoTypeDialogModel QueryDialog(ConfigurableAiAssistantCommandDialogModel contextViewModel)
        {
            var refreshViewModels = GetViewModelsToRefresh(contextViewModel);
            // The command's current stereotype id, which may be null, is handed to the browser
            // query as the entity to preload.
            var queryInfoModel = new QueryBrowserInfoModel {
                PreLoadedEntityId = contextViewModel.StereoTypeId
            };
            queryInfoModel.InitNew();
            var filters = GetFilters(contextViewModel);

            var dialogModel = (SelectStereoTypeDialogModel) ViewModelService.ExecuteOperation(ModelServiceId, OperationId, contextViewModel, queryInfoModel, filters, refreshViewModels);

            dialogModel.IsResetDisabled = true;

            if (!string.IsNullOrEmpty(contextViewModel.ConfigurableAiAssistant?.ContextStereoTypeHierarchy)) {
                // The hierarchy is a '|'-separated id list and every entry after the first is
                // blacklisted, e.g. "A|B|C" hides B and C while A stays selectable.
                var stereoTypeIdsToBlacklist =
                    contextViewModel.ConfigurableAiAssistant.ContextStereoTypeHierarchy.Split('|').Skip(1).ToList();

                dialogModel.AddBlacklistStereoTypes(stereoTypeIdsToBlacklist);
            }
            
            // Without a current stereotype there is nothing to expand or preselect in the browser.
            if (contextViewModel.StereoTypeId == null) {
                return dialogModel;
            }
            
            // Preselect the configured Ai Assistant Command Context StereoType
            BrowserService.ExpandSelectElementBrowser(dialogModel, contextViewModel.StereoTypeId);

            return dialogModel;
        }

        public override IEnumerable<ViewModel> ProcessSelection(ConfigurableAiAssistantCommandDialogModel contextViewModel, SelectStereoTypeDialogModel dialogModel)
        {
            // Every path of this method returns null; the selection takes effect only through the
            // properties set on the dialog model.
            if (dialogModel.SelectedElement == null) {
                return null;
            }

            var contextStereoTypeId = contextViewModel?.ConfigurableAiAssistant?.ContextElementStereoTypeId?.Id;
            // The compatibility check runs only when the assistant has a context element
            // stereotype; otherwise any selected stereotype is accepted.
            if (!string.IsNullOrEmpty(contextStereoTypeId)) {
                var isSelectedStereoTypeCompatibleWithContextStereoType = StereoTypeService.IsStereoTypeEqualOrSubStereoType(contextStereoTypeId, dialogModel.SelectedElement.EntityId.Id);
                if (!isSelectedStereoTypeCompatibleWithContextStereoType) {
                    // The warning is filled with the assistant's name and the cached name of the
                    // required stereotype, and StereoTypeId and StereoTypeName keep their previous
                    // values.
                    OutputProvider.Instance.AddMessage(MessageType.Warning, LocalizationService.Localize(NotCompatibleStereoTypeLocalizationKey),
                        contextViewModel.ConfigurableAiAssistant.Name, ApplicationService.WorkspaceMenu.GetStereotypeNameFromCache(contextStereoTypeId));
                    return null;
                }
            }
            
            contextViewModel.StereoTypeId = dialogModel.SelectedElement.EntityId;
            contextViewModel.StereoTypeName = dialogModel.SelectedElement.TryGetName();

            return null;
        }

        protected override IEnumerable<Filter> GetFilters(ConfigurableAiAssistantCommandDialogModel contextViewModel)
        {
            var stereoTypeAllAccessCollectionFilter = CoreComponent.CoreViewDatas.Filters.FilterExtensions.CreateAllCollectionsFilter(
                "Ixtevo.Objectif.Components.EntityComponent.Entities.IStereoType");

            // When the assistant names a context element stereotype, the condition admits that
            // stereotype and its children; otherwise only the global-stereotype predicate below is
            // added.
            var accumulatedCondition = new RiaFramework.RiaFilter.CombinedCondition();
            if (!string.IsNullOrEmpty(contextViewModel.ConfigurableAiAssistant?.ContextElementStereoTypeName)) {
                accumulatedCondition.AddStereoTypeIsOrIsChildByNameCondition(
                    contextViewModel.ConfigurableAiAssistant.ContextElementStereoTypeName);
            }
            // Project-context global stereotypes are ORed in, so they can appear even outside the
            // context stereotype's subtree; choosing one must still pass the check in
            // ProcessSelection.
            StereoTypeFilterHelper.AddPredicateForProjectContextGlobalStereoTypes(accumulatedCondition, RiaFramework.RiaFilter.Operator.OR);
            stereoTypeAllAccessCollectionFilter.Condition = accumulatedCondition;
            
            // Exactly one filter is yielded, and because this is an iterator the condition is
            // built only when the caller enumerates the result.
            yield return stereoTypeAllAccessCollectionFilter;
        }
    }
}

/*
 * Lets the user pick the stereotype for an extension command dialog. QueryDialog runs a
 * browser-service operation to get a stereotype browser. The browser is preloaded with the current
 * stereotype, filtered by GetFilters and blacklisted against the extension's context hierarchy.
 * ProcessSelection then checks the chosen stereotype against the extension's context stereotype
 * before it writes the id and name back. GetFilters allows the extension's context stereotype or
 * its children by name, plus project-context global stereotypes.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Filters;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Commands
{
    /// <summary>
    /// Command for selecting a context stereo type for a <see cref="ExtensionCommandDialogModel"/>.
    /// </summary>
    [CommandRequiredAccessRight(AccessKind.Write)]
    [CommandPosition(1800)]
    public class ExtensionCommandDialogSelectContextStereoTypeCommand : SelectFromDialogAndProcessCmd<ExtensionCommandDialogModel, SelectStereoTypeDialogModel>
    {
        #region Protected properties

        /// <inheritdoc />
        protected override string ModelServiceId => "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService";

        /// <inheritdoc />
        protected override string OperationId => "QueryStereotypeBrowserAndPreloadFirstInput";

        #endregion

        #region Public methods

        /// <inheritdoc />
        public override SelectStereoTypeDialogModel QueryDialog(ExtensionCommandDialogModel contextViewModel)
        {
            var viewModelsToRefresh = GetViewModelsToRefresh(contextViewModel);

            // The current StereoTypeId is passed as the preloaded entity, so the browser opens
            // with the existing choice loaded; it may be null.
            QueryBrowserInfoModel browserInfoModel = new QueryBrowserInfoModel()
            {
                PreLoadedEntityId = contextViewModel.StereoTypeId
            };
            browserInfoModel.InitNew(null);

            var filters = GetFilters(contextViewModel);
            // The operation's result is cast directly, so it must be a SelectStereoTypeDialogModel
            // or the cast throws.
            var dialog = (SelectStereoTypeDialogModel)ViewModelService.ExecuteOperation(
                ModelServiceId,
                OperationId,
                contextViewModel,
                browserInfoModel,
                filters,
                viewModelsToRefresh);
            dialog.IsResetDisabled = true;
            
            if (contextViewModel.Extension != null && 
                !string.IsNullOrEmpty(contextViewModel.Extension.ContextStereoTypeHierarchy))
            {
                // Every entry after the first of the pipe-separated hierarchy is blacklisted:
                // "A|B|C" yields ["B","C"], and a single entry yields an empty list.
                var blackListStereoTypes = contextViewModel.Extension.ContextStereoTypeHierarchy.Split(new[] { '|' }).Skip(1).ToList();
                dialog.AddBlacklistStereoTypes(blackListStereoTypes);
            }
            // The browser is expanded to the current stereotype only when the dialog already has
            // one.
            if (contextViewModel.StereoTypeId != null)
            {
                 Services.BrowserService.ExpandSelectElementBrowser(dialog, contextViewModel.StereoTypeId);
            }

            return dialog;
        }

        /// <inheritdoc />
        public override IEnumerable<ViewModel> ProcessSelection(ExtensionCommandDialogModel contextViewModel, SelectStereoTypeDialogModel dialogModel)
        {
            // With nothing selected the dialog model is left unchanged. Every path returns null,
            // so this method adds no further view models to refresh.
            if (dialogModel.SelectedElement == null)
            {
                return null;
            }

            // The compatibility check applies only when the extension has a non-empty context
            // stereotype id; otherwise any selection is accepted.
            if (contextViewModel.Extension != null && 
                contextViewModel.Extension.ContextStereoTypeId != null && 
                !string.IsNullOrEmpty(contextViewModel.Extension.ContextStereoTypeId.Id) &&
                !IsStereoTypeEqualOrSubStereoType(contextViewModel.Extension.ContextStereoTypeId.Id,
                                                 dialogModel.SelectedElement.EntityId.Id))
            {
                // An incompatible choice is rejected with a warning naming the extension and its
                // context stereotype, read from the cache. The dialog keeps its previous
                // stereotype.
                OutputProvider.Instance.AddMessage(MessageType.Warning,
                    LocalizationService.Localize("ExtensionCommandDialog_Validation_SelectedStereoTypeIsIncompatibleWithExtension"),
                    contextViewModel.Extension.Name,
                    ApplicationService.WorkspaceMenu.GetStereotypeNameFromCache(contextViewModel.Extension.ContextStereoTypeId.Id));
                return null;
            }

            // The id and display name are both copied, so the dialog shows the name without
            // another lookup.
            contextViewModel.StereoTypeId = dialogModel.SelectedElement.EntityId;
            contextViewModel.StereoTypeName = dialogModel.SelectedElement.TryGetName();
            return null;
        }

        /// <summary>
        /// Compares cached hierarchical ids: the candidate passes when its id starts with the
        /// parent's. The parent itself passes too, since equal strings match.
        /// </summary>
        private bool IsStereoTypeEqualOrSubStereoType(string parentStereoTypeId, string stereoTypeId)
        {
            var parentStereoTypeHierarchicalId = ApplicationService.WorkspaceMenu.GetStereoTypeHierarchicalIdFormCache(parentStereoTypeId);
            var stereoTypeLocalHierarchicalId = ApplicationService.WorkspaceMenu.GetStereoTypeHierarchicalIdFormCache(stereoTypeId);
            return stereoTypeLocalHierarchicalId.StartsWith(parentStereoTypeHierarchicalId);
        }

        /// <inheritdoc/>
        protected override IEnumerable<Filter> GetFilters(ExtensionCommandDialogModel contextViewModel)
        {
            Filter filter = new Filter()
            {
                ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IStereoType",
                CollectionName = "*",
                Condition = new CombinedCondition()
            };

            CombinedCondition combiCond = new CombinedCondition();

            // The by-name predicate is added only when the extension has a context stereotype
            // name; without one, only the global-stereotype predicate is applied.
            if (contextViewModel.Extension != null && 
                !string.IsNullOrEmpty(contextViewModel.Extension.ContextStereoTypeName))
            {
                var stereoTypeName = contextViewModel.Extension.ContextStereoTypeName;
                combiCond.AddSubCondition(new PredicateCondition()
                {
                    PredicateType = "StereoTypeIsOrIsChildByName",
                    Param = stereoTypeName
                });
            }
   
            // The project-context global stereotype predicate is appended with Operator.OR on
            // every call.
            combiCond.AddSubCondition(StereoTypeFilterHelper.GetPredicateForProjectContextGlobalStereoTypes(Operator.OR));
            
            filter.Condition = combiCond;
            // Exactly one filter is yielded, built lazily when the caller enumerates the result.
            yield return filter;
        }

        #endregion
    }
}

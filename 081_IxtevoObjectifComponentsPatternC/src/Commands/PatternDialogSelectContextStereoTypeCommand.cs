/*
 * Lets the user pick the context stereotype of a pattern dialog from a stereotype browser and
 * writes the choice back to the dialog. The browser is queried through BrowserService with filters
 * built from the dialog's context kind. SetupDialog expands the browser to the current stereotype
 * when one is set. ProcessSelection then either stores the selected id and display name or clears
 * both.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.PatternComponent.PatternViewModels.Constants;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Filters;

namespace Ixtevo.Objectif.Components.PatternComponent.PatternViewModels.Commands
{
    [CommandPosition(500)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class PatternDialogSelectContextStereoTypeCommand : SelectFromDialogAndProcessCmd<PatternDialogModel, SelectStereoTypeDialogModel>
    {
        /// <summary>
        /// SetupDialog passes this name to AddBlacklistStereoType every time the dialog opens.
        /// </summary>
        private const string ArtifactStereoTypeName = "Artifact";

        /// <inheritdoc />
        protected override string ModelServiceId => "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService";

        /// <inheritdoc />
        protected override string OperationId => "QueryStereotypeBrowserAndPreloadFirstInput";

        /// <inheritdoc />
        protected override ViewModel GetInputViewModel(PatternDialogModel contextViewModel)
        {
            // Without a dialog model, no preloaded input is given to the browser query.
            if (contextViewModel == null)
            {
                return null;
            }

            return contextViewModel.ContextStereoTypeId.InitQueryBrowserInfoModel();
        }

        /// <inheritdoc />
        protected override IEnumerable<Filter> GetFilters(PatternDialogModel contextViewModel)
        {
            // The context kind is taken from the dialog's own EntityId, and from the owner's
            // EntityId when that is null.
            var contextKind = contextViewModel.EntityId?.ContextKind ?? contextViewModel.OwnerEntityId.ContextKind;
            // Project contexts allow the common stereotypes plus the project-specific ones; every
            // other context kind gets only the common list.
            var allowedStereoTypeNames = contextKind != ContextKind.Project
                ? PatternStereoTypes.ContextElementCommonStereoTypes
                : PatternStereoTypes.ContextElementCommonStereoTypes.Union(PatternStereoTypes.ContextElementProjectSpecificStereoTypes);

            var combinedCondition = new CombinedCondition();
            // The filter is created from combinedCondition before its sub-conditions are added.
            // The allowed names match stereotypes that are, or are children of, those names, and
            // the project-context global-stereotype predicate is joined with AND.
            var stereoTypeFilter = combinedCondition.InitStereoTypeFilter();
            combinedCondition.AddSubCondition(allowedStereoTypeNames.InitStereoTypeIsOrIsChildByName());
            combinedCondition.AddSubCondition(StereoTypeFilterHelper.GetPredicateForProjectContextGlobalStereoTypes(Operator.AND));

            return new[] { stereoTypeFilter };
        }

        /// <inheritdoc />
        protected override void SetupDialog(PatternDialogModel contextViewModel, SelectStereoTypeDialogModel dialogModel)
        {
            dialogModel.AddBlacklistStereoType(ArtifactStereoTypeName);

            // The Artifact blacklist is applied even when nothing is preselected; only the
            // expansion is skipped.
            if (contextViewModel.ContextStereoTypeId == null)
            {
                return;
            }

            BrowserService.ExpandSelectElementBrowser(dialogModel, contextViewModel.ContextStereoTypeId);
        }

        /// <inheritdoc/>
        public override IEnumerable<ViewModel> ProcessSelection(PatternDialogModel contextViewModel, SelectStereoTypeDialogModel dialogModel)
        {
            // An empty selection resets both dialog fields, the id to null and the displayed name
            // to an empty string.
            if (dialogModel.SelectedElement == null)
            {
                contextViewModel.ContextStereoTypeId = null;
                contextViewModel.DisplayedContextStereoTypeName = string.Empty;
                return null;
            }

            contextViewModel.ContextStereoTypeId = dialogModel.SelectedElement.EntityId;
            contextViewModel.DisplayedContextStereoTypeName = dialogModel.SelectedElement.TryGetName();

            // Nothing is returned; the only effect is the two dialog properties set above.
            return null;
        }
    }
}

/*
 * Lets the user choose a restriction stereotype for a pattern element configuration from a
 * stereotype browser dialog; the base command runs the dialog and calls the overrides here. Its
 * filter ANDs three kinds of predicate: stereotypes that are, or descend from, names derived from
 * the pattern element's entity type; a project or organization context predicate; and extra
 * predicates for activities and view groups. For activities, the dialog also blacklists the
 * Milestone and Project root stereotypes. The chosen stereotype, or null when the selection is not
 * a SystemStereoTypeSimpleViewModel, is passed to RestrictedStereoTypeChanged.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreCommon;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Filters;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Filters;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.PatternComponent.PatternViewModels.Commands
{
    [CommandPosition(2000)]
    [CommandRequiredAccessRight()]
    public class PatternElementConfigurationViewSelectRestrictionStereoTypeCommand : SelectFromDialogAndProcessCmd<PatternElementConfigurationViewModel, SelectStereoTypeDialogModel>
    {
        private const String MilestoneStereoTypeName = "Milestone";
        private const String OrganizationStereoTypeName = "Organization";
        private const String ProjectStereoTypeName = "Project";
        private const String ViewGroupStereoTypeName = "ViewGroup";
        /// <summary>
        /// Evaluates to "Project,Milestone", a comma-joined list of hierarchies that activity
        /// restrictions must stay out of.
        /// </summary>
        private static readonly String ActivityRestrictedStereoTypeHierarchies = String.Join(",", ProjectStereoTypeName,
                                                                                                  MilestoneStereoTypeName);

        /// <summary>
        /// Returned to the base command together with OperationId below as the service operation
        /// for the browser query.
        /// </summary>
        protected override String ModelServiceId => "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService";

        protected override String OperationId => "QueryStereotypeBrowserAndPreloadFirstInput";

        /// <summary>
        /// A null context yields no input; otherwise the browser info model is built from the
        /// current restriction stereotype id.
        /// </summary>
        protected override ViewModel GetInputViewModel(PatternElementConfigurationViewModel contextViewModel)
        {
            if (contextViewModel is null)
                return null;

            return ViewModelExtension.InitQueryBrowserInfoModel(contextViewModel.RestrictionStereoTypeId);
        }

        protected override void SetupDialog(PatternElementConfigurationViewModel contextViewModel,
                                            SelectStereoTypeDialogModel dialogModel)
        {
            SetupDialogRestrictionsForEntity(contextViewModel, dialogModel);

            // default(EntityId) means no restriction is set yet, so the browser is left
            // unexpanded; otherwise it is expanded to the current restriction.
            if (contextViewModel.RestrictionStereoTypeId == default(EntityId))
                return;

            BrowserService.ExpandSelectElementBrowser(dialogModel, contextViewModel.RestrictionStereoTypeId);
        }

        public override IEnumerable<ViewModel> ProcessSelection(PatternElementConfigurationViewModel contextViewModel,
                                                                SelectStereoTypeDialogModel dialogModel)
        {
            // Any other selection, including none, clears the restriction by passing null.
            if (dialogModel.SelectedElement is not SystemStereoTypeSimpleViewModel selectedStereoType)
            {
                contextViewModel.RestrictedStereoTypeChanged(null);
                return null;
            }

            contextViewModel.RestrictedStereoTypeChanged(selectedStereoType);
            return null;
        }

        public override void Execute(PatternElementConfigurationViewModel contextViewModel, object contextView)
            => base.Execute(contextViewModel, contextView);

        protected override IEnumerable<Filter> GetFilters(PatternElementConfigurationViewModel contextViewModel)
        {
            // Get applicable stereotypes, taking restriction stereotype hierarchies into account.
            CombinedCondition combinedCondition = new CombinedCondition();
            // The sub conditions are added to combinedCondition after the filter is taken from it,
            // and only that single filter is returned.
            Filter filter = combinedCondition.InitStereoTypeFilter();

            AddStereoTypePredicate(contextViewModel, combinedCondition);
            AddStereoTypeContextPredicate(contextViewModel, combinedCondition);
            AddEntityAdditionalPredicateConditions(contextViewModel, combinedCondition);

            return new List<Filter>() { filter };
        }

        private void AddStereoTypePredicate(PatternElementConfigurationViewModel contextViewModel, CombinedCondition combinedCondition)
        {
            HashSet<String> stereoTypeNames = GetStereoTypeNames(contextViewModel);

            // The names are joined with OR, so a stereotype passes if it is, or descends from, any
            // one of them.
            combinedCondition.AddSubCondition(stereoTypeNames.InitStereoTypeIsOrIsChildByName(Operator.OR));
        }

        private void AddStereoTypeContextPredicate(PatternElementConfigurationViewModel contextViewModel, CombinedCondition combinedCondition)
        {
            // Exactly one of the two context predicates is added, ANDed with the name predicate.
            if (contextViewModel.IsInProject)
            {
                //Exclude the Stereotypes that are only applicable to the organization-context!
                combinedCondition.AddSubCondition(StereoTypeFilterHelper.GetPredicateForProjectContextGlobalStereoTypes(Operator.AND));
            }
            else
            {
                //Exclude the Stereotypes that are only applicable to the project-context!
                combinedCondition.AddSubCondition(StereoTypeFilterHelper.GetPredicateForOrganizationContextGlobalStereoTypes(Operator.AND));
            }
        }

        private HashSet<String> GetStereoTypeNames(PatternElementConfigurationViewModel contextViewModel)
        {
            // Artifacts use the root stereotypes of their available parent types. View groups use
            // only "ViewGroup". Every other type uses the cached stereotypes of its
            // AvailableParents.
            switch (contextViewModel.PatternElementId.EntityTypeId)
            {
                case "Ixtevo.Objectif.Components.EntityComponent.Entities.Artifact": return GetArtifactStereoTypes(contextViewModel);
                case "Ixtevo.Objectif.Components.EntityComponent.Entities.ViewGroup": return new HashSet<String>() { ViewGroupStereoTypeName };
                default: return GetEntityStereoTypes(contextViewModel);
            }
        }

        private void SetupDialogRestrictionsForEntity(PatternElementConfigurationViewModel contextViewModel,
                                                      SelectStereoTypeDialogModel dialogModel)
        {
            // Null-safe check; only activities get root stereotype blacklisting in the dialog.
            if (contextViewModel?.PatternElementId?.EntityTypeId == "Ixtevo.Objectif.Components.EntityComponent.Entities.Activity")
            {
                SetupDialogRestrictionsForActivity(contextViewModel, dialogModel);
            }
        }

        private void SetupDialogRestrictionsForActivity(PatternElementConfigurationViewModel contextViewModel,
                                                        SelectStereoTypeDialogModel dialogModel)
        {
            dialogModel.AddBlacklistRootStereoType(MilestoneStereoTypeName);
            dialogModel.AddBlacklistRootStereoType(ProjectStereoTypeName);
        }

        private void AddEntityAdditionalPredicateConditions(PatternElementConfigurationViewModel contextViewModel,
                                                            CombinedCondition combinedCondition)
        {
            // Entity types other than Activity and ViewGroup, or a null id, add no extra
            // predicate.
            switch (contextViewModel?.PatternElementId?.EntityTypeId)
            {
                case "Ixtevo.Objectif.Components.EntityComponent.Entities.Activity": AddActivityAdditionalPredicates(contextViewModel, combinedCondition); break;
                case "Ixtevo.Objectif.Components.EntityComponent.Entities.ViewGroup": AddViewGroupAdditionalPredicates(contextViewModel, combinedCondition); break;
            }
        }

        private void AddActivityAdditionalPredicates(PatternElementConfigurationViewModel contextViewModel,
                                                     CombinedCondition combinedCondition)
        {
            // ANDs in the exclusion of anything within the Project or Milestone hierarchies, on
            // top of the root blacklist set up for the dialog.
            combinedCondition.AddSubCondition(StereoTypeFilterHelper.GetStereoTypeNotInHierarchyOfByNamePredicateWithPredicateCache(
                                               ActivityRestrictedStereoTypeHierarchies, false, Operator.AND));
        }

        private void AddViewGroupAdditionalPredicates(PatternElementConfigurationViewModel contextViewModel,
                                                      CombinedCondition combinedCondition)
        {
            // A view group in a project context is tied to the Project stereotype name; otherwise
            // it is tied to Organization.
            if (contextViewModel.IsInProject)
            {
                combinedCondition.AddStereoTypeHasNameCondition(ProjectStereoTypeName, Operator.AND, true);
            }

            else
            {
                combinedCondition.AddStereoTypeHasNameCondition(OrganizationStereoTypeName, Operator.AND, true);
            }
        }

        private HashSet<String> GetArtifactStereoTypes(PatternElementConfigurationViewModel contextViewModel)
        {
            HashSet<String> stereoTypes = new HashSet<String>();

            // The set drops root stereotype names shared by several parent types, so each name
            // appears once in the OR condition.
            foreach (PatternElementConfigurationArtifactParentTypeModel parentType in contextViewModel.ArtifactAvailableParentTypes)
            {
                foreach (PatternElementConfigurationArtifactParentRootStereoTypeModel rootStereoType in parentType.ArtifactParentRootStereoTypes)
                {
                    stereoTypes.Add(rootStereoType.Name);
                }
            }

            return stereoTypes;
        }

        private HashSet<String> GetEntityStereoTypes(PatternElementConfigurationViewModel contextViewModel)
        {
            HashSet<String> stereoTypes = new HashSet<String>();

            // AvailableParents is a pipe-separated string with empty entries dropped, e.g. "A||B"
            // yields A and B.
            String[] parentTypes = contextViewModel.AvailableParents.SplitValueWithPipe(StringSplitOptions.RemoveEmptyEntries);
            foreach (String parentType in parentTypes)
            {
                ViewModel parentStereoType = ApplicationService.WorkspaceMenu.GetStereotypeByObjectifTypeFromCache(parentType);

                // Parent types with no cached stereotype, or with a cached view model of another
                // type, are skipped without error.
                if (parentStereoType is not CachedStereoTypeViewModel parentStereoTypeVm)
                    continue;

                stereoTypes.Add(parentStereoTypeVm.Name);
            }

            return stereoTypes;
        }
    }
}

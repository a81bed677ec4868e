/*
 * Lets the user pick where a configurable AI assistant stores its results, using the browser
 * service's element-or-activity selection dialog. Before the dialog opens, SetupDialog fixes which
 * stereotype hierarchies are accepted and GetInputViewModel preloads the current location.
 * GetFilters builds browser filters from the assistant's target type, and QueryDialog expands the
 * browser to the current location if one is set. After closing, ProcessSelection writes the chosen
 * element's id and name back into the ConfigurableAiAssistantDialogModel. Both the filters and the
 * accepted hierarchies branch on TargetEntityOrWrapperTypeFullName over the same set of target
 * types, so the two are kept in step.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Filters;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesViewModels.Commands
{
    [CommandPosition(3200)]
    [CommandRequiredAccessRight(AccessKind.None)]
    public class ConfigurableAiAssistantDialogSelectAiAssistantStorageLocationCommand : SelectFromDialogAndProcessCmd<ConfigurableAiAssistantDialogModel, SelectElementOrActivityDialogModel>
    {
        /// <summary>
        /// Stereotype names and pipe-separated stereotype hierarchies. The names feed filter
        /// predicates and accepted lists, while the hierarchy strings appear only in the dialog's
        /// AcceptedStereotypeHierarchies.
        /// </summary>
        const string ActivityStereoTypeName = "Activity";
        const string BlockInterfaceStereoTypeHierarchy = "BlockInterface|DomainElement";
        const string BlockInterfaceStereoTypeName = "BlockInterface";
        const string BlockStereoTypeHierarchy = "Block|DomainElement";
        const string BlockStereoTypeName = "Block";
        const string ClassStereoTypeHierarchy = "Class|Type";
        const string ClassStereoTypeName = "Class";
        const string PackageStereoTypeName = "Package";
        const string TemplatesStereoTypeName = "Templates";
        const string UseCaseStereoTypeName = "UseCase";
        /// <summary>
        /// Predicate type used in the extra activity filter built by GetActivityParentFilters.
        /// </summary>
        const string CanBeParentActivityPredicate = "CanBeParentActivity";
        /// <summary>
        /// Full type names of two assistants that, in SetupDialog, bypass the target-type logic and
        /// accept only Package locations.
        /// </summary>
        const string RefineRequirementAssistantFullName = "Ixtevo.Objectif.Components.RequirementComponent.RequirementServices.ConfigurableAiAssistants.RefineRequirementAssistant";
        const string DeriveTestCasesFromRequirementAssistantFullName = "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseServices.ConfigurableAiAssistants.DeriveTestCasesFromRequirementAssistant";

        /// <summary>
        /// The Id of the <see cref="BrowserService"/> which provides the operation to query the search dialog.
        /// </summary>
        protected override string ModelServiceId => "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService";

        /// <summary>
        /// The Id of the operation which is used to query the search dialog.
        /// </summary>
        protected override string OperationId { get { return "QueryBrowserForSelectElementOrActivity"; } }

        /// <summary>
        /// The command logic to set the AI assistant storage location from the element selected in the dialog.
        /// </summary>
        /// <param name="contextViewModel">The context of this command execution, e.g. an instance of the view model declared by the command.</param> 
        /// <param name="dialogModel">The dialog holding the selected element (filled on closing).</param>
        /// <returns>Always null.</returns>
        public override IEnumerable<ViewModel> ProcessSelection(ConfigurableAiAssistantDialogModel contextViewModel, SelectElementOrActivityDialogModel dialogModel)
        {
            // If SelectedElement is null, both id and name are set to null, which clears any
            // previously stored location.
            contextViewModel.AiAssistantStorageLocationId = dialogModel.SelectedElement?.EntityId;
            contextViewModel.AiAssistantStorageLocationName = dialogModel.SelectedElement?.TryGetName();

            return null;
        }

        public override SelectElementOrActivityDialogModel QueryDialog(ConfigurableAiAssistantDialogModel contextViewModel)
        {
            // The base builds the dialog; the expansion below only runs when a location is already
            // stored.
            var dialogModel = base.QueryDialog(contextViewModel);

            if (contextViewModel.AiAssistantStorageLocationId == null)
            {
                return dialogModel;
            }

            // Expands the browser tree to the stored location, so the browser opens at the current
            // choice.
            BrowserService.ExpandSelectElementBrowser(dialogModel, contextViewModel.AiAssistantStorageLocationId);

            return dialogModel;
        }

        protected override void SetupDialog(ConfigurableAiAssistantDialogModel contextViewModel, SelectElementOrActivityDialogModel dialogModel)
        {
            base.SetupDialog(contextViewModel, dialogModel);
            // This is set after the base setup, so it overrides any access kind the base assigned.
            dialogModel.RequiredAccessKind = AccessKind.Create;

            // The two named assistants accept only packages whatever their target type. Every
            // other assistant gets hierarchies chosen by its target type.
            switch (contextViewModel.ConfigurableAiAssistantTypeFullName)
            {
                case RefineRequirementAssistantFullName:
                case DeriveTestCasesFromRequirementAssistantFullName:
                    dialogModel.AcceptedStereotypeHierarchies = new List<string> { PackageStereoTypeName };
                    break;
                default:
                    AddAcceptedStereotypeHierarchiesForGenericAssistant(contextViewModel, dialogModel);
                    break;
            }
        }

        protected override ViewModel GetInputViewModel(ConfigurableAiAssistantDialogModel contextViewModel)
        {
            // The current location id is passed as the preloaded entity so the browser query can
            // start from it. It is null when no location has been chosen yet.
            var inputViewModel = new QueryBrowserInfoModel
            {
                PreLoadedEntityId = contextViewModel.AiAssistantStorageLocationId
            };

            inputViewModel.InitNew();
            return inputViewModel;
        }

        protected override IEnumerable<Filter> GetFilters(ConfigurableAiAssistantDialogModel contextViewModel)
        {
            // A missing target type yields an empty array rather than null, adding no
            // restrictions.
            if (string.IsNullOrEmpty(contextViewModel.TargetEntityOrWrapperTypeFullName))
            {
                return new Filter[0];
            }

            // Artifacts and activities get dedicated parent filters. Every other target type,
            // listed or not, goes through GetElementFilters, whose default cases fall back to
            // packages.
            switch (contextViewModel.TargetEntityOrWrapperTypeFullName)
            {
                case Artifact.FullName:
                    return GetArtifactParentFilters(contextViewModel);
                case Activity.FullName:
                    return GetActivityParentFilters(contextViewModel);
                default:
                    return GetElementFilters(contextViewModel.TargetEntityOrWrapperTypeFullName);
            }
        }

        IEnumerable<Filter> GetActivityParentFilters(ConfigurableAiAssistantDialogModel contextViewModel)
        {
            // Unlike GetElementFilters, the activity branch adds no Templates package filter. Its
            // third filter is the CanBeParentActivity predicate applied to Activity with the "*"
            // collection.
            var stereoTypeFilters = GetElementDefaultStereoTypeFilter(Activity.FullName);
            stereoTypeFilters.Add(GetElementDefaultTypeFilter(Activity.FullName));

            var canBeParentFilter = FilterExtensions.InitFilter(Activity.FullName, "*", new PredicateCondition
            {
                PredicateType = CanBeParentActivityPredicate
            });

            stereoTypeFilters.Add(canBeParentFilter);
            return stereoTypeFilters;
        }

        IEnumerable<Filter> GetElementFilters(string targetEntityOrWrapperTypeFullName)
        {
            // Gives three filters: the default stereotype filter, an IsOfType filter over the
            // browser types, and the Templates package filter. IClass gives four, because it gets
            // two stereotype filters. E.g. Port yields a Block stereotype filter on IPackage, a
            // type filter for IPackage or Block, then the package filter.
            var stereoTypeFilters = GetElementDefaultStereoTypeFilter(targetEntityOrWrapperTypeFullName);
            stereoTypeFilters.Add(GetElementDefaultTypeFilter(targetEntityOrWrapperTypeFullName));
            stereoTypeFilters.Add(GetSettingsPackageFilter());
            return stereoTypeFilters;
        }

        Filter GetElementDefaultTypeFilter(string targetEntityOrWrapperTypeFullName)
        {
            // For most listed targets the list is IPackage plus one more type, which gives a
            // combined condition. For Activity or an unlisted type it has one entry, and a single
            // IsOfType predicate is used.
            IList<string> filterTypes = GetElementBrowserTypes(targetEntityOrWrapperTypeFullName);
            var filter = FilterExtensions.InitElementFilter();
            filter.Condition = GetTypeFilterConditions(filterTypes);

            return filter;
        }

        ConditionBase GetTypeFilterConditions(IList<string> filterTypes)
        {
            // A single type needs no combination, so the plain predicate is returned directly.
            if (filterTypes.Count == 1)
            {
                return ConditionExtensions.InitIsOfTypePredicateCondition(filterTypes[0]);
            }

            var isFirst = true;
            var combinedCondition = new CombinedCondition();

            // GetOperator gives the first predicate AND and every later one OR. For [IPackage,
            // Block] the sub-conditions are IsOfType IPackage with AND, then IsOfType Block with
            // OR.
            foreach (string typeFullName in filterTypes)
            {
                var predicateCondition = ConditionExtensions.InitIsOfTypePredicateCondition(typeFullName, false, GetOperator(ref isFirst));
                combinedCondition.AddSubCondition(predicateCondition);
            }

            return combinedCondition;
        }

        IList<Filter> GetElementDefaultStereoTypeFilter(string targetEntityOrWrapperTypeFullName)
        {
            IList<Filter> stereoTypeFilters = new List<Filter>();

            // Activity targets are handled before the switch and get only the Activity stereotype
            // filter on the Activity context.
            if (targetEntityOrWrapperTypeFullName == Activity.FullName)
            {
                AddElementStereoTypeFilter(stereoTypeFilters, Activity.FullName, "*", ActivityStereoTypeName);
                return stereoTypeFilters;
            }

            switch (targetEntityOrWrapperTypeFullName)
            {
                case BlockOperation.FullName:
                case Port.FullName:
                    AddElementStereoTypeFilter(stereoTypeFilters, IPackage.FullName, "*", BlockStereoTypeName);
                    break;
                case BlockInterfaceOperation.FullName:
                    AddElementStereoTypeFilter(stereoTypeFilters, IPackage.FullName, "*", BlockInterfaceStereoTypeName);
                    break;
                case IClass.FullName:
                    AddElementStereoTypeFilter(stereoTypeFilters, IPackage.FullName, "*", PackageStereoTypeName);
                    // IClass targets get two filters: Package on IPackage, and Class on the IClass
                    // context, given here as a literal type name.
                    AddElementStereoTypeFilter(stereoTypeFilters, "Ixtevo.Objectif.Components.EntityComponent.Entities.IClass", "*", ClassStereoTypeName);
                    break;
                case UseCaseExtensionPoint.FullName:
                    AddElementStereoTypeFilter(stereoTypeFilters, IPackage.FullName, "*", UseCaseStereoTypeName);
                    break;
                // Unlisted target types fall back to a Package stereotype filter, matching the
                // Package default in AddAcceptedStereotypeHierarchiesForGenericAssistant.
                default:
                    AddElementStereoTypeFilter(stereoTypeFilters, IPackage.FullName, "*", PackageStereoTypeName);
                    break;
            }

            return stereoTypeFilters;
        }

        IList<string> GetElementBrowserTypes(string targetEntityOrWrapperTypeFullName)
        {
            IList<string> filterTypes = new List<string>();
            if (targetEntityOrWrapperTypeFullName == Activity.FullName)
            {
                filterTypes.Add(Activity.FullName);
                return filterTypes;
            }

            // IPackage always comes first for every non-activity target. The switch adds at most
            // one more type, and an unlisted target ends with IPackage alone.
            filterTypes.Add(IPackage.FullName);

            switch (targetEntityOrWrapperTypeFullName)
            {
                case BlockInterfaceOperation.FullName:
                    filterTypes.Add(BlockInterface.FullName);
                    break;
                case BlockOperation.FullName:
                case Port.FullName:
                    filterTypes.Add(Block.FullName);
                    break;
                case IClass.FullName:
                    filterTypes.Add(IClass.FullName);
                    break;
                case UseCaseExtensionPoint.FullName:
                    filterTypes.Add(IUseCase.FullName);
                    break;
            }

            return filterTypes;
        }

        IEnumerable<Filter> GetArtifactParentFilters(ConfigurableAiAssistantDialogModel contextViewModel)
        {
            IList<Filter> stereoTypeFilters = new List<Filter>();
            // All per-stereotype conditions go into one combined condition wrapped in a single
            // element filter. With no available parent types or root stereotypes it gets no
            // sub-conditions.
            var combinedCondition = new CombinedCondition();
            var stereoTypeFilter = FilterExtensions.InitElementFilter(combinedCondition);

            foreach (var parentTypeModel in contextViewModel.AvailableTargetElementArtifactParentTypes)
            {
                foreach (var rootStereoTypeModel in parentTypeModel.ArtifactParentRootStereoTypes)
                {
                    // Each root stereotype's hierarchical id becomes its own OR-joined predicate.
                    // For example, two parent types with one root stereotype each give two
                    // OR-joined predicates.
                    var anyElementInHierarchyHasStereotypeHierarchicalIdInCondition = InitAnyElementInHierarchyHasStereotypeHierarchicalIdInCondition(rootStereoTypeModel.HierarchicalStereoTypeId, Operator.OR);
                    combinedCondition.AddSubCondition(anyElementInHierarchyHasStereotypeHierarchicalIdInCondition);
                }
            }

            // Filters are added in order: the stereotype filter, the negated Pattern type filter,
            // then the Templates package filter.
            stereoTypeFilters.Add(stereoTypeFilter);
            stereoTypeFilters.Add(GetPatternFilter());
            stereoTypeFilters.Add(GetSettingsPackageFilter());
            return stereoTypeFilters;
        }

        void AddAcceptedStereotypeHierarchiesForGenericAssistant(ConfigurableAiAssistantDialogModel contextViewModel, SelectElementOrActivityDialogModel dialogModel)
        {
            switch (contextViewModel.TargetEntityOrWrapperTypeFullName)
            {
                case Activity.FullName:
                    // These lists mirror the stereotype filters built for the same target types.
                    // For example, Port accepts the Block|DomainElement hierarchy while its filter
                    // checks the Block stereotype.
                    dialogModel.AcceptedStereotypeHierarchies = new List<string> { ActivityStereoTypeName };
                    break;
                case Artifact.FullName:
                    dialogModel.AcceptedStereotypeHierarchies = GetArtifactAcceptedStereoTypeHierarchies(contextViewModel);
                    break;
                case BlockInterfaceOperation.FullName:
                    dialogModel.AcceptedStereotypeHierarchies = new List<string> { BlockInterfaceStereoTypeHierarchy };
                    break;
                case BlockOperation.FullName:
                case Port.FullName:
                    dialogModel.AcceptedStereotypeHierarchies = new List<string> { BlockStereoTypeHierarchy };
                    break;
                case UseCaseExtensionPoint.FullName:
                    dialogModel.AcceptedStereotypeHierarchies = new List<string> { UseCaseStereoTypeName };
                    break;
                case IClass.FullName:
                    dialogModel.AcceptedStereotypeHierarchies = new List<string> { PackageStereoTypeName, ClassStereoTypeHierarchy };
                    break;
                default:
                    dialogModel.AcceptedStereotypeHierarchies = new List<string> { PackageStereoTypeName };
                    break;
            }
        }

        static IList<string> GetArtifactAcceptedStereoTypeHierarchies(ConfigurableAiAssistantDialogModel contextViewModel)
        {
            // Flattens the root stereotype hierarchies of every available parent type. Duplicates
            // are kept, and no parent types give an empty list.
            var acceptedStereoTypeHierarchies = new List<string>();

            foreach (var parentTypeModel in contextViewModel.AvailableTargetElementArtifactParentTypes)
            {
                foreach (var rootStereoTypeModel in parentTypeModel.ArtifactParentRootStereoTypes)
                {
                    acceptedStereoTypeHierarchies.Add(rootStereoTypeModel.StereoTypeHierarchy);
                }
            }

            return acceptedStereoTypeHierarchies;
        }

        static Filter GetPatternFilter()
        {
            // Negate turns IsOfType Pattern into a condition on elements that are not of the
            // Pattern type.
            var patternTypePredicateCondition = new PredicateCondition
            {
                PredicateType = "IsOfType",
                Param = Pattern.FullName,
                Negate = true
            };

            var stereoTypeFilter = FilterExtensions.InitElementFilter(patternTypePredicateCondition);
            return stereoTypeFilter;
        }

        /// <summary>
        /// The only caller in this class passes OR, so the AND default is not used here.
        /// </summary>
        static PredicateCondition InitAnyElementInHierarchyHasStereotypeHierarchicalIdInCondition(string param, Operator combinationOperatorToPreviousCondition = Operator.AND)
        {
            return new PredicateCondition
            {
                PredicateType = "AnyElementInHierarchyHasStereotypeHierarchicalIdIn",
                Param = param,
                CombinationOperatorToPreviousCondition = combinationOperatorToPreviousCondition
            };
        }

        /// <summary>
        /// Wraps an AnyElementInHierarchyHasStereotype predicate for the given stereotype name in a
        /// filter on the given context type and collection, then appends that filter to the list.
        /// </summary>
        static void AddElementStereoTypeFilter(IList<Filter> stereoTypeFilters, string contextType, string collectionName, string defaultStereoType)
        {
            var elementsHaveStereoTypeCodition = InitAnyElementInHierarchyHasStereotype(defaultStereoType);
            stereoTypeFilters.Add(FilterExtensions.InitFilter(contextType, collectionName, elementsHaveStereoTypeCodition));
        }

        static PredicateCondition InitAnyElementInHierarchyHasStereotype(string param)
        {
            return new PredicateCondition
            {
                PredicateType = "AnyElementInHierarchyHasStereotype",
                Param = param
            };
        }

        /// <summary>
        /// Only the first call for a given flag returns AND and clears the flag; every later call
        /// returns OR.
        /// </summary>
        static Operator GetOperator(ref bool isFirst)
        {
            if (!isFirst)
            {
                return Operator.OR;
            }

            isFirst = false;
            return Operator.AND;
        }

        static Filter GetSettingsPackageFilter()
        {
            // Builds a filter on IPackage from the Templates stereotype-or-sub-stereotype
            // predicate, with the helper's flag set to true.
            PredicateCondition condition = ConditionExtensions.InitHasStereoTypeOrSubStereoTypeByNamePredicateCondition(TemplatesStereoTypeName, true);
            return FilterExtensions.InitFilter(IPackage.FullName, condition);
        }
    }
}

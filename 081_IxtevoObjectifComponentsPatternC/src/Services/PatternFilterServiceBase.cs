/*
 * Builds lists of Filter objects that decide which elements may serve as targets when a pattern
 * element is applied or configured, with one entry point each for activities, artifacts, other
 * elements, project groups and view groups. Subclasses supply the context facts through abstract
 * properties. A placeholder element is matched by its own hierarchical stereotype id for
 * activities, artifacts and elements. Otherwise a DefaultTargetRestrictionTypeInfo narrows the
 * result, but only when it is present and reports a valid configuration; in every other case fixed
 * stereotype names such as Package, Class or Activity are used.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Filters;
using Ixtevo.Objectif.Components.PatternComponent.PatternViewDatas.Enums;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.PatternComponent.PatternViewModels.Services
{
    internal abstract class PatternFilterServiceBase
    {
        /// <summary>
        /// Stereotype names used as fallbacks when no valid restriction exists, or as fixed
        /// predicate parameters.
        /// </summary>
        private const string ActivityStereoTypeName = "Activity";
        private const string ClassStereoTypeName = "Class";
        private const string DirectoryProductStereoTypeName = "DirectoryProduct";
        private const string MilestoneStereoTypeName = "Milestone";
        private const string PackageStereoTypeName = "Package";
        private const string SubDirectoryProductsCollectionName = "SubDirectoryProducts";
        private const string TemplatesStereoTypeName = "Templates";

        /// <summary>
        /// May be null; each use is guarded by HasValidDefaultTargetRestriction, which treats null
        /// as no restriction.
        /// </summary>
        private readonly DefaultTargetRestrictionTypeInfo _defaultTargetRestrictionTypeInfo;

        public PatternFilterServiceBase(DefaultTargetRestrictionTypeInfo defaultTargetRestrictionTypeInfo)
        {
            _defaultTargetRestrictionTypeInfo = defaultTargetRestrictionTypeInfo;
        }

        protected DefaultTargetRestrictionTypeInfo DefaultTargetRestrictionTypeInfo
        {
            get
            {
                return _defaultTargetRestrictionTypeInfo;
            }
        }
        
        /// <summary>
        /// Context facts from the subclass, read every time a filter list is built.
        /// </summary>
        protected abstract IList<string> AvailableParentTypes { get; }
        protected abstract IList<string> AvailableArtefactRootStereoTypes { get; }
        protected abstract EntityId ContextElementEntityId { get; }
        protected abstract string HierarchicalStereoTypeId { get; }
        protected abstract bool IsArtifact { get; }
        protected abstract bool IsPlaceholderElement { get; }
        protected abstract string StereoTypeName { get; }

        internal IList<Filter> GetActivityFilters()
        {
            // Placeholders skip the stereotype logic and match on their own hierarchical
            // stereotype id.
            if (IsPlaceholderElement)
            {
                return GetPlaceholderFilters(HierarchicalStereoTypeId);
            }

            // The restriction's stereotype name when valid, otherwise Activity.
            string parentStereoType = GetParentRestrictionStereoTypeName(ActivityStereoTypeName);

            // One Activity filter over any collection ("*"); its combined condition requires the
            // stereotype somewhere in the hierarchy and the CanBeParentActivity predicate.
            CombinedCondition activityCondition = new CombinedCondition();

            Filter activityFilter = FilterExtensions.InitFilter(
                "Ixtevo.Objectif.Components.EntityComponent.Entities.Activity", "*", activityCondition);
            activityCondition.AddSubCondition(InitAnyElementInHierarchyHasStereotype(parentStereoType));

            // Added as a second sub-condition with default settings (not negated).
            PredicateCondition cannotBeParentCondition = new PredicateCondition();
            cannotBeParentCondition.PredicateType = "CanBeParentActivity";
            activityCondition.AddSubCondition(cannotBeParentCondition);

            return new List<Filter>() { activityFilter };
        }

        /// <summary>
        /// Non-placeholder artifacts get the parent stereotype filter, the pattern exclusion and
        /// the Templates package filter.
        /// </summary>
        internal IList<Filter> GetArtifactFilters()
        {
            if (IsPlaceholderElement)
            {
                return GetPlaceholderFilters(HierarchicalStereoTypeId);
            }
            else
            {
                return GetArtifactParentStereoTypeFilter();
            }
        }

        internal IList<Filter> GetElementFilters()
        {
            if (IsPlaceholderElement)
            {
                return GetPlaceholderFilters(HierarchicalStereoTypeId);
            }

            // GetParentStereoTypeFilter returns a new List, so adding to it here is allowed; for
            // Activity it starts empty.
            IList<Filter> elementFilters = GetParentStereoTypeFilter();
            elementFilters.Add(GetElementParentTypeFilter());
            elementFilters.Add(GetSettingsPackageFilter());
            return elementFilters;
        }

        internal IList<Filter> GetProjectGroupFilters()
        {
            if (IsPlaceholderElement)
            {
                // A fixed-size empty array, so unlike the other results a caller cannot Add to it.
                return new Filter[] { };
            }

            return InitElementIsOfTypeFilter("Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectGroup");
        }

        internal IList<Filter> GetViewGroupFilters()
        {
            // Placeholders always accept any ViewGroup; otherwise the restriction may switch the
            // accepted type.
            return IsPlaceholderElement ? GetDefaultViewGroupFilter() : GetViewGroupBoundaryFilters();
        }

        private IList<Filter> GetDefaultViewGroupFilter()
        {
            return InitElementIsOfTypeFilter("Ixtevo.Objectif.Components.EntityComponent.Entities.ViewGroup");
        }

        private IList<Filter> GetViewGroupBoundaryFilters()
        {
            // Without a valid restriction, view groups are the default target.
            if (!HasValidDefaultTargetRestriction())
            {
                return GetDefaultViewGroupFilter();
            }

            // ViewGroup, Project and Organization each yield one IsOfType filter on IElement; any
            // other entity type yields an empty list.
            switch (_defaultTargetRestrictionTypeInfo?.EntityType)
            {
                case "Ixtevo.Objectif.Components.EntityComponent.Entities.ViewGroup":
                    return GetDefaultViewGroupFilter();
                case "Ixtevo.Objectif.Components.EntityComponent.Entities.Project":
                    return InitElementIsOfTypeFilter("Ixtevo.Objectif.Components.EntityComponent.Entities.Project");
                case "Ixtevo.Objectif.Components.EntityComponent.Entities.Organization":
                    return InitElementIsOfTypeFilter("Ixtevo.Objectif.Components.EntityComponent.Entities.Organization");
                default:
                    return new List<Filter>();
            }
        }

        private IList<Filter> GetArtifactParentStereoTypeFilter()
        {
            // Three filters: element filter with the parent stereotype condition, pattern
            // exclusion, Templates package filter.
            List<Filter> artefactFilters = new List<Filter>();

            Filter parentStereoTypeFilter = FilterExtensions.InitElementFilter();
            parentStereoTypeFilter.Condition = InitArtifactParentPredicateConditions();
            artefactFilters.Add(parentStereoTypeFilter);
            artefactFilters.Add(GetPatternFilter());
            artefactFilters.Add(GetSettingsPackageFilter());
            return artefactFilters;
        }

        /// <summary>
        /// A valid restriction with a non-blank hierarchical id gives a single predicate on that
        /// id. Otherwise a combined condition holds one predicate per available artifact root
        /// stereotype, each passed Operator.OR, the first included; with no root stereotypes it has
        /// no sub-conditions.
        /// </summary>
        private ConditionBase InitArtifactParentPredicateConditions()
        {
            string parentStereotypeHierarchicalId;
            if (TryGetDefaultTargetRestrictionStereoTypeHierarchicalId(out parentStereotypeHierarchicalId))
            {
                return InitAnyElementInHierarchyHasStereotypeHierarchicalIdInCondition(parentStereotypeHierarchicalId);
            }

            CombinedCondition artifactCondition = new CombinedCondition();

            foreach (var availableArtefactRootStereoType in AvailableArtefactRootStereoTypes)
            {
                var stereoTypeTargetRestrictionCondition = InitAnyElementInHierarchyHasStereotypeHierarchicalIdInCondition(availableArtefactRootStereoType, Operator.OR);
                artifactCondition.AddSubCondition(stereoTypeTargetRestrictionCondition);
            }
            
            return artifactCondition;
        }

        /// <summary>
        /// Adds one filter on contextType's collection, requiring some element in the hierarchy to
        /// have defaultStereoType.
        /// </summary>
        private static void AddElementStereoTypeFilter(IList<Filter> stereoTypeFilters, string contextType, string collectionName, string defaultStereoType)
        {
            var phaseTypeCondition = InitAnyElementInHierarchyHasStereotype(defaultStereoType);
            stereoTypeFilters.Add(FilterExtensions.InitFilter(contextType, collectionName, phaseTypeCondition));
        }
        
        /// <summary>
        /// Param is a stereotype name, matched anywhere in the element hierarchy.
        /// </summary>
        private static PredicateCondition InitAnyElementInHierarchyHasStereotype(string param)
        {
            return new PredicateCondition
            {
                PredicateType = "AnyElementInHierarchyHasStereotype", Param = param
            };
        }
        
        /// <summary>
        /// Param is a hierarchical stereotype id; the operator links this predicate to the previous
        /// one inside a CombinedCondition, AND by default.
        /// </summary>
        private static PredicateCondition InitAnyElementInHierarchyHasStereotypeHierarchicalIdInCondition(string param, Operator combinationOperatorToPreviousCondition = Operator.AND)
        {
            return new PredicateCondition
            {
                PredicateType = "AnyElementInHierarchyHasStereotypeHierarchicalIdIn",
                Param = param,
                CombinationOperatorToPreviousCondition = combinationOperatorToPreviousCondition
            };
        }
        
        /// <summary>
        /// Element filter whose condition is an IsOfType check over the types from
        /// GetElementParentTypes.
        /// </summary>
        private Filter GetElementParentTypeFilter()
        {
            IList<string> filterTypes = GetElementParentTypes();

            Filter filter = FilterExtensions.InitElementFilter();
            filter.Condition = GetTypeFilterConditions(filterTypes);

            return filter;
        }

        private IList<string> GetElementParentTypes()
        {
            // Empty string when no valid restriction exists, so the IPackage comparison fails and
            // the fallback path runs.
            string entityType = GetDefaultTargetRestrictionEntityTypeName();
            // A package restriction limits parents to IPackage alone.
            if (entityType == "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage")
            {
                return new List<string> { "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage" };
            }

            // Copied into a new list, so adding IPackage leaves the subclass's stored list
            // unchanged.
            IList<string> availableParentTypes = new List<string>(AvailableParentTypes);

            // Non-artifacts may always use packages as parents; the Contains check keeps IPackage
            // from appearing twice. Example: [IClass] becomes [IClass, IPackage] for a
            // non-artifact and stays [IClass] for an artifact.
            if (!IsArtifact && !availableParentTypes.Contains("Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage"))
            {
                availableParentTypes.Add("Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage");
            }

            return availableParentTypes;
        }

        private IList<Filter> GetParentStereoTypeFilter()
        {
            IList<Filter> stereoTypeFilters = new List<Filter>();
            // The context element's entity type picks the stereotype filters; Activity adds none,
            // and any unlisted type gets the package default.
            switch (ContextElementEntityId.EntityTypeId)
            {
                case "Ixtevo.Objectif.Components.EntityComponent.Entities.FileProduct":
                    InitFileProductParentStereoTypeFilters(stereoTypeFilters);
                    break;
                case "Ixtevo.Objectif.Components.EntityComponent.Entities.IClass":
                    InitClassParentStereoTypeFilters(stereoTypeFilters);
                    break;
                case "Ixtevo.Objectif.Components.EntityComponent.Entities.DirectoryProduct":
                    InitDirectoryProductParentStereoTypeFilters(stereoTypeFilters);
                    break;
                case "Ixtevo.Objectif.Components.EntityComponent.Entities.Artifact":
                    InitArtifactParentStereoTypeFilters(stereoTypeFilters);
                    break;
                case "Ixtevo.Objectif.Components.EntityComponent.Entities.Activity":
                    break;
                default:
                    InitParentDefaultStereoTypeFilters(stereoTypeFilters);
                    break;
            }

            return stereoTypeFilters;
        }

        /// <summary>
        /// A package restriction gives one IPackage filter on the restriction stereotype. Otherwise
        /// IPackage is matched on the fixed Package stereotype and DirectoryProduct on the
        /// restriction stereotype or DirectoryProduct.
        /// </summary>
        private void InitFileProductParentStereoTypeFilters(IList<Filter> stereoTypeFilters)
        {
            if (GetDefaultTargetRestrictionEntityTypeName() == "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage")
            {
                string packageStereoType = GetParentRestrictionStereoTypeName(PackageStereoTypeName);

                AddElementStereoTypeFilter(
                    stereoTypeFilters,
                    "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage", "*", packageStereoType);
            }
            else
            {
                string directoryProductStereoType = GetParentRestrictionStereoTypeName(DirectoryProductStereoTypeName);

                AddElementStereoTypeFilter(
                    stereoTypeFilters,
                    "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage", "*", PackageStereoTypeName);

                AddElementStereoTypeFilter(
                    stereoTypeFilters,
                    "Ixtevo.Objectif.Components.EntityComponent.Entities.DirectoryProduct",  "*", directoryProductStereoType);
            }
        }

        /// <summary>
        /// Same shape as the file product case, but the fallback IPackage filter also uses the
        /// directory product stereotype.
        /// </summary>
        private void InitDirectoryProductParentStereoTypeFilters(IList<Filter> stereoTypeFilters)
        {
            if (GetDefaultTargetRestrictionEntityTypeName() == "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage")
            {
                string packageStereoType = GetParentRestrictionStereoTypeName(PackageStereoTypeName);

                AddElementStereoTypeFilter(
                    stereoTypeFilters,
                    "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage", "*", packageStereoType);
            }
            else
            {
                string directoryProductStereoType = GetParentRestrictionStereoTypeName(DirectoryProductStereoTypeName);

                AddElementStereoTypeFilter(stereoTypeFilters,
                    "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage", "*", directoryProductStereoType);
                AddElementStereoTypeFilter(stereoTypeFilters,
                    "Ixtevo.Objectif.Components.EntityComponent.Entities.DirectoryProduct", "*", directoryProductStereoType);
            }
        }

        /// <summary>
        /// Same shape with the Class stereotype applied to both IPackage and IClass in the
        /// fallback.
        /// </summary>
        private void InitClassParentStereoTypeFilters(IList<Filter> stereoTypeFilters)
        {
            if (GetDefaultTargetRestrictionEntityTypeName() == "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage")
            {
                string packageStereoType = GetParentRestrictionStereoTypeName(PackageStereoTypeName);

                AddElementStereoTypeFilter(
                    stereoTypeFilters,
                    "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage", "*", packageStereoType);
            }
            else
            {
                string classStereoType = GetParentRestrictionStereoTypeName(ClassStereoTypeName);

                AddElementStereoTypeFilter(stereoTypeFilters,
                    "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage", "*", classStereoType);
                AddElementStereoTypeFilter(stereoTypeFilters,
                    "Ixtevo.Objectif.Components.EntityComponent.Entities.IClass", "*", classStereoType);
            }
        }

        /// <summary>
        /// Falls back to the element's own stereotype name rather than a constant; a valid
        /// restriction overrides it.
        /// </summary>
        private void InitArtifactParentStereoTypeFilters(IList<Filter> stereoTypeFilters)
        {
            string artefactStereoType = GetParentRestrictionStereoTypeName(StereoTypeName);

            AddElementStereoTypeFilter(stereoTypeFilters,
                "Ixtevo.Objectif.Components.EntityComponent.Entities.Artifact", "*", artefactStereoType);
        }

        /// <summary>
        /// Default for other entity types: one IPackage filter with the restriction stereotype or
        /// Package.
        /// </summary>
        private void InitParentDefaultStereoTypeFilters(IList<Filter> stereoTypeFilters)
        {
            string packageStereoType = GetParentRestrictionStereoTypeName(PackageStereoTypeName);

            AddElementStereoTypeFilter(stereoTypeFilters,
                "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage", "*", packageStereoType);
        }

        /// <summary>
        /// Negated IsOfType, so this filter excludes Pattern elements.
        /// </summary>
        private static Filter GetPatternFilter()
        {
            PredicateCondition patternCondition = new PredicateCondition()
            {
                PredicateType = "IsOfType", 
                Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.Pattern", 
                Negate = true
            };
            return FilterExtensions.InitElementFilter(patternCondition);
        }

        /// <summary>
        /// Static, so no restriction is consulted: match the hierarchical stereotype id, exclude
        /// patterns, add the Templates filter.
        /// </summary>
        private static IList<Filter> GetPlaceholderFilters(string hierarchicalStereoTypeId)
        {
            List<Filter> filters = new List<Filter>();

            Filter stereoTypePlaceHolderFilter = FilterExtensions.InitElementFilter(InitAnyElementInHierarchyHasStereotypeHierarchicalIdInCondition(hierarchicalStereoTypeId));
            filters.Add(stereoTypePlaceHolderFilter);
            filters.Add(GetPatternFilter());
            filters.Add(GetSettingsPackageFilter());

            return filters;
        }

        /// <summary>
        /// IPackage filter whose condition is built from the Templates stereotype name and its
        /// sub-stereotypes.
        /// </summary>
        private static Filter GetSettingsPackageFilter()
        {
            PredicateCondition settingsPackageCondition = ConditionExtensions.InitHasStereoTypeOrSubStereoTypeByNamePredicateCondition(TemplatesStereoTypeName, true);
            return FilterExtensions.InitFilter("Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage", settingsPackageCondition);
        }

        /// <summary>
        /// One type gives a single IsOfType predicate. Several give a combined condition where the
        /// first gets AND and the rest OR; for example [IClass, IPackage] yields IClass with AND,
        /// then IPackage with OR. An empty list also takes this path and produces no
        /// sub-conditions.
        /// </summary>
        private static ConditionBase GetTypeFilterConditions(IList<string> filterTypes)
        {
            if (filterTypes.Count == 1)
            {
                return ConditionExtensions.InitIsOfTypePredicateCondition(filterTypes[0]);
            }
            else
            {
                bool isFirst = true;
                CombinedCondition stereoTypeCondition = new CombinedCondition();
                foreach (var item in filterTypes)
                {
                    var currentCond = ConditionExtensions.InitIsOfTypePredicateCondition(item, false, GetOperator(ref isFirst));
                    stereoTypeCondition.AddSubCondition(currentCond);
                }

                return stereoTypeCondition;
            }
        }

        /// <summary>
        /// One IsOfType filter on the IElement set, narrowed to entityTypeName, in a new list.
        /// </summary>
        private IList<Filter> InitElementIsOfTypeFilter(string entityTypeName)
        {
            return new List<Filter>
            {
                FilterExtensions.InitIsOfTypeFilter(
                    "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement", entityTypeName)
            };
        }
        
        /// <summary>
        /// Clears isFirst on its first call, so the first caller gets AND and every later one OR.
        /// </summary>
        private static Operator GetOperator(ref bool isFirst)
        {
            if (!isFirst)
            {
                return Operator.OR;
            }

            isFirst = false;
            return Operator.AND;
        }

        /// <summary>
        /// Example: with a valid restriction named X a call with Activity returns X; without one it
        /// returns Activity.
        /// </summary>
        private string GetParentRestrictionStereoTypeName(string defaultStereoType)
        {
            if (!HasValidDefaultTargetRestriction())
            {
                return defaultStereoType;
            }

            return _defaultTargetRestrictionTypeInfo.StereoTypeName;
        }

        private string GetDefaultTargetRestrictionEntityTypeName()
        {
            if (!HasValidDefaultTargetRestriction())
            {
                return String.Empty;
            }

            return _defaultTargetRestrictionTypeInfo.EntityType;
        }

        /// <summary>
        /// Returns false when there is no valid restriction or the id is blank; for a blank id the
        /// out value still holds that blank string.
        /// </summary>
        private bool TryGetDefaultTargetRestrictionStereoTypeHierarchicalId(out string stereoTypeHierarchicalId)
        {
            stereoTypeHierarchicalId = null;

            if (!HasValidDefaultTargetRestriction())
            {
                return false;
            }

            stereoTypeHierarchicalId = _defaultTargetRestrictionTypeInfo.StereoTypeHierarchicalId;

            return !string.IsNullOrWhiteSpace(stereoTypeHierarchicalId);
        }

        /// <summary>
        /// Absent when null; otherwise valid only when the configuration status is
        /// ConfigurationValid.
        /// </summary>
        private bool HasValidDefaultTargetRestriction()
        {
            if (_defaultTargetRestrictionTypeInfo == null)
            {
                return false;
            }

            return _defaultTargetRestrictionTypeInfo.HasValidConfigurationForEntity;
        }
    }
}

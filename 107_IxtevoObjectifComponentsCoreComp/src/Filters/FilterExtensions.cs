/*
 * Builds RiaFramework Filter objects: each carries a context type name, a collection name and a
 * condition, and several helpers append such filters to a caller's list. The many InitFilter and
 * InitElementFilter overloads only fill in defaults and funnel into the four-argument InitFilter,
 * using "*" when no collection is given and null when no condition is given. The Add methods
 * either build one predicate from ids, or build a CombinedCondition, add the filter to the list
 * and then append sub-conditions to that condition. Predicate construction itself is delegated to
 * Init*PredicateCondition extension methods.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Filters
{
    public static class FilterExtensions
    {
        #region Public Methods

        /// <summary>
        /// Default CollectionName for every overload here that takes no collection name, including
        /// both InitIsOfTypeFilter overloads' shorter form.
        /// </summary>
        public const string AllCollectionName = "*";

        /// <summary>
        /// Calling with no arguments yields ContextType set to the IElement type name,
        /// CollectionName "*" and a null Condition.
        /// </summary>
        public static Filter InitElementFilter()
        {
            return InitElementFilter(AllCollectionName);
        }

        public static Filter InitElementFilter(string collectionName)
        {
            return InitElementFilter(collectionName, null);
        }

        public static Filter InitElementFilter(ConditionBase condition)
        {
            return InitElementFilter(AllCollectionName, condition);
        }

        /// <summary>
        /// Every InitElementFilter overload ends here, fixing the context type to the IElement
        /// entity type name.
        /// </summary>
        public static Filter InitElementFilter(string collectionName, ConditionBase condition)
        {
            return InitFilter("Ixtevo.Objectif.Components.EntityComponent.Entities.IElement", collectionName, condition);
        }

        public static Filter InitStereoTypeFilter()
        {
            return InitFilter("Ixtevo.Objectif.Components.EntityComponent.Entities.IStereoType");
        }

        public static Filter InitStereoTypeFilter(this ConditionBase condition)
        {
            return InitFilter("Ixtevo.Objectif.Components.EntityComponent.Entities.IStereoType", condition);
        }

        public static Filter InitFilter(this string filterType)
        {
            return InitFilter(filterType, AllCollectionName, null);
        }

        public static Filter InitFilter(this string filterType, string collectionName)
        {
            return InitFilter(filterType, collectionName, null);
        }

        public static Filter InitFilter(this string filterType, ConditionBase condition)
        {
            return InitFilter(filterType, AllCollectionName, condition);
        }

        /// <summary>
        /// The single place where the Filter is actually created; all the overloads above reach it
        /// with "*" for a missing collection and null for a missing condition.
        /// </summary>
        public static Filter InitFilter(this string filterType, string collectionName, ConditionBase condition)
        {
            return new Filter
            {
                ContextType = filterType,
                CollectionName = collectionName,
                Condition = condition
            };
        }

        /// <summary>
        /// Adds a *HasId PredicateCondition filter to the filtersCollection.
        /// </summary>
        public static void AddElementHasIdFilter(this IList<Filter> filtersCollection, string id, string entityFullName, string collection)
        {
            // The three argument checks run before the id check, so a null list or an empty entity
            // name or collection throws even when id is empty; only an empty or null id returns
            // quietly without adding anything.
            if (filtersCollection == null) { throw new ArgumentNullException("filtersCollection"); }
            if (string.IsNullOrEmpty(entityFullName)) { throw new ArgumentNullException("entityFullName"); }
            if (string.IsNullOrEmpty(collection)) { throw new ArgumentNullException("collection"); }

            if (string.IsNullOrEmpty(id)) { return; }

            var filter = new Filter
            {
                ContextType = entityFullName,
                CollectionName = collection,
                Condition = id.InitElementHasIdInPredicateCondition(),
            };

            filtersCollection.Add(filter);
        }

        /// <summary>
        /// Adds a *HasIds PredicateCondition filter to the filtersCollection.
        /// </summary>
        public static void AddElementHasIdsFilter(this List<Filter> filtersCollection, List<string> ids, string entityFullName, string collection)
        {
            // An empty id list adds no filter, so the caller's list stays unchanged; this overload
            // does not validate its other arguments.
            if (ids.Count == 0) { return; }

            var filter = new Filter
            {
                ContextType = entityFullName,
                CollectionName = collection,
                Condition = ids.InitElementHasIdsInPredicateCondition(),
            };

            filtersCollection.Add(filter);
        }

        public static void AddProjectsWithoutTemplatesFilter(this List<Filter> filtersCollection, EntityId contextEntityId = null)
        {
            // The filter receives this condition before any sub-condition is added; the
            // sub-conditions are appended afterwards to the same instance.
            var filtersCombineCondition = new CombinedCondition();
            var filter = InitFilter("Ixtevo.Objectif.Components.EntityComponent.Entities.Project", "Projects", filtersCombineCondition);
            filtersCollection.Add(filter);

            // The first sub-condition is always the template-project predicate built with true and
            // no explicit operator.
            filtersCombineCondition.AddSubCondition(true.InitIsTemplateProjectPredicateCondition());
            // Only a positive ContextId of kind Project adds the second predicate: for ContextId
            // 42 and ContextKind.Project an OR-combined id predicate is appended, while ContextId
            // 0, a null id or ContextKind.Organization leaves just the template predicate.
            if (contextEntityId != null && contextEntityId.ContextId > 0L && contextEntityId.ContextKind == ContextKind.Project)
            {
                filtersCombineCondition.AddSubCondition(contextEntityId.ContextId.InitElementHasIdInPredicateCondition(false, Operator.OR));
            }
        }
        /// <summary>
        /// Organization introduction in the object tree;M060084;2025-04-03
        /// </summary>
        /// <param name="filtersCollection"></param>
        /// <param name="contextEntityId">
        /// Used to add Operator.Or condition when organization is available in context,
        /// so the organization from context will be always available though it might is template.
        /// </param>
        public static void AddOrganizationsWithoutTemplatesFilter(this List<Filter> filtersCollection, EntityId contextEntityId = null)
        {
            var filtersCombineCondition = new CombinedCondition();
            var filter = InitFilter("Ixtevo.Objectif.Components.EntityComponent.Entities.Organization", "ChildOrganizations", filtersCombineCondition);
            filtersCollection.Add(filter);

            filtersCombineCondition.AddSubCondition(true.InitIsTemplateOrganizationPredicateCondition());
            // Same rule as for projects but keyed on ContextKind.Organization, so a Project
            // context id adds nothing here.
            if (contextEntityId != null && contextEntityId.ContextId > 0L && contextEntityId.ContextKind == ContextKind.Organization)
            {
                filtersCombineCondition.AddSubCondition(contextEntityId.ContextId.InitElementHasIdInPredicateCondition(false, Operator.OR));
            }
        }

        /// <summary>
        /// The predicate type is passed through as the predicate entity type of the longer
        /// overload, with "*" inserted as the collection name.
        /// </summary>
        public static Filter InitIsOfTypeFilter(this string contextType, string predicateType, bool negate = false, Operator combinationOperatorToPreviousCondition = Operator.UNDEFINED)
        {
            return InitIsOfTypeFilter(contextType, AllCollectionName, predicateType, negate, combinationOperatorToPreviousCondition);
        }

        /// <summary>
        /// negate and the operator are forwarded unchanged to the is-of-type predicate; the
        /// filter's context type and the predicate's entity type can differ.
        /// </summary>
        public static Filter InitIsOfTypeFilter(this string contextType, string collectionName, string predicateEntityType, bool negate = false, Operator combinationOperatorToPreviousCondition = Operator.UNDEFINED)
        {
            return new Filter
            {
                ContextType = contextType,
                CollectionName = collectionName,
                Condition = predicateEntityType.InitIsOfTypePredicateCondition(negate, combinationOperatorToPreviousCondition),
            };
        }

        #endregion Public Methods 
    }
}

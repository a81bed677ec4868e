/*
 * Reconciles a query instance's property list with the marks a user set in a property selection
 * tree, which is made of a query type and nested joins. Each entry point wraps its owner's create
 * and remove methods as delegates. It hands them, with the owner's property collection, to a
 * recursive merge that visits the query type and then every join depth-first. At each level,
 * marked properties with no matching instance property are created, carrying a navigation path and
 * a chain of localization keys, while unmarked or no longer listed ones are removed. A reverse
 * lookup finds the selection-tree property behind a given instance property.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryViewModels.Utils
{
    /// <summary>
    /// Merge selected properties, navigationPath, localization from class into query instance
    /// </summary>
    internal static class QueryPropertyMerger
    {
        /// <summary>
        /// Binds creation to CreateItemInQueryProperties(true) and removal to
        /// RemoveItemFromQueryProperties of the dialog model, so the shared merge can add and drop
        /// items without knowing which owner it works on.
        /// </summary>
        internal static void MergeSelectedPropertiesToQueryProperties(this QueryInstanceDialogModel queryInstanceDialog, QueryTypePropertySelectionViewModel selectionDialog)
        {
            var createOperation = new CreateQueryInstancePropertyOperation(() => queryInstanceDialog.CreateItemInQueryProperties(true));
            var removeOperation = new RemoveQueryInstancePropertyOperation(queryInstanceDialog.RemoveItemFromQueryProperties);

            MergeSelectedPropertiesToQueryInstanceProperties(queryInstanceDialog.QueryProperties, selectionDialog, createOperation, removeOperation);
        }

        /// <summary>
        /// Same merge as the dialog overload, but new and removed items go through the detail view
        /// model.
        /// </summary>
        internal static void MergeSelectedPropertiesToQueryProperties(this DetailQueryInstanceViewModel detailQueryInstanceViewModel, QueryTypePropertySelectionViewModel selectionDialog)
        {
            var createOperation = new CreateQueryInstancePropertyOperation(() => detailQueryInstanceViewModel.CreateItemInQueryProperties(true));
            var removeOperation = new RemoveQueryInstancePropertyOperation(detailQueryInstanceViewModel.RemoveItemFromQueryProperties);

            MergeSelectedPropertiesToQueryInstanceProperties(detailQueryInstanceViewModel.QueryProperties, selectionDialog, createOperation, removeOperation);
        }

        /// <summary>
        /// Merges the root level: properties of the query type get QueryTypeId set and QueryJoinId
        /// left null, and their navigation path is just the context element's semantic name.
        /// </summary>
        private static void MergeSelectedPropertiesToQueryInstanceProperties(IEnumerable<QueryInstancePropertyViewModel> queryInstanceProperties, QueryTypePropertySelectionViewModel selectionDialog, CreateQueryInstancePropertyOperation createQueryInstancePropertyOperation, RemoveQueryInstancePropertyOperation removeQueryInstancePropertyOperation)
        {
            var localizationKeyInfos = new List<LocalizationKeyInfo>();
            // Holds the single key for the query type; this same list is given to every property
            // created at this level.
            InitLocalizationKeyInfos(selectionDialog, localizationKeyInfos);

            var navigationPath = selectionDialog.ContextElementSemanticName;
            foreach (var property in selectionDialog.QueryProperties)
            {
                InitQueryInstanceNavigationProperty(property, selectionDialog.EntityId, null, navigationPath, queryInstanceProperties, createQueryInstancePropertyOperation, removeQueryInstancePropertyOperation, localizationKeyInfos);
            }

            // The per-property pass only visits listed properties, so this pass drops instance
            // properties of this query type whose name and kind are no longer listed; ToList takes
            // a snapshot so removals do not alter the sequence being walked.
            foreach (var existingProperty in queryInstanceProperties.Where(p => p.QueryTypeId != null && p.QueryTypeId.EqualsIgnoreVersion(selectionDialog.EntityId)).ToList())
            {
                if (!selectionDialog.QueryProperties.Any(p => p.PropertyName == existingProperty.Name && p.PropertyKind == existingProperty.PropertyKind))
                {
                    removeQueryInstancePropertyOperation(existingProperty);
                }
            }

            foreach (var innerQueryJoin in selectionDialog.QueryJoins)
            {
                MergeSelectedPropertiesToQueryInstanceProperties(queryInstanceProperties, innerQueryJoin, createQueryInstancePropertyOperation, removeQueryInstancePropertyOperation);
            }
        }

        /// <summary>
        /// Merges one join level: created properties carry the join's EntityId as QueryJoinId and a
        /// null QueryTypeId, keeping them apart from root properties with the same name.
        /// </summary>
        private static void MergeSelectedPropertiesToQueryInstanceProperties(IEnumerable<QueryInstancePropertyViewModel> queryInstanceProperties, QueryJoinViewModel queryJoinViewModel, CreateQueryInstancePropertyOperation createQueryInstancePropertyOperation, RemoveQueryInstancePropertyOperation removeQueryInstancePropertyOperation)
        {
            var localizationKeyInfos = new List<LocalizationKeyInfo>();
            InitLocalizationKeyInfos(queryJoinViewModel, localizationKeyInfos);

            var navigationPath = GetNavigationPath(queryJoinViewModel);
            foreach (var property in queryJoinViewModel.QueryProperties)
            {
                InitQueryInstanceNavigationProperty(property, null, queryJoinViewModel.EntityId, navigationPath, queryInstanceProperties, createQueryInstancePropertyOperation, removeQueryInstancePropertyOperation, localizationKeyInfos);
            }

            foreach (var existingProperty in queryInstanceProperties.Where(p => p.QueryJoinId != null && p.QueryJoinId.EqualsIgnoreVersion(queryJoinViewModel.EntityId)).ToList())
            {
                if (!queryJoinViewModel.QueryProperties.Any(p => p.PropertyName == existingProperty.Name && p.PropertyKind == existingProperty.PropertyKind))
                {
                    removeQueryInstancePropertyOperation(existingProperty);
                }
            }

            foreach (var innerQueryJoin in queryJoinViewModel.QueryJoins)
            {
                MergeSelectedPropertiesToQueryInstanceProperties(queryInstanceProperties, innerQueryJoin, createQueryInstancePropertyOperation, removeQueryInstancePropertyOperation);
            }
        }

        /// <summary>
        /// Each call inserts its own key at index 0 before climbing to the parent, so the finished
        /// list reads root first. Example: for dialog D holding join A holding join B, B is
        /// inserted, then A before it, then D, giving [D, A, B]. A parent of any other type ends
        /// the climb.
        /// </summary>
        private static void InitLocalizationKeyInfos(QueryJoinViewModel queryJoin, List<LocalizationKeyInfo> localizationKeyInfos)
        {
            AddLocalization(queryJoin.DeclaringTypeFullName, queryJoin.NavigationProperty, queryJoin.ContextStereoTypeName, localizationKeyInfos, false);

            if (queryJoin.ParentViewModel is QueryTypePropertySelectionViewModel)
            {
                InitLocalizationKeyInfos((QueryTypePropertySelectionViewModel)queryJoin.ParentViewModel, localizationKeyInfos);
            }
            else if (queryJoin.ParentViewModel is QueryJoinViewModel)
            {
                InitLocalizationKeyInfos((QueryJoinViewModel)queryJoin.ParentViewModel, localizationKeyInfos);
            }
        }

        private static void InitLocalizationKeyInfos(QueryTypePropertySelectionViewModel queryType, List<LocalizationKeyInfo> localizationKeyInfos)
        {
            // With a stereotype context the key holds only the semantic name as stereotype name;
            // otherwise it holds the element's full name, which becomes the whole qualified path,
            // and the semantic name.
            if (queryType.ContextStereoTypeId != null)
            {
                AddLocalization(null, null, queryType.ContextElementSemanticName, localizationKeyInfos, true);
            }
            else
            {
                AddLocalization(queryType.ContextElementFullName, queryType.ContextElementSemanticName, null, localizationKeyInfos, true);
            }
        }

        /// <summary>
        /// Only the immediate parent's segment is prefixed. Example: join Customer under a dialog
        /// with semantic name Order gives Order.Customer, while join Address under Customer gives
        /// Customer.Address without Order.
        /// </summary>
        private static string GetNavigationPath(QueryJoinViewModel queryJoin)
        {
            var navigationPath = queryJoin.DisplayNavigationProperty;
            if (queryJoin.ParentViewModel is QueryTypePropertySelectionViewModel)
            {
                navigationPath = $"{((QueryTypePropertySelectionViewModel)queryJoin.ParentViewModel).ContextElementSemanticName}.{navigationPath}";
            }
            else if (queryJoin.ParentViewModel is QueryJoinViewModel)
            {
                navigationPath = $"{((QueryJoinViewModel)queryJoin.ParentViewModel).DisplayNavigationProperty}.{navigationPath}";
            }

            return navigationPath;
        }

        /// <summary>
        /// Matches by name at the same level as the selectable property: a root property needs this
        /// QueryTypeId and no join id, a join property this QueryJoinId and no type id. Ids are
        /// compared with == rather than EqualsIgnoreVersion, kind is not checked, and any other
        /// parent type finds nothing.
        /// </summary>
        private static bool TryGetExistingProperty(IEnumerable<QueryInstancePropertyViewModel> queryInstanceProperties, QueryPropertyViewModel property, out QueryInstancePropertyViewModel existingProperty)
        {
            if (property.ParentViewModel is QueryTypePropertySelectionViewModel)
            {
                existingProperty = queryInstanceProperties.FirstOrDefault(p => p.Name == property.PropertyName && p.QueryTypeId == property.ParentViewModel.EntityId && p.QueryJoinId == null);
            }
            else if (property.ParentViewModel is QueryJoinViewModel)
            {
                existingProperty = queryInstanceProperties.FirstOrDefault(p => p.Name == property.PropertyName && p.QueryTypeId == null && p.QueryJoinId == property.ParentViewModel.EntityId);
            }
            else
            {
                existingProperty = null;
            }

            return existingProperty != null;
        }

        /// <summary>
        /// Applies one mark: an existing but unmarked property is removed, a missing but marked
        /// property is created, and the other two cases leave the collection unchanged.
        /// </summary>
        private static void InitQueryInstanceNavigationProperty(QueryPropertyViewModel property, EntityId typeEntityId, EntityId joinEntityId, string navigationPath, IEnumerable<QueryInstancePropertyViewModel> queryInstanceProperties, CreateQueryInstancePropertyOperation createQueryInstancePropertyOperation, RemoveQueryInstancePropertyOperation removeQueryInstancePropertyOperation, List<LocalizationKeyInfo> localizationKeyInfos)
        {
            if (TryGetExistingProperty(queryInstanceProperties, property, out var existingProperty))
            {
                if (!property.IsMarked)
                {
                    removeQueryInstancePropertyOperation(existingProperty);
                }
            }
            else if (property.IsMarked)
            {
                // Appends after the highest current position, read before the create call:
                // positions 1, 2 and 5 give 6, and an empty collection gives 1.
                long lastPosition = queryInstanceProperties.Count() > 0 ? queryInstanceProperties.Max(p => p.Position) + 1 : 1;

                var newProperty = createQueryInstancePropertyOperation();
                newProperty.DisplayName = property.PropertyName;
                newProperty.DeclaringTypeFullName = property.DeclaringTypeFullName;
                newProperty.Name = property.PropertyName;
                newProperty.PropertyKind = property.PropertyKind;
                newProperty.QueryTypeId = typeEntityId;
                newProperty.QueryJoinId = joinEntityId;
                newProperty.Position = lastPosition;
                newProperty.NavigationPath = navigationPath;
                // Assigned by reference, so every property created at this level shares one list
                // instance.
                newProperty.NavigationLocalizationKeys = localizationKeyInfos;
                newProperty.SetLocalizationProperties(true);
                newProperty.InitDateTimeFormat(property, false, true);
            }
        }

        /// <summary>
        /// Puts a new key at the front of the list. A blank declaring type leaves the qualified
        /// path null; a query type key uses the type name alone, and a join key joins type and
        /// navigation property with a bar, so Order and Customer give Order|Customer.
        /// </summary>
        private static void AddLocalization(string declaringTypeFullName, string navigationProperty, string contextStereoTypeName, List<LocalizationKeyInfo> localizationKeyInfos, bool isQueryTypeNavigationKey)
        {
            string qualifiedNavigationPath = null;
            if (!string.IsNullOrWhiteSpace(declaringTypeFullName))
            {
                qualifiedNavigationPath = isQueryTypeNavigationKey ? declaringTypeFullName : $"{declaringTypeFullName}|{navigationProperty}";
            }
            var localizationKeyInfo = new LocalizationKeyInfo(qualifiedNavigationPath, navigationProperty, contextStereoTypeName);
            localizationKeyInfos.Insert(0, localizationKeyInfo);
        }

        /// <summary>
        /// Finds the selectable property by name and kind, trying the query type first and then
        /// each join depth-first. If the instance property belongs to the query type, that level's
        /// result is returned even when null, and joins are not searched.
        /// </summary>
        internal static QueryPropertyViewModel GetQueryPropertyForQueryInstanceProperty(this QueryInstancePropertyViewModel contextProperty, QueryTypePropertySelectionViewModel selectionDialog)
        {
            if (contextProperty.QueryTypeId != null && contextProperty.QueryTypeId.EqualsIgnoreVersion(selectionDialog.EntityId))
            {
                return selectionDialog.QueryProperties.FirstOrDefault(property => contextProperty.Name == property.PropertyName && contextProperty.PropertyKind == property.PropertyKind);
            }

            foreach (var queryJoin in selectionDialog.QueryJoins)
            {
                var queryProperty = GetQueryPropertyForQueryInstanceProperty(contextProperty, queryJoin);
                if (queryProperty != null)
                {
                    // stop if join contained property
                    return queryProperty;
                }
            }

            return null;
        }

        /// <summary>
        /// A matching QueryJoinId ends the search at this join; otherwise nested joins are tried in
        /// order and the first non-null hit is returned.
        /// </summary>
        internal static QueryPropertyViewModel GetQueryPropertyForQueryInstanceProperty(this QueryInstancePropertyViewModel contextProperty, QueryJoinViewModel join)
        {
            if (contextProperty.QueryJoinId != null && contextProperty.QueryJoinId.EqualsIgnoreVersion(join.EntityId))
            {
                return join.QueryProperties.FirstOrDefault(property => contextProperty.Name == property.PropertyName && contextProperty.PropertyKind == property.PropertyKind);
            }

            foreach (var queryJoin in join.QueryJoins)
            {
                var queryProperty = GetQueryPropertyForQueryInstanceProperty(contextProperty, queryJoin);
                if (queryProperty != null)
                {
                    // stop if join contained property
                    return queryProperty;
                }
            }

            return null;
        }

        private delegate QueryInstancePropertyViewModel CreateQueryInstancePropertyOperation();

        private delegate void RemoveQueryInstancePropertyOperation(QueryInstancePropertyViewModel queryInstanceProperty);
    }
}

/*
 * Converts ElementGroup entities and their revisions into ElementGroupViewData and writes edited
 * view data back to them. It also creates new groups under a parent and supplies element groups as
 * "AdditionalChildren" of package and pattern view data. Both copy-from methods follow the same
 * steps. First they gather the extending entities, then they fill the name, stereotype data, group
 * items, current element state and the lazy additional children. At depth 1 they also fetch
 * grandchild counts and pass them to the nested collections. CopyToEntity saves the group itself
 * before it syncs the owned item list.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewDataServices
{
    public class ElementGroupViewDataService : EntityAndRevisionViewDataServiceBase<ElementGroupViewData, ElementGroup, ElementGroupRevision>
    {
        protected override void CopyFromEntity(RiaSession session, ElementGroupViewData resultViewData, object parentEntity, ElementGroup sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter, ChildCounts childCounts)
        {
            // Starts empty, not null, so the variable has a value on every path.
            // additionalChildrenCounts stays null unless the count branch below runs.
            IEnumerable<KeyValuePair<object, Type>> containingObjectExtended = new List<KeyValuePair<object, Type>>();
            Dictionary<string, long> additionalChildrenCounts = null;

            // With a positive depth the extensions are loaded without counts. At depth 0 or below,
            // the per-extension counts are read from childCounts, handed to the loader and later
            // to the lazy collection.
            if (sourceEntity != null && depth > 0)
            {
                containingObjectExtended = ViewDataServiceFactory.LoadExtendingEntities<ElementGroupViewData>(session, "AdditionalChildren", sourceEntity, filter);
            }
            else if (sourceEntity != null)
            {
                additionalChildrenCounts = childCounts.GetExtensionChildrenCounts("AdditionalChildren");
                containingObjectExtended = ViewDataServiceFactory.LoadExtendingEntities<ElementGroupViewData>(session, "AdditionalChildren", sourceEntity, filter, childCounts);
               
            }

            if (sourceEntity != null && sourceEntity.StereoType != null)
            {
                resultViewData.StereoTypeHierarchy = sourceEntity.StereoType.GetStereoTypeHierarchy(session);
            }

            // A null source means a view data object for an entity not yet created. That case only
            // fills the owner and an initialised state view from the parent.
            if (sourceEntity != null)
            {
                GrandChildCounts maxDepthChildCounts = null;
                // Grandchild counts are fetched only when depth is exactly 1, and only for this
                // entity's id. For example, depth 2 or 0 leaves maxDepthChildCounts null, while
                // depth 1 passes real counts to both the group items and the additional children
                // collections.
                if (depth == 1)
                {
                    var entityId = EntityService.GetEntityId(session, sourceEntity);
                    maxDepthChildCounts = GetGrandChildCounts(session, entityId);
                }
                resultViewData.Name = sourceEntity.Name;
                if (sourceEntity.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.StereoType.Name;
                }
                // GetItems applies the filter to the "GroupItems" collection before the items are
                // turned into view data at the same depth.
                var items = GetItems(session, sourceEntity.GroupItems, "GroupItems", filter);
                resultViewData.GroupItems = ViewDataServiceFactory.QueryViewDataCollection<ElementGroupItemViewData>(session, items, depth, filter, maxDepthChildCounts);
                resultViewData.CurrentElementStateView =
                       ViewDataServiceFactory.QueryViewData<CurrentElementStateViewData>(session, sourceEntity, entityType, depth, filter);
                // The lazy collection gets both count sources. maxDepthChildCounts is set only at
                // depth 1, and additionalChildrenCounts only at depth 0 or below, so at depth 2
                // and above both are null.
                resultViewData.AdditionalChildren = ViewDataServiceFactory.QueryLazyViewDataCollection<ViewData>(session, containingObjectExtended, depth, filter, maxDepthChildCounts, additionalChildrenCounts);

                if (sourceEntity.Owner != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
                }
            }
            else
            {
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }

                // InitViewData builds the state view from the parent rather than from a source
                // entity, which is null here.
                resultViewData.CurrentElementStateView = ViewDataServiceFactory.InitViewData<CurrentElementStateViewData>(session, parentEntity, entityType, depth, filter);
            }
        }

        /// <summary>
        /// Mirrors CopyFromEntity for a revision, with two differences. No entity type is passed to
        /// the state view query, and OwnerEntityId is never set. A null revision leaves
        /// resultViewData unchanged.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session, ElementGroupViewData resultViewData,
            object parentEntity, ElementGroupRevision sourceEntity, int depth, IEnumerable<Filter> filter, ChildCounts childCounts)
        {
            IEnumerable<KeyValuePair<object, Type>> containingObjectExtended = new List<KeyValuePair<object, Type>>();
            Dictionary<string, long> additionalChildrenCounts = null;

            if (sourceEntity != null && depth > 0)
            {
                containingObjectExtended = ViewDataServiceFactory.LoadExtendingEntities<ElementGroupViewData>(session, "AdditionalChildren", sourceEntity, filter);
            }
            else if (sourceEntity != null)
            {
                additionalChildrenCounts = childCounts.GetExtensionChildrenCounts("AdditionalChildren");
                containingObjectExtended = ViewDataServiceFactory.LoadExtendingEntities<ElementGroupViewData>(session, "AdditionalChildren", sourceEntity, filter, childCounts);

            }

            if (sourceEntity != null && sourceEntity.StereoType != null)
            {
                resultViewData.StereoTypeHierarchy = sourceEntity.StereoType.GetStereoTypeHierarchy(session);
            }

            if (sourceEntity != null)
            {
                GrandChildCounts maxDepthChildCounts = null;
                if (depth == 1)
                {
                    var entityId = EntityService.GetEntityId(session, sourceEntity);
                    maxDepthChildCounts = GetGrandChildCounts(session, entityId);
                }
                resultViewData.Name = sourceEntity.Name;
                if (sourceEntity.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.StereoType.Name;
                }
                var items = GetItems(session, sourceEntity.GroupItems, "GroupItems", filter);
                resultViewData.GroupItems = ViewDataServiceFactory.QueryViewDataCollection<ElementGroupItemViewData>(session, items, depth, filter, maxDepthChildCounts);
                resultViewData.CurrentElementStateView = ViewDataServiceFactory.QueryViewData<CurrentElementStateViewData>(session, sourceEntity, depth, filter);
                resultViewData.AdditionalChildren = ViewDataServiceFactory.QueryLazyViewDataCollection<ViewData>(session, containingObjectExtended, depth, filter, maxDepthChildCounts, additionalChildrenCounts);
            }
        }

        /// <summary>
        /// Writes only the name, stereotype and group items back. Other view data fields, such as
        /// the owner or the state view, are not copied to the entity.
        /// </summary>
        protected override void CopyToEntity(RiaSession session, ElementGroup targetEntity, ElementGroupViewData sourceViewData)
        {
            targetEntity.Name = sourceViewData.Name;
            // The stereotype is looked up again by id, so the entity ends up referencing whatever
            // QueryEntity returns for StereoTypeId.
            targetEntity.StereoType = EntityService.QueryEntity<IStereoType>(session, sourceViewData.StereoTypeId);

            // The group is saved before its owned items are synchronised, so the item list is
            // saved against an owner already handed to the session.
            session.SaveOrUpdate(targetEntity);

            ViewDataServiceFactory.SaveOwnedEntityList<ElementGroupItem, ElementGroupItemViewData>(session, targetEntity,
                targetEntity.GroupItems, sourceViewData.GroupItems);
        }

        /// <summary>
        /// Parent types are tested in a fixed order: IPackage, Pattern, IElement, then the wrapper.
        /// A parent that matches several takes the first branch. Any other parent type returns null
        /// without creating anything.
        /// </summary>
        protected override ElementGroup CreateEntity(RiaSession session, object parentEntity)
        {
            ElementGroup createdEntity = null;

            if (parentEntity is IPackage)
            {
                var parentPackage = (IPackage)parentEntity;
                createdEntity = new ElementGroup();
                createdEntity.Package = parentPackage;
            }
            else if (parentEntity is Pattern)
            {
                var parentAsPattern = (Pattern)parentEntity;
                createdEntity = new ElementGroup();
                createdEntity.ParentAsPattern = parentAsPattern;
            }
            else if (parentEntity is IElement)
            {
                var parentElement = (IElement)parentEntity;
                createdEntity = new ElementGroup();
                // Unlike the package and pattern cases, the element parent attaches the new group
                // itself, through its owned-elements collection.
                parentElement.AddItemToOwnedElements(createdEntity);
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // Unwraps the domain entity and retries the same dispatch. Nested wrappers are
                // unwrapped by repeated recursion until a non-wrapper is reached.
                createdEntity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }

            return createdEntity;
        }

        /// <summary>
        /// A lazy iterator, so nothing runs until it is enumerated. Each of the three checks
        /// compares the parent view data's full type name as a string, the extension point name and
        /// the runtime type of the parent entity. If none match, the sequence is empty.
        /// </summary>
        public static IEnumerable<KeyValuePair<object, Type>> LoadExtendingEntities(RiaSession session, Type parentViewDataType, string extensionPointName, object parentEntity, IEnumerable<Filter> filter)
        {
            // A system package entity contributes its ElementGroups collection, after the filter
            // is applied through GetItems.
            if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas.SystemPackageViewData" && extensionPointName == "AdditionalChildren" && parentEntity is IPackage)
            {
                var concreteEntity = parentEntity as IPackage;
                if (concreteEntity != null)
                {
                // Each filtered item is paired with ElementGroupViewData, so the caller builds
                // view data of that type for it.
                foreach (var containingObject in GetItems(session, concreteEntity.ElementGroups, "ElementGroups", filter))
                {
                    yield return new KeyValuePair<object, Type>(containingObject, typeof(ElementGroupViewData));
                }
            }
            }
            // Same as the package case, but for a package revision. The checks are separate ifs
            // rather than else-ifs, so each one is tested on every call.
            if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas.SystemPackageViewData" && extensionPointName == "AdditionalChildren" && parentEntity is IPackageRevision)
            {
                var concreteEntity = parentEntity as IPackageRevision;
                if (concreteEntity != null)
                {
                foreach (var containingObject in GetItems(session, concreteEntity.ElementGroups, "ElementGroups", filter))
                {
                    yield return new KeyValuePair<object, Type>(containingObject, typeof(ElementGroupViewData));
                }
            }
            }
            // Pattern view data takes its groups from PatternElementGroups instead of
            // ElementGroups. The pairs are still typed as ElementGroupViewData.
            if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.PatternComponent.PatternViewDatas.PatternViewData" && extensionPointName == "AdditionalChildren" && parentEntity is Pattern)
            {
                var concreteEntity = parentEntity as Pattern;
                if (concreteEntity != null)
                {
                foreach (var containingObject in GetItems(session, concreteEntity.PatternElementGroups, "PatternElementGroups", filter))
                {
                    yield return new KeyValuePair<object, Type>(containingObject, typeof(ElementGroupViewData));
                }
            }
            }
        }
    }
}

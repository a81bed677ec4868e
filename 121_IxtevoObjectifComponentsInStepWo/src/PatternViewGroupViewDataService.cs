/*
 * Maps ViewGroup entities to and from PatternViewGroupViewData. CopyFromEntity fills in the name,
 * element position, stereotype and owner, and builds lazy collections for child view groups and
 * for "GroupItems" extension entities. Depending on depth and the precomputed child counts, those
 * collections get loaded items or just counts. CopyToEntity writes back the name and reconciles
 * the element position reference through the session. CreateEntity attaches a new ViewGroup to
 * whichever supported parent it receives, and the static LoadExtendingEntities offers view groups
 * as extension children to three parent view data types, matched by full type name and extension
 * point name.
 */
namespace Ixtevo.Objectif.Components.InStepWorkspaceComponent.InStepWorkspaceViewDataServices
{
    using System.Collections;
    using System.Collections.Generic;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
    using Ixtevo.Objectif.Components.InStepWorkspaceComponent.InStepWorkspaceViewDatas;
    using Ixtevo.RiaFramework.RiaFilter;
    using Ixtevo.RiaFramework.RiaServiceInterface;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaViewData;
    
    /// <summary>
    /// View data service for <see cref="PatternViewGroupViewData"/>.
    /// </summary>
    public class PatternViewGroupViewDataService : EntityViewDataServiceBase<PatternViewGroupViewData, ViewGroup>
    {
        #region Protected Methods and Operators

        #region SourceEntity <-> ResultViewData mapping

        /// <summary>
        /// Copies an entity to a view data (not entity to entity).
        /// </summary>
        protected override void CopyFromEntity(
            RiaSession session,
            PatternViewGroupViewData resultViewData,
            object parentEntity,
            ViewGroup sourceEntity,
            System.Type entityType,
            int depth,
            IEnumerable<Filter> filter,
            ChildCounts childCounts)
        {
            // Add only childViewGroups if entity is not null.
            IEnumerable<ViewGroup> childItemList = new List<ViewGroup> { };
            // Stays null unless child items are skipped in favour of a known count; it is only
            // consumed by the depth 0 collection overload below.
            long? childViewGroupsCount = null;

            // Children are queried when depth is positive or when no precomputed count exists. For
            // example, depth 0 with a stored count of 5 skips the query and passes 5 on; depth 0
            // with no stored count loads the items instead.
            if (sourceEntity != null && (depth > 0 || !childCounts.GetChildCount("ChildViewGroups").HasValue))
            {
                childItemList = GetItems(session, sourceEntity.ChildViewGroups, "ChildViewGroups", filter);
            }
            else if (sourceEntity != null)
            {
                // Only the count is kept here, so childItemList stays empty and the lazy
                // collection can report its size without loading.
                childViewGroupsCount = childCounts.GetChildCount("ChildViewGroups");
            }
            
            IEnumerable<KeyValuePair<object, System.Type>> extensionEntities = new List<KeyValuePair<object, System.Type>> { };
            Dictionary<string, long> extensionEntityCounts = null;
            // At positive depth the extension entities are loaded directly, and
            // extensionEntityCounts remains null.
            if (sourceEntity != null && depth > 0)
            {
                extensionEntities = ViewDataServiceFactory.LoadExtendingEntities<PatternViewGroupViewData>(
                    session,
                    "GroupItems",
                    sourceEntity,
                    filter);
            }
            else if (sourceEntity != null)
            {
                // At depth 0 the stored extension counts are fetched, and the childCounts overload
                // is used so the loader can work from them.
                extensionEntityCounts = childCounts.GetExtensionChildrenCounts("GroupItems");
                extensionEntities = ViewDataServiceFactory.LoadExtendingEntities<PatternViewGroupViewData>(
                    session,
                    "GroupItems",
                    sourceEntity,
                    filter,
                    childCounts);
            }

            // The hierarchy is resolved only when a stereotype is set, so the view data property
            // is otherwise left as it was.
            if (sourceEntity != null && sourceEntity.StereoType != null)
            {
                resultViewData.StereoTypeHierarchy = sourceEntity.StereoType.GetStereoTypeHierarchy(session);
            }

            if (sourceEntity != null)
            {
                // To have a reference to the parent entity of the grand children
                GrandChildCounts grandChildCounts = null;
                // Grandchild counts are fetched only at depth 1, keyed by this group's entity id,
                // so the next level can show counts without loading. At every other depth null is
                // passed on.
                if (depth == 1)
                {
                    var parentEntityId = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session, parentEntityId);
                }

                resultViewData.Name = sourceEntity.Name;
                // Without an element position, ElementPositionId and Position keep whatever values
                // the view data already holds.
                if (sourceEntity.ElementPosition != null)
                {
                    resultViewData.ElementPositionId = EntityService.GetEntityId(session, sourceEntity.ElementPosition);
                    resultViewData.Position = sourceEntity.ElementPosition.Position;
                }

                if (sourceEntity.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.StereoType.Name;
                }

                // Depth 0 uses the count-based overload fed by childViewGroupsCount, and deeper
                // levels use the depth and filter overload carrying the grandchild counts.
                if (depth == 0)
                {
                    resultViewData.ChildViewGroups = ViewDataServiceFactory
                        .QueryLazyViewDataCollection<PatternViewGroupViewData>(
                            session, childViewGroupsCount, childItemList);
                }
                else
                {
                    resultViewData.ChildViewGroups = ViewDataServiceFactory
                        .QueryLazyViewDataCollection<PatternViewGroupViewData>(
                            session, childItemList, depth, filter, grandChildCounts);    
                }

                // GroupItems always use the depth-aware overload. extensionEntityCounts is
                // non-null only in the depth 0 case above.
                resultViewData.GroupItems = ViewDataServiceFactory
                    .QueryLazyViewDataCollection<ViewData>(
                        session, extensionEntities, depth, filter, grandChildCounts, extensionEntityCounts);
                if (sourceEntity.Owner != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
                }
            }
            else if (parentEntity != null)
            {
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }

        /// <summary>
        /// Copies a view data to an entity (not entity to entity).
        /// </summary>
        /// <remarks>All child and reference properties are left untouched.</remarks>
        protected override void CopyToEntity(RiaSession session, ViewGroup targetEntity, PatternViewGroupViewData sourceViewData)
        {
            targetEntity.Name = sourceViewData.Name;
            // Holds the id of the entity's current position, or null when it has none, for
            // comparison with the incoming id.
            var esourceViewDataElementPositionId = targetEntity.ElementPosition == null
                                                       ? null
                                                       : EntityService.GetEntityId(
                                                           session, targetEntity.ElementPosition);
            // Clearing the id in the view data detaches the position from the entity.
            if (sourceViewData.ElementPositionId == null)
            {
                targetEntity.ElementPosition = null;
            }
            else if (!sourceViewData.ElementPositionId.EqualsIgnoreVersion(esourceViewDataElementPositionId))
            {
                targetEntity.ElementPosition = EntityService.QueryEntity<ElementPosition>(session, sourceViewData.ElementPositionId);
            }
            else if (esourceViewDataElementPositionId == sourceViewData.ElementPositionId)
            {
                targetEntity.ElementPosition.Position = sourceViewData.Position;
                session.SaveOrUpdate(targetEntity.ElementPosition);
            }
            else
            {
                throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict);
            }

            // Runs after the position is handled, so the name change and any new position
            // reference are persisted together.
            session.SaveOrUpdate(targetEntity);
        }

        /// <summary>
        /// Method to create an entity instance with knowledge of the parent entity.
        /// </summary>
        protected override ViewGroup CreateEntity(RiaSession session, object parentEntity)
        {
            // Remains null when the parent matches none of the types below.
            ViewGroup resultEntity = null;

            // Checks run in order and the first matching parent type decides which link is set on
            // the new group.
            if (parentEntity is Project)
            {
                var typedParentEntity = (Project)parentEntity;
                resultEntity = new ViewGroup();
                resultEntity.Project = typedParentEntity;
            }
            else if (parentEntity is ProjectUser)
            {
                var typedParentEntity = (ProjectUser)parentEntity;
                resultEntity = new ViewGroup();
                resultEntity.ProjectUser = typedParentEntity;
            }
            else if (parentEntity is User)
            {
                var typedParentEntity = (User)parentEntity;
                resultEntity = new ViewGroup();
                resultEntity.User = typedParentEntity;
            }
            else if (parentEntity is Organization)
            {
                var typedParentEntity = (Organization)parentEntity;
                resultEntity = new ViewGroup();
                resultEntity.Organization = typedParentEntity;
            }
            else if (parentEntity is Pattern)
            {
                var typedParentEntity = (Pattern)parentEntity;
                resultEntity = new ViewGroup();
                resultEntity.ParentAsPattern = typedParentEntity;
            }
            else if (parentEntity is ViewGroup)
            {
                var typedParentEntity = (ViewGroup)parentEntity;
                resultEntity = new ViewGroup();
                resultEntity.ParentViewGroup = typedParentEntity;
            }
            else if (parentEntity is IElement)
            {
                var typedParentEntity = (IElement)parentEntity;
                resultEntity = new ViewGroup();
                // For IElement parents the link is made by adding the group to the parent's owned
                // elements, not through a property.
                typedParentEntity.AddItemToOwnedElements(resultEntity);
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                var innerParent = ((IDomainEntityWrapper)parentEntity).GetInstance();
                resultEntity = CreateEntity(session, innerParent);
            }
            return resultEntity;
        }

        #endregion SourceEntity <-> ResultViewData mapping

        #endregion Protected Methods and Operators
        
        #region Public Methods and Operators

        /// <summary>
        /// Extensions of the View entity <see cref="ViewGroup"/>.
        /// </summary>
        public static IEnumerable<KeyValuePair<object, System.Type>> LoadExtendingEntities(
            RiaSession session,
            System.Type parentViewDataType,
            string extensionPointName,
            object parentEntity,
            IEnumerable<Filter> filter)
        {
            // This is an iterator, so the checks and queries run only as the result is enumerated.
            // The three blocks are independent, and each one yields only when the parent view data
            // type name, the extension point and the parent entity type all match.
            if (parentViewDataType.FullName == 
                "Ixtevo.Objectif.Components.PatternComponent.PatternViewDatas.PatternViewData" &&
                extensionPointName == "AdditionalChildren" && parentEntity is Pattern)
            {
                var elements = GetItems(session, ((Pattern)parentEntity).PatternViewGroups, "PatternViewGroups", filter);
                foreach (var element in elements)
                {
                    // Each group is paired with PatternViewGroupViewData so the caller knows which
                    // view data type to build for it.
                    yield return new KeyValuePair<object, System.Type>(element, typeof(PatternViewGroupViewData));
                }
            }
            // The project root of the select-view-group dialog receives the project's own view
            // groups.
            if (parentViewDataType.FullName == 
                "Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.SelectViewGroupDialogProjectRootViewData" &&
                extensionPointName == "ViewGroups" && parentEntity is Project)
            {
                var elements = GetItems(session, ((Project)parentEntity).ViewGroups, "ViewGroups", filter);
                foreach (var element in elements)
                {
                    yield return new KeyValuePair<object, System.Type>(element, typeof(PatternViewGroupViewData));
                }
            }
            // The organization root of the same dialog receives the organization's view groups.
            // Any other combination yields an empty sequence.
            if (parentViewDataType.FullName == 
                "Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.SelectViewGroupDialogOrganizationRootViewData" &&
                extensionPointName == "ViewGroups" && parentEntity is Organization)
            {
                var elements = GetItems(session, ((Organization)parentEntity).ViewGroups, "ViewGroups", filter);
                foreach (var element in elements)
                {
                    yield return new KeyValuePair<object, System.Type>(element, typeof(PatternViewGroupViewData));
                }
            }
        }
        #endregion Public Methods and Operators
    }
}

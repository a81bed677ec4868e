/*
 * Maps shared parts of generalisation lines, and their revisions, to and from
 * ClassGeneralisationSharedPartViewData. Reads copy the waypoint string and turn the
 * FollowingClassGenSharedParts and UniqueClassGenParts collections into child view-data
 * collections through ViewDataServiceFactory, passing depth, filter and grand-child counts down.
 * Writes go the other way: they copy the waypoint string, save the part, then hand both child
 * lists to the factory for saving. New parts are attached to whichever kind of parent they are
 * created under, and wrapper parents are unwrapped first.
 */
namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewDataServices {
    using Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas;
    using Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaFilter;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using System;
    using Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappersRevisions;
    using System.Collections.Generic;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
    
    
    /// <summary>
    /// The generic arguments pair the view data with both the live entity type and its revision
    /// type, so one service serves current data and revision history.
    /// </summary>
    public class ClassGeneralisationSharedPartViewDataService : EntityAndRevisionViewDataServiceBase<ClassGeneralisationSharedPartViewData, ClassGeneralisationSharedPart, ClassGeneralisationSharedPartRevision> {

        /// <summary>
        /// Fills resultViewData from a live shared part. When sourceEntity is null, only the owner
        /// id is set, and only if parentEntity is given. When both are null, the view data is left
        /// untouched.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, ClassGeneralisationSharedPartViewData resultViewData, object parentEntity, ClassGeneralisationSharedPart sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter) {
            if ((sourceEntity != null)) {
                GrandChildCounts grandChildCounts = null;
                // Grand-child counts are fetched only for the top level of a query. At depth 1
                // they are looked up by this entity's id; at any other depth null is passed to
                // both collection queries below.
                if ((depth == 1)) {
                    EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = this.GetGrandChildCounts(session, entityId);
                }
                resultViewData.WaypointsAsString = sourceEntity.Instance.WaypointsAsString;
                // There are collections that hold ClassGeneralisationSharedParts, of which this entity is the parent
                IEnumerable<ClassGeneralisationSharedPart> classGeneralisationSharedPartsInCollection_FollowingClassGenSharedParts = EntityViewDataServiceBase<ClassGeneralisationSharedPartViewData, ClassGeneralisationSharedPart>.GetItems<ClassGeneralisationSharedPart>(session, sourceEntity.FollowingClassGenSharedParts, "FollowingClassGenSharedParts", filter);
                // There are collections that hold ClassGeneralisationUniqueParts, of which this entity is the parent
                IEnumerable<ClassGeneralisationUniquePart> classGeneralisationUniquePartsInCollection_UniqueClassGenParts = EntityViewDataServiceBase<ClassGeneralisationSharedPartViewData, ClassGeneralisationSharedPart>.GetItems<ClassGeneralisationUniquePart>(session, sourceEntity.UniqueClassGenParts, "UniqueClassGenParts", filter);
                // Now create data collections for items in collections that hold ClassGeneralisationSharedParts
                resultViewData.FollowingClassGenSharedParts = ViewDataServiceFactory.QueryViewDataCollection<ClassGeneralisationSharedPartViewData>(session, classGeneralisationSharedPartsInCollection_FollowingClassGenSharedParts, depth, filter, grandChildCounts);
                // Now create data collections for items in collections that hold ClassGeneralisationUniqueParts
                resultViewData.UniqueClassGenParts = ViewDataServiceFactory.QueryViewDataCollection<ClassGeneralisationUniquePartViewData>(session, classGeneralisationUniquePartsInCollection_UniqueClassGenParts, depth, filter, grandChildCounts);
                // The owner is the link when one is set, otherwise the previous shared part. For
                // example, a part with both set reports the link's id, and a part with neither
                // keeps whatever OwnerEntityId already held.
                if ((sourceEntity.ClassGeneralisationLink != null)) {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ClassGeneralisationLink);
                }
                else if ((sourceEntity.PreviousClassGenSharedPart != null)) {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.PreviousClassGenSharedPart);
                }
            }
            else if ((parentEntity != null)) {
                // With no source entity, the owner id comes from the parent, so view data for a
                // part that does not exist yet still records where it belongs.
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }

        /// <summary>
        /// Writes client edits back. The waypoint string is the only scalar copied; the rest of the
        /// work is saving the two owned lists.
        /// </summary>
        protected override void CopyToEntity(RiaSession session, ClassGeneralisationSharedPart targetEntity, ClassGeneralisationSharedPartViewData sourceViewData) {
            targetEntity.Instance.WaypointsAsString = sourceViewData.WaypointsAsString;
            // The part is saved before its child lists, so it is already in the session when
            // SaveOwnedEntityList receives it as the owner of those items.
            session.SaveOrUpdate(targetEntity);
            // Both owned lists are reconciled against the view-data collections, following parts
            // first, then unique parts.
            ViewDataServiceFactory.SaveOwnedEntityList(session, targetEntity, targetEntity.FollowingClassGenSharedParts, sourceViewData.FollowingClassGenSharedParts);
            ViewDataServiceFactory.SaveOwnedEntityList(session, targetEntity, targetEntity.UniqueClassGenParts, sourceViewData.UniqueClassGenParts);
        }

        /// <summary>
        /// Builds the entity through the parent-based overload, then gives it an empty name and the
        /// global stereotype named ClassGeneralisationLink. No fields of the view data are copied
        /// here.
        /// </summary>
        protected override ClassGeneralisationSharedPart CreateEntity(RiaSession session, object parentEntity, ClassGeneralisationSharedPartViewData sourceViewData) {
            ClassGeneralisationSharedPart entity = this.CreateEntity(session, parentEntity);
            entity.Instance.Name = string.Empty;
            entity.Instance.StereoType = session.GetGlobalStereoTypeByName("ClassGeneralisationLink");
            return entity;
        }

        /// <summary>
        /// Creates a shared part and links it to the parent through the one property that matches
        /// the parent's runtime type. Checks run in the order shown and the first match wins, so a
        /// parent matching several types takes the earliest branch. If no branch matches, null is
        /// returned.
        /// </summary>
        protected override ClassGeneralisationSharedPart CreateEntity(RiaSession session, object parentEntity) {
            // ClassGeneralisationLink is for segments
            // ClassGeneralisationSharedPart is for shared parts of a line
            // IAbstractDiagramEdge is for first shared part of a line
            // IAbstractSharedEdgePart is for shared parts of a line
            // IElement is for LClass, LType, Class, Interface
            ClassGeneralisationSharedPart newEntity = null;
            if ((parentEntity is ClassGeneralisationLink)) {
                ClassGeneralisationLink parentClassGeneralisationLink = ((ClassGeneralisationLink)(parentEntity));
                newEntity = new ClassGeneralisationSharedPart(session);
                newEntity.ClassGeneralisationLink = parentClassGeneralisationLink;
            }
            else if ((parentEntity is ClassGeneralisationSharedPart)) {
                ClassGeneralisationSharedPart parentClassGeneralisationSharedPart = ((ClassGeneralisationSharedPart)(parentEntity));
                newEntity = new ClassGeneralisationSharedPart(session);
                newEntity.PreviousClassGenSharedPart = parentClassGeneralisationSharedPart;
            }
            else if ((parentEntity is IAbstractDiagramEdge)) {
                IAbstractDiagramEdge parentAbstractDiagramEdge = ((IAbstractDiagramEdge)(parentEntity));
                newEntity = new ClassGeneralisationSharedPart(session);
                // The interface-typed parents are linked through Instance, whereas the first two
                // branches set properties on the part itself.
                newEntity.Instance.MultiEdge = parentAbstractDiagramEdge;
            }
            else if ((parentEntity is IAbstractSharedEdgePart)) {
                IAbstractSharedEdgePart parentAbstractSharedEdgePart = ((IAbstractSharedEdgePart)(parentEntity));
                newEntity = new ClassGeneralisationSharedPart(session);
                newEntity.Instance.PreviousSharedPart = parentAbstractSharedEdgePart;
            }
            else if ((parentEntity is IElement)) {
                IElement parentElement = ((IElement)(parentEntity));
                newEntity = new ClassGeneralisationSharedPart(session);
                newEntity.Instance.Parent = parentElement;
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType())) {
                newEntity = this.CreateEntity(session, ((IDomainEntityWrapper)(parentEntity)).GetInstance());
            }
            return newEntity;
        }

        /// <summary>
        /// Revision counterpart of CopyFromEntity. It copies the same waypoint string and child
        /// collections from revision objects, but it sets no OwnerEntityId and does nothing when
        /// sourceEntity is null.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session, ClassGeneralisationSharedPartViewData resultViewData, object parentEntity, ClassGeneralisationSharedPartRevision sourceEntity, int depth, IEnumerable<Filter> filter) {
            if ((sourceEntity != null)) {
                GrandChildCounts grandChildCounts = null;
                // As for live entities, grand-child counts are looked up only at depth 1, here
                // keyed by the revision's entity id.
                if ((depth == 1)) {
                    EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = this.GetGrandChildCounts(session, entityId);
                }
                resultViewData.WaypointsAsString = sourceEntity.Instance.WaypointsAsString;
                // There are collections that hold ClassGeneralisationSharedParts, of which this entity is the parent
                IEnumerable<ClassGeneralisationSharedPartRevision> classGeneralisationSharedPartRevisionsInCollection_FollowingClassGenSharedParts = EntityViewDataServiceBase<ClassGeneralisationSharedPartViewData, ClassGeneralisationSharedPart>.GetItems<ClassGeneralisationSharedPartRevision>(session, sourceEntity.FollowingClassGenSharedParts, "FollowingClassGenSharedParts", filter);
                // There are collections that hold ClassGeneralisationUniqueParts, of which this entity is the parent
                IEnumerable<ClassGeneralisationUniquePartRevision> classGeneralisationUniquePartRevisionsInCollection_UniqueClassGenParts = EntityViewDataServiceBase<ClassGeneralisationSharedPartViewData, ClassGeneralisationSharedPart>.GetItems<ClassGeneralisationUniquePartRevision>(session, sourceEntity.UniqueClassGenParts, "UniqueClassGenParts", filter);
                // Now create data collections for items in collections that hold ClassGeneralisationSharedParts
                resultViewData.FollowingClassGenSharedParts = ViewDataServiceFactory.QueryViewDataCollection<ClassGeneralisationSharedPartViewData>(session, classGeneralisationSharedPartRevisionsInCollection_FollowingClassGenSharedParts, depth, filter, grandChildCounts);
                // Now create data collections for items in collections that hold ClassGeneralisationUniqueParts
                resultViewData.UniqueClassGenParts = ViewDataServiceFactory.QueryViewDataCollection<ClassGeneralisationUniquePartViewData>(session, classGeneralisationUniquePartRevisionsInCollection_UniqueClassGenParts, depth, filter, grandChildCounts);
            }
        }
    }
}

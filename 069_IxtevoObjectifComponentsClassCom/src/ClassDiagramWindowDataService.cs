/*
 * Builds class diagram window view data from a class diagram entity or from one of its revisions,
 * writes edited view data back to the entity, and creates new diagrams under a given parent. Both
 * read paths run the same way: they load the extending nodes and edges, copy the scalar fields and
 * the stereotype, then filter each owned child collection with GetItems and turn it into view data
 * through ViewDataServiceFactory. Grand-child counts are fetched once, and only at depth 1, then
 * shared by every child collection. The write path checks the version first, then updates the
 * fields and the diagram context, saves the diagram, and then syncs the seven owned lists.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers;
using Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappersRevisions;
using Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisionExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewData;
using Entities = Ixtevo.Objectif.Components.EntityComponent.Entities;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewDataServices
{
    /// <summary>
    /// ViewDataService for the <see cref="ClassDiagram"/> Entity <see cref="ClassDiagramWindowData"/>
    /// </summary>
    public class ClassDiagramWindowDataService : EntityAndRevisionViewDataServiceBase<ClassDiagramWindowData, ClassDiagram, ClassDiagramRevision>
    {
        /// <summary>
        /// Fills resultViewData from a live diagram. When sourceEntity is null, only OwnerEntityId
        /// is filled, from parentEntity. Otherwise the owner comes from the diagram's own Package
        /// or Pattern.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, ClassDiagramWindowData resultViewData, object parentEntity,
            ClassDiagram sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // Starts as an empty list so the variable always has a value. Extending entities are
            // looked up by the name of the view-data property they will fill.
            IEnumerable<KeyValuePair<object, Type>> additionalNodes = new List<KeyValuePair<object, Type>>();
            if (sourceEntity != null)
            {
                additionalNodes = ViewDataServiceFactory.LoadExtendingEntities<ClassDiagramWindowData>(session, nameof(ClassDiagramWindowData.AdditionalNodes), sourceEntity, filter);
            }
            
            IEnumerable<KeyValuePair<object, Type>> additionalEdges = new List<KeyValuePair<object, Type>>();
            if (sourceEntity != null)
            {
                additionalEdges = ViewDataServiceFactory.LoadExtendingEntities<ClassDiagramWindowData>(session, nameof(ClassDiagramWindowData.AdditionalEdges), sourceEntity, filter);
            }
            
            // The null-conditional chain leaves StereoTypeHierarchy untouched when there is no
            // source, no instance or no stereotype.
            if (sourceEntity?.Instance?.StereoType != null)
            {
                resultViewData.StereoTypeHierarchy = sourceEntity.Instance.StereoType.GetStereoTypeHierarchy(session);
            }

            if (sourceEntity != null)
            {
                GrandChildCounts grandChildCounts = null;

                // Grand-child counts are queried only for a depth-1 read. At any other depth, null
                // is passed to every QueryViewDataCollection call below.
                if (depth == 1)
                {
                    EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session, entityId);
                }

                resultViewData.Name = sourceEntity.Instance.Name;
                resultViewData.DiagramDescription = sourceEntity.Instance.DiagramDescription;

                // StereoTypeId and StereoTypeName are set together or not at all. A diagram
                // without a stereotype leaves both as they were in resultViewData.
                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }

                if (sourceEntity.DiagramContext != null)
                {
                    resultViewData.DiagramContextId = EntityService.GetEntityId(session, sourceEntity.DiagramContext);
                    resultViewData.DiagramContextName = sourceEntity.DiagramContext.Name;
                }

                // Each owned collection goes through GetItems together with the name of the
                // ClassDiagram property it came from and the caller's filter, so filtering can be
                // chosen per collection.
                IEnumerable<ClassNode> classNodes = GetItems(session, sourceEntity.ClassNodes, nameof(ClassDiagram.ClassNodes), filter);
                IEnumerable<ClassAssociationLink> classAssociationLinks = GetItems(session, sourceEntity.ClassAssociationLinks, nameof(ClassDiagram.ClassAssociationLinks), filter);
                IEnumerable<ClassAggregationLink> classAggregationLinks = GetItems(session, sourceEntity.ClassAggregationLinks, nameof(ClassDiagram.ClassAggregationLinks), filter);
                IEnumerable<ClassGeneralisationLink> classGeneralisationLinks = GetItems(session, sourceEntity.ClassGeneralisationLinks, nameof(ClassDiagram.ClassGeneralisationLinks), filter);
                IEnumerable<ClassDependsRelationshipLink> dependsLinks = GetItems(session, sourceEntity.DependsLinks, nameof(ClassDiagram.DependsLinks), filter);
                IEnumerable<ClassExtendsRelationshipLink> extendsRelationships = GetItems(session, sourceEntity.ClassExtendsRelationshipLinks, nameof(ClassDiagram.ClassExtendsRelationshipLinks), filter);
                IEnumerable<RequirementClassDiagramNode> childReqClassDiagramNodes = GetItems(session, sourceEntity.ChildReqClassDiagramNodes, nameof(ClassDiagram.ChildReqClassDiagramNodes), filter);

                // Each filtered collection becomes its own view-data type at the same depth. All
                // of them receive the same grandChildCounts instance, which is fetched once rather
                // than per collection.
                resultViewData.ClassNodes = ViewDataServiceFactory.QueryViewDataCollection<ClassDiagramClassNodeViewData>(session, classNodes, depth, filter, grandChildCounts);
                resultViewData.ClassAssociationLinks = ViewDataServiceFactory.QueryViewDataCollection<ClassDiagramClassAssociationLinkViewData>(session, classAssociationLinks, depth, filter, grandChildCounts);
                resultViewData.ClassAggregationLinks = ViewDataServiceFactory.QueryViewDataCollection<ClassAggregationLinkViewData>(session, classAggregationLinks, depth, filter, grandChildCounts);
                resultViewData.ClassGeneralisationLinks = ViewDataServiceFactory.QueryViewDataCollection<ClassGeneralisationLinkViewData>(session, classGeneralisationLinks, depth, filter, grandChildCounts);
                resultViewData.ClassDependsLinks = ViewDataServiceFactory.QueryViewDataCollection<ClassDependsRelationshipLinkViewData>(session, dependsLinks, depth, filter, grandChildCounts);
                resultViewData.ClassExtendsRelationshipLinks = ViewDataServiceFactory.QueryViewDataCollection<ClassDiagramClassExtendsRelationshipLinkViewData>(session, extendsRelationships, depth, filter, grandChildCounts);
                resultViewData.ChildReqClassDiagramNodes = ViewDataServiceFactory.QueryViewDataCollection<RequirementClassDiagramNodeViewData>(session, childReqClassDiagramNodes, depth, filter, grandChildCounts);
                // Extending entities are key/type pairs with mixed concrete types, so they are
                // queried as the base ViewData type.
                resultViewData.AdditionalNodes = ViewDataServiceFactory.QueryViewDataCollection<ViewData>(session, additionalNodes, depth, filter, grandChildCounts);
                resultViewData.AdditionalEdges = ViewDataServiceFactory.QueryViewDataCollection<ViewData>(session, additionalEdges, depth, filter, grandChildCounts);

                // Set the owner entity id to the Package id, else to the Pattern id, if any
                if (sourceEntity.Package != null)
                {
                    // If neither a Package nor a ParentAsPattern is set, OwnerEntityId keeps
                    // whatever value resultViewData already had.
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Package);
                }
                else if (sourceEntity.ParentAsPattern != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentAsPattern);
                }
            }
            else if (parentEntity != null)
            {
                // Reached only without a source entity. If parentEntity is also null,
                // resultViewData is left unchanged.
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }

        /// <summary>
        /// Writes the window's edits into targetEntity. The version check runs before any field is
        /// touched, so a conflict throws with the entity still unmodified.
        /// </summary>
        protected override void CopyToEntity(RiaSession session, ClassDiagram targetEntity, ClassDiagramWindowData sourceViewData)
        {
            if (EntityService.GetEntityVersion(targetEntity) != sourceViewData.Version)
            {
                throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict);
            }

            targetEntity.Instance.Name = sourceViewData.Name;
            // The stereotype is always replaced by the lookup result for StereoTypeId, without
            // comparing it with the current one.
            targetEntity.Instance.StereoType = EntityService.QueryEntity<Entities.IStereoType>(session, sourceViewData.StereoTypeId);
            targetEntity.Instance.DiagramDescription = sourceViewData.DiagramDescription;

            // Save diagram-context.
            EntityId existingDiagramContextId = targetEntity.DiagramContext != null ? EntityService.GetEntityId(session, targetEntity.DiagramContext) : null;
            // Chooses among four outcomes for the diagram context. Example: the current context is
            // X at version 3. View data with no id clears it. Id Y switches the context to Y. Id X
            // passing the == check renames X. Id X at version 2 matches when the version is
            // ignored but fails ==, so it throws.
            if (sourceViewData.DiagramContextId == null)
            {
                // Only the link is removed; the context entity itself is not deleted here.
                targetEntity.DiagramContext = null;
            }
            else if (sourceViewData.DiagramContextId.EqualsIgnoreVersion(existingDiagramContextId) == false)
            {
                // change diagram-context to another item.
                targetEntity.DiagramContext = EntityService.QueryEntity<Entities.IElement>(session, sourceViewData.DiagramContextId);
            }
            else if (existingDiagramContextId == sourceViewData.DiagramContextId) // If versions equal
            {
                // edit current diagram-context.
                targetEntity.DiagramContext.Name = sourceViewData.DiagramContextName;
                // The renamed context is a separate entity, so it is saved explicitly in addition
                // to the diagram.
                session.SaveOrUpdate(targetEntity.DiagramContext);
            }
            else // Versions are not equal
            {
                // The context ids match apart from their version, so the window edited a stale
                // copy of the context.
                throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict);
            }

            // The diagram is saved after its fields and context are settled, and before the owned
            // lists are synced with it as their owner.
            session.SaveOrUpdate(targetEntity);

            // Each call matches an entity collection with the view-data list of the same kind,
            // passing targetEntity as the owner. Only these seven collections are written back;
            // AdditionalNodes and AdditionalEdges are not saved here.
            ViewDataServiceFactory.SaveOwnedEntityList(session, targetEntity, targetEntity.ClassNodes, sourceViewData.ClassNodes);
            ViewDataServiceFactory.SaveOwnedEntityList(session, targetEntity, targetEntity.ClassAssociationLinks, sourceViewData.ClassAssociationLinks);
            ViewDataServiceFactory.SaveOwnedEntityList(session, targetEntity, targetEntity.ClassAggregationLinks, sourceViewData.ClassAggregationLinks);
            ViewDataServiceFactory.SaveOwnedEntityList(session, targetEntity, targetEntity.ClassGeneralisationLinks, sourceViewData.ClassGeneralisationLinks);
            ViewDataServiceFactory.SaveOwnedEntityList(session, targetEntity, targetEntity.DependsLinks, sourceViewData.ClassDependsLinks);
            ViewDataServiceFactory.SaveOwnedEntityList(session, targetEntity, targetEntity.ClassExtendsRelationshipLinks, sourceViewData.ClassExtendsRelationshipLinks);
            ViewDataServiceFactory.SaveOwnedEntityList(session, targetEntity, targetEntity.ChildReqClassDiagramNodes, sourceViewData.ChildReqClassDiagramNodes);
        }

        /// <summary>
        /// Creates a new diagram attached according to the runtime type of parentEntity. The checks
        /// run in order and the first match wins, so a parent that is an IPackage is always
        /// attached as a package even if it matches a later type too. If no branch matches, null is
        /// returned.
        /// </summary>
        protected override ClassDiagram CreateEntity(RiaSession session, object parentEntity)
        {
            ClassDiagram entity = null;

            if (parentEntity is Entities.IPackage iPackage)
            {
                // A package parent is set through the diagram's Package property, which
                // CopyFromEntity later reports as the owner.
                entity = new ClassDiagram(session) { Package = iPackage };
            }
            else if (parentEntity is Entities.Pattern pattern)
            {
                // A pattern parent goes into ParentAsPattern, the fallback owner that
                // CopyFromEntity reads when no package is set.
                entity = new ClassDiagram(session) { ParentAsPattern = pattern };
            }
            else if (parentEntity is Entities.IElement element)
            {
                entity = new ClassDiagram(session);
                // Any other element becomes the parent of the underlying instance rather than of
                // the wrapper. Neither Package nor ParentAsPattern is set, so CopyFromEntity finds
                // no owner for such a diagram.
                entity.Instance.Parent = element;
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // A wrapper is unwrapped with GetInstance and the method recurses, so the wrapped
                // domain object goes through the same type checks.
                entity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }

            return entity;
        }

        /// <summary>
        /// Fills resultViewData from a stored revision in the same way CopyFromEntity does for a
        /// live diagram. The differences are that it reads revision wrappers for every child, sets
        /// RevisionDateTime, and sets no owner id.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session, ClassDiagramWindowData resultViewData, object parentEntity, ClassDiagramRevision sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            // Extending entities are loaded against the revision itself, so nodes and edges
            // attached to the revision, not to the live diagram, are returned.
            IEnumerable<KeyValuePair<object, Type>> additionalNodes = new List<KeyValuePair<object, Type>>();

            if (sourceEntity != null)
            {
                additionalNodes = ViewDataServiceFactory.LoadExtendingEntities<ClassDiagramWindowData>(session,
                    nameof(ClassDiagramWindowData.AdditionalNodes), sourceEntity, filter);
            }
            
            IEnumerable<KeyValuePair<object, Type>> additionalEdges = new List<KeyValuePair<object, Type>>();

            if (sourceEntity != null)
            {
                additionalEdges = ViewDataServiceFactory.LoadExtendingEntities<ClassDiagramWindowData>(session,
                    nameof(ClassDiagramWindowData.AdditionalEdges), sourceEntity, filter);
            }

            // The revision time is set only when a revision is given.
            if (sourceEntity != null)
            {
                // RevisionDateTime takes whatever GetRevisionTimeOrDefault returns for this
                // revision.
                resultViewData.RevisionDateTime = sourceEntity.Instance.GetRevisionTimeOrDefault(session);
            }

            if (sourceEntity?.Instance?.StereoType != null)
            {
                resultViewData.StereoTypeHierarchy = sourceEntity.Instance.StereoType.GetStereoTypeHierarchy(session);
            }

            if (sourceEntity != null)
            {
                GrandChildCounts grandChildCounts = null;

                // As in CopyFromEntity, grand-child counts are only gathered for a depth-1 read;
                // otherwise null is passed on.
                if (depth == 1)
                {
                    // The id comes from the revision wrapper, so the counts are looked up for that
                    // revision's entity id.
                    EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session, entityId);
                }

                // Copy all properties
                resultViewData.Name = sourceEntity.Instance.Name;
                resultViewData.DiagramDescription = sourceEntity.Instance.DiagramDescription;

                // Stereotype id and name are read from the revision's instance, so they reflect
                // the stereotype at that revision.
                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }

                if (sourceEntity.DiagramContext != null)
                {
                    resultViewData.DiagramContextId = EntityService.GetEntityId(session, sourceEntity.DiagramContext);
                    resultViewData.DiagramContextName = sourceEntity.DiagramContext.Name;
                }

                // Revision collections are filtered under the same ClassDiagram property names as
                // the live read, so one filter set works for both paths.
                IEnumerable<ClassNodeRevision> classNodes = GetItems(session, sourceEntity.ClassNodes, nameof(ClassDiagram.ClassNodes), filter);
                IEnumerable<ClassAssociationLinkRevision> classAssociationLinks = GetItems(session, sourceEntity.ClassAssociationLinks, nameof(ClassDiagram.ClassAssociationLinks), filter);
                IEnumerable<ClassAggregationLinkRevision> classAggregationLinks = GetItems(session, sourceEntity.ClassAggregationLinks, nameof(ClassDiagram.ClassAggregationLinks), filter);
                IEnumerable<ClassGeneralisationLinkRevision> classGeneralisationLinks = GetItems(session, sourceEntity.ClassGeneralisationLinks, nameof(ClassDiagram.ClassGeneralisationLinks), filter);
                IEnumerable<ClassDependsRelationshipLinkRevision> dependsLinks = GetItems(session, sourceEntity.DependsLinks, nameof(ClassDiagram.DependsLinks), filter);
                IEnumerable<ClassExtendsRelationshipLinkRevision> extendsRelationships = GetItems(session, sourceEntity.ClassExtendsRelationshipLinks, nameof(ClassDiagram.ClassExtendsRelationshipLinks), filter);
                IEnumerable<RequirementClassDiagramNodeRevision> childReqClassDiagramNodes = GetItems(session, sourceEntity.ChildReqClassDiagramNodes, nameof(ClassDiagram.ChildReqClassDiagramNodes), filter);

                // The revision children map to the same view-data types as the live children, so
                // the window receives the same shape whether it shows a revision or the current
                // diagram.
                resultViewData.ClassNodes = ViewDataServiceFactory.QueryViewDataCollection<ClassDiagramClassNodeViewData>(session, classNodes, depth, filter, grandChildCounts);
                resultViewData.ClassAssociationLinks = ViewDataServiceFactory.QueryViewDataCollection<ClassDiagramClassAssociationLinkViewData>(session, classAssociationLinks, depth, filter, grandChildCounts);
                resultViewData.ClassAggregationLinks = ViewDataServiceFactory.QueryViewDataCollection<ClassAggregationLinkViewData>(session, classAggregationLinks, depth, filter, grandChildCounts);
                resultViewData.ClassGeneralisationLinks = ViewDataServiceFactory.QueryViewDataCollection<ClassGeneralisationLinkViewData>(session, classGeneralisationLinks, depth, filter, grandChildCounts);
                resultViewData.ClassDependsLinks = ViewDataServiceFactory.QueryViewDataCollection<ClassDependsRelationshipLinkViewData>(session, dependsLinks, depth, filter, grandChildCounts);
                resultViewData.ClassExtendsRelationshipLinks = ViewDataServiceFactory.QueryViewDataCollection<ClassDiagramClassExtendsRelationshipLinkViewData>(session, extendsRelationships, depth, filter, grandChildCounts);
                resultViewData.ChildReqClassDiagramNodes = ViewDataServiceFactory.QueryViewDataCollection<RequirementClassDiagramNodeViewData>(session, childReqClassDiagramNodes, depth, filter, grandChildCounts);
                resultViewData.AdditionalNodes = ViewDataServiceFactory.QueryViewDataCollection<ViewData>(session, additionalNodes, depth, filter, grandChildCounts);
                resultViewData.AdditionalEdges = ViewDataServiceFactory.QueryViewDataCollection<ViewData>(session, additionalEdges, depth, filter, grandChildCounts);
            }
        }
    }
}

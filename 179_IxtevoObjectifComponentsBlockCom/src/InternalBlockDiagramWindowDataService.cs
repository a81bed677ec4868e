/*
 * Maps internal block diagrams, and their revisions, to and from the
 * InternalBlockDiagramWindowData view data shown in the diagram window. The two read methods share
 * one path. They first load extension entities for "AdditionalNodes" and "AdditionalEdges", fully
 * when depth is positive or as counted placeholders otherwise. They then copy name, description
 * and stereotype, then filter each owned node and link collection through GetItems and convert it
 * with ViewDataServiceFactory. CreateEntity builds a new diagram attached to its parent.
 * CopyToEntity writes the view data back, saves the diagram, then saves each owned child list
 * against it.
 */
namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewDataServices
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
    using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions;
    using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisionExtensions;
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
    using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
    using Ixtevo.RiaFramework.RiaFilter;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaViewData;

    /// <summary>
    /// ViewDataService for InternalBlockDiagramWindow 
    /// </summary>
    public class InternalBlockDiagramWindowDataService : EntityAndRevisionViewDataServiceBase<InternalBlockDiagramWindowData, InternalBlockDiagram, InternalBlockDiagramRevision>
    {
        /// <summary>
        /// Copy a entity to its viewData
        /// </summary>
        /// <param name="session">RiaSession</param>
        /// <param name="resultViewData">ViewData</param>
        /// <param name="parentEntity">Parent entity</param>
        /// <param name="sourceEntity">Source entity</param>
        /// <param name="entityType">Entity type (usually IElement or null)</param>
        /// <param name="depth">Retrieve child entities depth</param>
        /// <param name="filter">Filter for child elements</param>
        /// <param name="childCounts">Children Counts</param>
        protected override void CopyFromEntity(RiaSession session, InternalBlockDiagramWindowData resultViewData, object parentEntity, InternalBlockDiagram sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter, ChildCounts childCounts)
        {
            // Starts as an empty list rather than null. Each branch below replaces it whenever
            // sourceEntity is non-null, so the empty list is only kept when there is no source
            // entity.
            IEnumerable<KeyValuePair<object, Type>> extendedNodes = new List<KeyValuePair<object, Type>>();
            // Stays null on the depth > 0 path. It is only filled when the lazy, count-based path
            // is taken, and it is later handed to QueryLazyViewDataCollection.
            Dictionary<string, long> extendedNodesCounts = null;

            // A positive depth loads the extending entities themselves, for example depth 2. A
            // depth of 0 or below takes the next branch, which passes childCounts so that counts
            // can stand in for the children.
            if (sourceEntity != null && depth > 0)
            {
                extendedNodes = ViewDataServiceFactory.LoadExtendingEntities<InternalBlockDiagramWindowData>(session, "AdditionalNodes", sourceEntity, filter);
            }
            else if (sourceEntity != null)
            {
                // Counts for the "AdditionalNodes" extension are taken from the caller's
                // childCounts. childCounts must therefore be non-null whenever depth is 0 or below
                // and a source entity is given.
                extendedNodesCounts = childCounts.GetExtensionChildrenCounts("AdditionalNodes");
                extendedNodes = ViewDataServiceFactory.LoadExtendingEntities<InternalBlockDiagramWindowData>(session, "AdditionalNodes", sourceEntity, filter, childCounts);
            }

            // Edges follow the same two-way choice as the nodes above, keyed by "AdditionalEdges".
            // Each extension keeps its own list and its own counts dictionary.
            IEnumerable<KeyValuePair<object, Type>> extendedEdges = new List<KeyValuePair<object, Type>>();
            Dictionary<string, long> extendedEdgesCounts = null;
            if (sourceEntity != null && depth > 0)
            {
                extendedEdges = ViewDataServiceFactory.LoadExtendingEntities<InternalBlockDiagramWindowData>(session, "AdditionalEdges", sourceEntity, filter);
            }
            else if (sourceEntity != null)
            {
                extendedEdgesCounts = childCounts.GetExtensionChildrenCounts("AdditionalEdges");
                extendedEdges = ViewDataServiceFactory.LoadExtendingEntities<InternalBlockDiagramWindowData>(session, "AdditionalEdges", sourceEntity, filter, childCounts);
            }

            // Code to assign Stereotype Hierarchy
            if (sourceEntity?.Instance?.StereoType != null)
            {
                // The hierarchy is only set when a stereotype exists. Otherwise
                // StereoTypeHierarchy keeps whatever value the view data already held.
                resultViewData.StereoTypeHierarchy = sourceEntity.Instance.StereoType.GetStereoTypeHierarchy(session);
            }

            // The full copy runs only for an existing entity. Without one, the else branch below
            // only fills OwnerEntityId from the parent.
            if (sourceEntity != null)
            {
                GrandChildCounts childrenOfChildrenCounts = null;
                // Grandchild counts are gathered only when depth is exactly 1. At depth 2 or 0
                // this stays null, and null is what each QueryViewDataCollection call below
                // receives.
                if (depth == 1)
                {
                    // The diagram's own id is the key under which the counts of its children's
                    // children are looked up.
                    EntityId ownerEntityId = EntityService.GetEntityId(session, sourceEntity);
                    childrenOfChildrenCounts = GetGrandChildCounts(session, ownerEntityId);
                }

                resultViewData.Name = sourceEntity.Instance.Name;
                resultViewData.DiagramDescription = sourceEntity.Instance.DiagramDescription;
                // Id and name are set together and only when a stereotype is present. A diagram
                // without one leaves both view data fields untouched.
                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }

                // Each of the thirteen owned collections is narrowed by GetItems. The collection's
                // name is passed alongside the filter, so a filter can target one collection by
                // name.
                var PartNodes_entities = GetItems(session, sourceEntity.PartNodes, "PartNodes", filter);
                var ConnectorRelationshipLinks_entities = GetItems(session, sourceEntity.ConnectorRelationshipLinks, "ConnectorRelationshipLinks", filter);
                var StandardPortNodes_entities = GetItems(session, sourceEntity.StandardPortNodes, "StandardPortNodes", filter);
                var FlowPortNodes_entities = GetItems(session, sourceEntity.FlowPortNodes, "FlowPortNodes", filter);
                var BlockInterfaceNodes_entities = GetItems(session, sourceEntity.BlockInterfaceNodes, "BlockInterfaceNodes", filter);
                var StandardPortRealizesLinks_entities = GetItems(session, sourceEntity.StandardPortRealizesLinks, "StandardPortRealizesLinks", filter);
                var StandardPortUsesLinks_entities = GetItems(session, sourceEntity.StandardPortUsesLinks, "StandardPortUsesLinks", filter);
                var GeneralisationRelationshipLinks_entities = GetItems(session, sourceEntity.GeneralisationRelationshipLinks, "GeneralisationRelationshipLinks", filter);
                var ReferenceNodes_entities = GetItems(session, sourceEntity.ReferenceNodes, "ReferenceNodes", filter);
                var PortNodes_entities = GetItems(session, sourceEntity.PortNodes, "PortNodes", filter);
                var ItemFlowRelationshipLinks_entities = GetItems(session, sourceEntity.ItemFlowRelationshipLinks, "ItemFlowRelationshipLinks", filter);
                var ChildReqBlockDiagramNodes_entities = GetItems(session, sourceEntity.ChildReqBlockDiagramNodes, "ChildReqBlockDiagramNodes", filter);
                var ChildReqInternalBlockDiagramNodes_entities = GetItems(session, sourceEntity.ChildReqInternalBlockDiagramNodes, "ChildReqInternalBlockDiagramNodes", filter);

                // Each filtered collection becomes view data of its matching type. All of them get
                // the same depth, filter and grandchild counts, and none of these assignments
                // depends on another, so their order is free.
                resultViewData.PartNodes = ViewDataServiceFactory.QueryViewDataCollection<PartNodeViewData>(session, PartNodes_entities, depth, filter, childrenOfChildrenCounts);
                resultViewData.ConnectorRelationshipLinks = ViewDataServiceFactory.QueryViewDataCollection<ConnectorRelationshipLinkViewData>(session, ConnectorRelationshipLinks_entities, depth, filter, childrenOfChildrenCounts);
                resultViewData.StandardPortNodes = ViewDataServiceFactory.QueryViewDataCollection<StandardPortNodeViewData>(session, StandardPortNodes_entities, depth, filter, childrenOfChildrenCounts);
                resultViewData.FlowPortNodes = ViewDataServiceFactory.QueryViewDataCollection<FlowPortNodeViewData>(session, FlowPortNodes_entities, depth, filter, childrenOfChildrenCounts);
                resultViewData.BlockInterfaceNodes = ViewDataServiceFactory.QueryViewDataCollection<BlockInterfaceNodeViewData>(session, BlockInterfaceNodes_entities, depth, filter, childrenOfChildrenCounts);
                resultViewData.StandardPortRealizesLinks = ViewDataServiceFactory.QueryViewDataCollection<StandardPortRealizesLinkViewData>(session, StandardPortRealizesLinks_entities, depth, filter, childrenOfChildrenCounts);
                resultViewData.StandardPortUsesLinks = ViewDataServiceFactory.QueryViewDataCollection<StandardPortUsesLinkViewData>(session, StandardPortUsesLinks_entities, depth, filter, childrenOfChildrenCounts);
                resultViewData.GeneralisationRelationshipLinks = ViewDataServiceFactory.QueryViewDataCollection<GeneralisationRelationshipLinkViewData>(session, GeneralisationRelationshipLinks_entities, depth, filter, childrenOfChildrenCounts);
                resultViewData.ReferenceNodes = ViewDataServiceFactory.QueryViewDataCollection<ReferenceNodeViewData>(session, ReferenceNodes_entities, depth, filter, childrenOfChildrenCounts);
                resultViewData.PortNodes = ViewDataServiceFactory.QueryViewDataCollection<PortNodeViewData>(session, PortNodes_entities, depth, filter, childrenOfChildrenCounts);
                resultViewData.ItemFlowRelationshipLinks = ViewDataServiceFactory.QueryViewDataCollection<ItemFlowLinkViewData>(session, ItemFlowRelationshipLinks_entities, depth, filter, childrenOfChildrenCounts);
                resultViewData.ChildReqBlockDiagramNodes = ViewDataServiceFactory.QueryViewDataCollection<RequirementBlockDiagramNodeViewData>(session, ChildReqBlockDiagramNodes_entities, depth, filter, childrenOfChildrenCounts);
                resultViewData.ChildReqInternalBlockDiagramNodes = ViewDataServiceFactory.QueryViewDataCollection<RequirementInternalBlockDiagramNodeViewData>(session, ChildReqInternalBlockDiagramNodes_entities, depth, filter, childrenOfChildrenCounts);
                // The extension collections use the lazy variant, which also takes the counts
                // dictionary. That dictionary is null on the depth > 0 path and filled on the
                // count-based path.
                resultViewData.AdditionalNodes = ViewDataServiceFactory.QueryLazyViewDataCollection<ViewData>(session, extendedNodes, depth, filter, childrenOfChildrenCounts, extendedNodesCounts);
                resultViewData.AdditionalEdges = ViewDataServiceFactory.QueryLazyViewDataCollection<ViewData>(session, extendedEdges, depth, filter, childrenOfChildrenCounts, extendedEdgesCounts);

                // The owner id comes from the owning Block when there is one. A diagram without a
                // Block leaves OwnerEntityId as it was.
                if (sourceEntity.Block != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Block);
                }
            }
            else
            {
                // With no source entity, for example when preparing view data for a diagram not
                // yet created, the owner is taken from the parent instead. If the parent is also
                // null, nothing is set.
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }
            }
        }

        /// <summary>
        /// Creates a new entity and assigns it to the referring entity, depending on the type
        /// </summary>
        /// <param name="session">RiaSession</param>
        /// <param name="parentEntity">Parent entity</param>
        /// <returns>New created entity</returns>
        protected override InternalBlockDiagram CreateEntity(RiaSession session, object parentEntity)
        {
            // Stays null and is returned as null when the parent matches none of the three cases
            // below.
            InternalBlockDiagram newEntity = null;

            // Because this test comes first, a parent that is a Block takes this branch even if it
            // would also match the next test. It is linked through the Block property rather than
            // through Instance.Parent.
            if (parentEntity is Block)
            {
                var superType = parentEntity as Block;
                newEntity = new InternalBlockDiagram(session);
                newEntity.Block = superType;
            }
            else if (parentEntity is IElement)
            {
                // Any other element becomes the diagram's generic parent on its Instance. No Block
                // is set in that case.
                var superType = parentEntity as IElement;
                newEntity = new InternalBlockDiagram(session);
                newEntity.Instance.Parent = superType;
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // The wrapper is unwrapped and the method recurses on the wrapped instance. If
                // that instance is again a wrapper, the recursion repeats, and if it matches
                // nothing, null comes back.
                newEntity = this.CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }

            return newEntity;
        }

        /// <summary>
        /// Copy a viewData to its entity
        /// </summary>
        /// <param name="session">RiaSession</param>
        /// <param name="targetEntity">Entity</param>
        /// <param name="sourceViewData">Source viewData</param>
        protected override void CopyToEntity(RiaSession session, InternalBlockDiagram targetEntity, InternalBlockDiagramWindowData sourceViewData)
        {
            // A missing stereotype defaults to the global one named "InternalBlockDiagram". The id
            // is written back into sourceViewData itself, so the caller's view data also carries
            // it afterwards.
            if (sourceViewData.StereoTypeId == null)
            {
                sourceViewData.StereoTypeId = EntityService.GetEntityId(session, session.GetGlobalStereoTypeByName("InternalBlockDiagram"));
            }

            targetEntity.Instance.Name = sourceViewData.Name;
            // The stereotype is resolved from the id, which after the step above is set unless the
            // global lookup itself yields nothing.
            targetEntity.Instance.StereoType = EntityService.QueryEntity<IStereoType>(session, sourceViewData.StereoTypeId);
            targetEntity.Instance.DiagramDescription = sourceViewData.DiagramDescription;
            // The diagram is saved before its child lists, each of which receives targetEntity as
            // owner in the calls below.
            session.SaveOrUpdate(targetEntity);

            // Each of the thirteen owned lists is synchronised between the entity collection and
            // the matching view data collection. AdditionalNodes, AdditionalEdges,
            // StereoTypeHierarchy and OwnerEntityId are not written back by this method.
            ViewDataServiceFactory.SaveOwnedEntityList<PartNode, PartNodeViewData>(session, targetEntity, targetEntity.PartNodes, sourceViewData.PartNodes);
            ViewDataServiceFactory.SaveOwnedEntityList<ConnectorRelationshipLink, ConnectorRelationshipLinkViewData>(session, targetEntity, targetEntity.ConnectorRelationshipLinks, sourceViewData.ConnectorRelationshipLinks);
            ViewDataServiceFactory.SaveOwnedEntityList<StandardPortNode, StandardPortNodeViewData>(session, targetEntity, targetEntity.StandardPortNodes, sourceViewData.StandardPortNodes);
            ViewDataServiceFactory.SaveOwnedEntityList<FlowPortNode, FlowPortNodeViewData>(session, targetEntity, targetEntity.FlowPortNodes, sourceViewData.FlowPortNodes);
            ViewDataServiceFactory.SaveOwnedEntityList<BlockInterfaceNode, BlockInterfaceNodeViewData>(session, targetEntity, targetEntity.BlockInterfaceNodes, sourceViewData.BlockInterfaceNodes);
            ViewDataServiceFactory.SaveOwnedEntityList<StandardPortRealizesLink, StandardPortRealizesLinkViewData>(session, targetEntity, targetEntity.StandardPortRealizesLinks, sourceViewData.StandardPortRealizesLinks);
            ViewDataServiceFactory.SaveOwnedEntityList<StandardPortUsesLink, StandardPortUsesLinkViewData>(session, targetEntity, targetEntity.StandardPortUsesLinks, sourceViewData.StandardPortUsesLinks);
            ViewDataServiceFactory.SaveOwnedEntityList<GeneralisationRelationshipLink, GeneralisationRelationshipLinkViewData>(session, targetEntity, targetEntity.GeneralisationRelationshipLinks, sourceViewData.GeneralisationRelationshipLinks);
            ViewDataServiceFactory.SaveOwnedEntityList<ReferenceNode, ReferenceNodeViewData>(session, targetEntity, targetEntity.ReferenceNodes, sourceViewData.ReferenceNodes);
            ViewDataServiceFactory.SaveOwnedEntityList<PortNode, PortNodeViewData>(session, targetEntity, targetEntity.PortNodes, sourceViewData.PortNodes);
            ViewDataServiceFactory.SaveOwnedEntityList<ItemFlowRelationshipLink, ItemFlowLinkViewData>(session, targetEntity, targetEntity.ItemFlowRelationshipLinks, sourceViewData.ItemFlowRelationshipLinks);
            ViewDataServiceFactory.SaveOwnedEntityList<RequirementBlockDiagramNode, RequirementBlockDiagramNodeViewData>(session, targetEntity, targetEntity.ChildReqBlockDiagramNodes, sourceViewData.ChildReqBlockDiagramNodes);
            ViewDataServiceFactory.SaveOwnedEntityList<RequirementInternalBlockDiagramNode, RequirementInternalBlockDiagramNodeViewData>(session, targetEntity, targetEntity.ChildReqInternalBlockDiagramNodes, sourceViewData.ChildReqInternalBlockDiagramNodes);
        }

        /// <summary>
        /// Copy a entity to its viewData.
        /// Copy EntityRevision properties.
        /// </summary>
        /// <param name="session">RiaSession</param>
        /// <param name="resultViewData">ViewData</param>
        /// <param name="parentEntity">Parent entity</param>
        /// <param name="sourceEntity">Source entity</param>
        /// <param name="depth">Retrieve child entities depth</param>
        /// <param name="filter">Filter for child elements</param>
        /// <param name="childCounts">Children Counts</param>
        protected override void CopyFromEntityRevision(RiaSession session, InternalBlockDiagramWindowData resultViewData, object parentEntity, InternalBlockDiagramRevision sourceEntity, int depth, IEnumerable<Filter> filter, ChildCounts childCounts)
        {
            // Mirrors CopyFromEntity for a revision. In addition it sets RevisionDateTime, and it
            // never sets OwnerEntityId, with or without a source.
            IEnumerable<KeyValuePair<object, Type>> extendedNodes = new List<KeyValuePair<object, Type>>();
            Dictionary<string, long> extendedNodesCounts = null;

            // Same depth rule as for entities: a positive depth loads the extensions directly, and
            // 0 or below uses childCounts, which must then be non-null.
            if (sourceEntity != null && depth > 0)
            {
                extendedNodes = ViewDataServiceFactory.LoadExtendingEntities<InternalBlockDiagramWindowData>(session, "AdditionalNodes", sourceEntity, filter);
            }
            else if (sourceEntity != null)
            {
                extendedNodesCounts = childCounts.GetExtensionChildrenCounts("AdditionalNodes");
                extendedNodes = ViewDataServiceFactory.LoadExtendingEntities<InternalBlockDiagramWindowData>(session, "AdditionalNodes", sourceEntity, filter, childCounts);
            }

            // Edge extensions are loaded the same way, into their own list and their own counts
            // dictionary.
            IEnumerable<KeyValuePair<object, Type>> extendedEdges = new List<KeyValuePair<object, Type>>();
            Dictionary<string, long> extendedEdgesCounts = null;

            if (sourceEntity != null && depth > 0)
            {
                extendedEdges = ViewDataServiceFactory.LoadExtendingEntities<InternalBlockDiagramWindowData>(session, "AdditionalEdges", sourceEntity, filter);
            }
            else if (sourceEntity != null)
            {
                extendedEdgesCounts = childCounts.GetExtensionChildrenCounts("AdditionalEdges");
                extendedEdges = ViewDataServiceFactory.LoadExtendingEntities<InternalBlockDiagramWindowData>(session, "AdditionalEdges", sourceEntity, filter, childCounts);
            }

            // This line reads sourceEntity.Instance with no null check, so callers must pass a
            // non-null revision. The null checks that follow therefore always see a value here.
            resultViewData.RevisionDateTime = sourceEntity.Instance.GetRevisionTimeOrDefault(session);

            // Code to assign Stereotype Hierarchy
            if (sourceEntity?.Instance?.StereoType != null)
            {
                // As for entities, the hierarchy is only filled when the revision's instance
                // carries a stereotype.
                resultViewData.StereoTypeHierarchy = sourceEntity.Instance.StereoType.GetStereoTypeHierarchy(session);
            }

            // Unlike the entity path, there is no else branch. A revision never derives an owner
            // id from the parent.
            if (sourceEntity != null)
            {
                GrandChildCounts childrenOfChildrenCounts = null;
                // Grandchild counts are again fetched only at depth 1, keyed by the revision's own
                // entity id.
                if (depth == 1)
                {
                    EntityId ownerEntityId = EntityService.GetEntityId(session, sourceEntity);
                    childrenOfChildrenCounts = GetGrandChildCounts(session, ownerEntityId);
                }

                resultViewData.Name = sourceEntity.Instance.Name;
                resultViewData.DiagramDescription = sourceEntity.Instance.DiagramDescription;
                // Stereotype id and name are copied only when present, leaving the view data
                // fields unchanged otherwise.
                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }

                // The same thirteen collections are read from the revision and narrowed by name
                // and filter, exactly as in the entity path.
                var PartNodes_entities = GetItems(session, sourceEntity.PartNodes, "PartNodes", filter);
                var ConnectorRelationshipLinks_entities = GetItems(session, sourceEntity.ConnectorRelationshipLinks, "ConnectorRelationshipLinks", filter);
                var StandardPortNodes_entities = GetItems(session, sourceEntity.StandardPortNodes, "StandardPortNodes", filter);
                var FlowPortNodes_entities = GetItems(session, sourceEntity.FlowPortNodes, "FlowPortNodes", filter);
                var BlockInterfaceNodes_entities = GetItems(session, sourceEntity.BlockInterfaceNodes, "BlockInterfaceNodes", filter);
                var StandardPortRealizesLinks_entities = GetItems(session, sourceEntity.StandardPortRealizesLinks, "StandardPortRealizesLinks", filter);
                var StandardPortUsesLinks_entities = GetItems(session, sourceEntity.StandardPortUsesLinks, "StandardPortUsesLinks", filter);
                var GeneralisationRelationshipLinks_entities = GetItems(session, sourceEntity.GeneralisationRelationshipLinks, "GeneralisationRelationshipLinks", filter);
                var ReferenceNodes_entities = GetItems(session, sourceEntity.ReferenceNodes, "ReferenceNodes", filter);
                var PortNodes_entities = GetItems(session, sourceEntity.PortNodes, "PortNodes", filter);
                var ItemFlowRelationshipLinks_entities = GetItems(session, sourceEntity.ItemFlowRelationshipLinks, "ItemFlowRelationshipLinks", filter);
                var ChildReqBlockDiagramNodes_entities = GetItems(session, sourceEntity.ChildReqBlockDiagramNodes, "ChildReqBlockDiagramNodes", filter);
                var ChildReqInternalBlockDiagramNodes_entities = GetItems(session, sourceEntity.ChildReqInternalBlockDiagramNodes, "ChildReqInternalBlockDiagramNodes", filter);

                // The conversion uses the same view data types as the entity path, so a window
                // shows current and revised diagrams through identical item types.
                resultViewData.PartNodes = ViewDataServiceFactory.QueryViewDataCollection<PartNodeViewData>(session, PartNodes_entities, depth, filter, childrenOfChildrenCounts);
                resultViewData.ConnectorRelationshipLinks = ViewDataServiceFactory.QueryViewDataCollection<ConnectorRelationshipLinkViewData>(session, ConnectorRelationshipLinks_entities, depth, filter, childrenOfChildrenCounts);
                resultViewData.StandardPortNodes = ViewDataServiceFactory.QueryViewDataCollection<StandardPortNodeViewData>(session, StandardPortNodes_entities, depth, filter, childrenOfChildrenCounts);
                resultViewData.FlowPortNodes = ViewDataServiceFactory.QueryViewDataCollection<FlowPortNodeViewData>(session, FlowPortNodes_entities, depth, filter, childrenOfChildrenCounts);
                resultViewData.BlockInterfaceNodes = ViewDataServiceFactory.QueryViewDataCollection<BlockInterfaceNodeViewData>(session, BlockInterfaceNodes_entities, depth, filter, childrenOfChildrenCounts);
                resultViewData.StandardPortRealizesLinks = ViewDataServiceFactory.QueryViewDataCollection<StandardPortRealizesLinkViewData>(session, StandardPortRealizesLinks_entities, depth, filter, childrenOfChildrenCounts);
                resultViewData.StandardPortUsesLinks = ViewDataServiceFactory.QueryViewDataCollection<StandardPortUsesLinkViewData>(session, StandardPortUsesLinks_entities, depth, filter, childrenOfChildrenCounts);
                resultViewData.GeneralisationRelationshipLinks = ViewDataServiceFactory.QueryViewDataCollection<GeneralisationRelationshipLinkViewData>(session, GeneralisationRelationshipLinks_entities, depth, filter, childrenOfChildrenCounts);
                resultViewData.ReferenceNodes = ViewDataServiceFactory.QueryViewDataCollection<ReferenceNodeViewData>(session, ReferenceNodes_entities, depth, filter, childrenOfChildrenCounts);
                resultViewData.PortNodes = ViewDataServiceFactory.QueryViewDataCollection<PortNodeViewData>(session, PortNodes_entities, depth, filter, childrenOfChildrenCounts);
                resultViewData.ItemFlowRelationshipLinks = ViewDataServiceFactory.QueryViewDataCollection<ItemFlowLinkViewData>(session, ItemFlowRelationshipLinks_entities, depth, filter, childrenOfChildrenCounts);
                resultViewData.ChildReqBlockDiagramNodes = ViewDataServiceFactory.QueryViewDataCollection<RequirementBlockDiagramNodeViewData>(session, ChildReqBlockDiagramNodes_entities, depth, filter, childrenOfChildrenCounts);
                resultViewData.ChildReqInternalBlockDiagramNodes = ViewDataServiceFactory.QueryViewDataCollection<RequirementInternalBlockDiagramNodeViewData>(session, ChildReqInternalBlockDiagramNodes_entities, depth, filter, childrenOfChildrenCounts);
                // The extension collections are built lazily from the lists and counts prepared at
                // the top of the method.
                resultViewData.AdditionalNodes = ViewDataServiceFactory.QueryLazyViewDataCollection<ViewData>(session, extendedNodes, depth, filter, childrenOfChildrenCounts, extendedNodesCounts);
                resultViewData.AdditionalEdges = ViewDataServiceFactory.QueryLazyViewDataCollection<ViewData>(session, extendedEdges, depth, filter, childrenOfChildrenCounts, extendedEdgesCounts);
            }
        }
    }
}

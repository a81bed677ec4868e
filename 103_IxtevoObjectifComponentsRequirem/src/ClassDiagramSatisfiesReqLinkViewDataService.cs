/*
 * Maps a class-diagram edge (ClassDiagramSatisfiesReqLink) and its revisions to and from view data
 * holding layout fields, source and target node ids, stereotype and owner. The view data also
 * holds two nested view datas, one for the semantic SatisfiesReqRship and one
 * LinkEdgeLabelViewData, both obtained from ViewDataServiceFactory. Reading passes depth minus one
 * to the relationship and the unchanged depth to the label. Writing copies the layout back,
 * resolves the node ids, then inserts, relinks or updates the nested relationship before saving
 * the edge. LoadExtendingEntities supplies live or revision edges to a class diagram window's
 * "AdditionalEdges" extension point, matching types by full name strings.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewDatas;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDataServices
{
    public class ClassDiagramSatisfiesReqLinkViewDataService: Ixtevo.RiaFramework.RiaServices.EntityAndRevisionViewDataServiceBase<ClassDiagramSatisfiesReqLinkViewData, ClassDiagramSatisfiesReqLink, ClassDiagramSatisfiesReqLinkRevision>
    {   
        protected override void CopyFromEntity(Ixtevo.RiaFramework.RiaServices.RiaSession session, ClassDiagramSatisfiesReqLinkViewData resultViewData, 
                                               object parentEntity, ClassDiagramSatisfiesReqLink sourceEntity, 
                                               Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // Depth handed to the nested relationship is one level lower and clamped at zero. For
            // example, depth 3 gives 2, and depth 0 stays 0 instead of becoming -1.
            int extDepth = Math.Max(0, depth-1);
            // Holds the same reference as parentEntity. It is passed to the nested relationship's
            // InitViewData when there is no source entity.
            object entityParentPanelOwnerEntity = parentEntity;

            // A missing entity means a new edge, so the view data gets the id of the global
            // "ClassDiagramSatisfiesReqLink" stereotype, the same stereotype CreateEntity stamps
            // onto new edges.
            if (sourceEntity == null)
                   resultViewData.StereoTypeId = EntityService.GetEntityId(session, session.GetGlobalStereoTypeByName("ClassDiagramSatisfiesReqLink"));
            if (sourceEntity != null)
            {
                GrandChildCounts grandChildCounts = null;
                // Grandchild counts are fetched only when depth is exactly 1 and are forwarded to
                // the nested relationship query. At any other depth, null is passed.
                if (depth == 1)
                {
                    EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session, entityId);
                }   
                resultViewData.IsEdgeLabelVisible = sourceEntity.Instance.IsEdgeLabelVisible;
                resultViewData.IsSourceLabelVisible = sourceEntity.Instance.IsSourceLabelVisible;
                resultViewData.IsTargetLabelVisible = sourceEntity.Instance.IsTargetLabelVisible;
                resultViewData.WaypointsAsString = sourceEntity.Instance.WaypointsAsString;
                resultViewData.EdgeLabelX = sourceEntity.Instance.EdgeLabelX;
                resultViewData.EdgeLabelY = sourceEntity.Instance.EdgeLabelY;
                resultViewData.SourceLabelX = sourceEntity.Instance.SourceLabelX;
                resultViewData.SourceLabelY = sourceEntity.Instance.SourceLabelY;
                resultViewData.TargetLabelX = sourceEntity.Instance.TargetLabelX;
                resultViewData.TargetLabelY = sourceEntity.Instance.TargetLabelY;
                resultViewData.SourceLabelAnchor = sourceEntity.Instance.SourceLabelAnchor;
                resultViewData.TargetLabelAnchor = sourceEntity.Instance.TargetLabelAnchor;
                resultViewData.EdgeLabelAnchor = sourceEntity.Instance.EdgeLabelAnchor;
                resultViewData.CurrentEdgeJoinKind = sourceEntity.Instance.CurrentEdgeJoinKind;
               // The target node is read from the wrapper's TargetNode, while the source node
               // comes from Instance.Source. CopyToEntity writes them back through the same two
               // paths.
               if (sourceEntity.TargetNode != null)
                    resultViewData.TargetNodeId = EntityService.GetEntityId(session, sourceEntity.TargetNode);
                if (sourceEntity.Instance.Source != null)
                    resultViewData.SourceNodeId = EntityService.GetEntityId(session, sourceEntity.Instance.Source);
                                
                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }
                if (sourceEntity.SatisfiesReqRship != null)
                {
                    // The nested relationship view data is queried at extDepth, one level below
                    // this edge, with the same filter and the grandchild counts computed above.
                    resultViewData.SatisfiesReqRship = (ViewDataServiceFactory.QueryViewData<ClassDiagramSatisfiesReqLinkSingleSemanticViewData>(session, sourceEntity.SatisfiesReqRship, depth: extDepth, filter:filter, grandChildCounts: grandChildCounts));
                }
                // The label view data is built from the underlying Instance at the full depth
                // rather than extDepth, and entityType is passed along.
                resultViewData.LinkEdgeLabelView = (ViewDataServiceFactory.QueryViewData<LinkEdgeLabelViewData>(session, sourceEntity.Instance, entityType, depth: depth, filter:filter));
                // The owner is the class diagram that holds the edge. When there is none,
                // OwnerEntityId stays unset.
                if (sourceEntity.ClassDiagram != null)
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ClassDiagram);
            }
            else 
            {
                if (parentEntity != null)
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                // For a new edge, both nested view datas are initialised from the parent, so the
                // client receives objects to fill in rather than nulls.
                resultViewData.SatisfiesReqRship = ViewDataServiceFactory.InitViewData<ClassDiagramSatisfiesReqLinkSingleSemanticViewData>(session, entityParentPanelOwnerEntity, depth: extDepth, filter:filter);
                resultViewData.LinkEdgeLabelView = ViewDataServiceFactory.InitViewData<LinkEdgeLabelViewData>(session, parentEntity, entityType, depth: depth, filter:filter);

            }
        }
    
        protected override void CopyToEntity(Ixtevo.RiaFramework.RiaServices.RiaSession session, ClassDiagramSatisfiesReqLink targetEntity,
                                             ClassDiagramSatisfiesReqLinkViewData sourceViewData)
        {
            // Every layout field is copied back unconditionally, so the view data must carry
            // complete values. A default in the view data overwrites the stored one.
            targetEntity.Instance.IsEdgeLabelVisible = sourceViewData.IsEdgeLabelVisible;
            targetEntity.Instance.IsSourceLabelVisible = sourceViewData.IsSourceLabelVisible;
            targetEntity.Instance.IsTargetLabelVisible = sourceViewData.IsTargetLabelVisible;
            targetEntity.Instance.WaypointsAsString = sourceViewData.WaypointsAsString;
            targetEntity.Instance.EdgeLabelX = sourceViewData.EdgeLabelX;
            targetEntity.Instance.EdgeLabelY = sourceViewData.EdgeLabelY;
            targetEntity.Instance.SourceLabelX = sourceViewData.SourceLabelX;
            targetEntity.Instance.SourceLabelY = sourceViewData.SourceLabelY;
            targetEntity.Instance.TargetLabelX = sourceViewData.TargetLabelX;
            targetEntity.Instance.TargetLabelY = sourceViewData.TargetLabelY;
            targetEntity.Instance.SourceLabelAnchor = sourceViewData.SourceLabelAnchor;
            targetEntity.Instance.TargetLabelAnchor = sourceViewData.TargetLabelAnchor;
            targetEntity.Instance.EdgeLabelAnchor = sourceViewData.EdgeLabelAnchor;
            targetEntity.Instance.CurrentEdgeJoinKind = sourceViewData.CurrentEdgeJoinKind;
            // Node ids are resolved back to entities. The source is queried as any
            // IDiagramElement, but the target is queried specifically as a RequirementNode.
            targetEntity.Instance.Source = EntityService.QueryEntity<IDiagramElement>(session, sourceViewData.SourceNodeId);
            targetEntity.TargetNode = EntityService.QueryEntity<RequirementNode>(session, sourceViewData.TargetNodeId);

           // The nested relationship has three cases. Null clears the link. Transient view data is
           // inserted first, and the edge points at the entity found by the returned id. Persisted
           // view data relinks only when its id differs, then pushes its own edits through
           // UpdateViewData.
           if (sourceViewData.SatisfiesReqRship == null)
               targetEntity.SatisfiesReqRship = null;
           else if (sourceViewData.SatisfiesReqRship.IsTransient)
           {
               EntityId entityId = ViewDataServiceFactory.InsertViewData(session, sourceViewData.SatisfiesReqRship);
               targetEntity.SatisfiesReqRship = EntityService.QueryEntity<SatisfiesReqRship>(session, entityId);
           }
           else
           {
               // The null check runs first, so GetEntityId is never asked for the id of a missing
               // relationship. When the ids match, the existing reference is kept without a second
               // query.
               if (targetEntity.SatisfiesReqRship == null || sourceViewData.SatisfiesReqRship.EntityId != EntityService.GetEntityId(session, targetEntity.SatisfiesReqRship))
                   targetEntity.SatisfiesReqRship = EntityService.QueryEntity<SatisfiesReqRship>(session, sourceViewData.SatisfiesReqRship.EntityId);
               ViewDataServiceFactory.UpdateViewData(session, sourceViewData.SatisfiesReqRship);
           }
           // Runs after the nested insert or update, so the edge is saved pointing at a
           // relationship that already exists in the session.
           session.SaveOrUpdate(targetEntity);
        }
 
        protected override ClassDiagramSatisfiesReqLink CreateEntity(Ixtevo.RiaFramework.RiaServices.RiaSession session, object parentEntity,
                                                          ClassDiagramSatisfiesReqLinkViewData sourceViewData)
        {
            // Parent resolution is left to the overload below; this overload adds the empty name
            // and the "ClassDiagramSatisfiesReqLink" stereotype.
            ClassDiagramSatisfiesReqLink _entity = this.CreateEntity(session, parentEntity);
            _entity.Name = string.Empty;
            _entity.StereoType =  session.GetGlobalStereoTypeByName("ClassDiagramSatisfiesReqLink");
            return _entity;
        }
        /// <summary>
        /// A parent whose runtime type has the full name of the ClassDiagram wrapper becomes the
        /// owner through SetOwnerWrapper. A plain IElement becomes Instance.Parent. Another domain
        /// wrapper is unwrapped and passed back into this method. Any other parent returns null.
        /// The ClassDiagram name check comes first, so that branch is tried before the generic
        /// unwrapping branch.
        /// </summary>
        protected override ClassDiagramSatisfiesReqLink CreateEntity(RiaSession session, object parentEntity)
        {
            ClassDiagramSatisfiesReqLink _entity = null;
            if (parentEntity != null && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassDiagram")
            {
                var parentWrapper = (AbstractDomainEntityWrapper)parentEntity;
                _entity = new ClassDiagramSatisfiesReqLink(session);
                _entity.SetOwnerWrapper(parentWrapper);
            }
            else if (parentEntity is Ixtevo.Objectif.Components.EntityComponent.Entities.IElement)
            {
                var parentElement = (Ixtevo.Objectif.Components.EntityComponent.Entities.IElement)parentEntity;
                _entity = new ClassDiagramSatisfiesReqLink(session);
                _entity.Instance.Parent = parentElement;
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                _entity = this.CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }
            return _entity;
        }


        /// <summary>
        /// Lazily yields pairs of a child entity and the view data type used to render it. It does
        /// this only when the parent view data type is ClassDiagramWindowData and the extension
        /// point is "AdditionalEdges"; any other combination yields nothing. All type tests compare
        /// full name strings.
        /// </summary>
        public static System.Collections.Generic.IEnumerable<KeyValuePair<object, System.Type>> LoadExtendingEntities(RiaSession session, System.Type parentViewDataType,
                                                                                                                  string extensionPointName, object parentEntity, 
                                                                                                                  System.Collections.Generic.IEnumerable<Filter> filter)
        {
            if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas.ClassDiagramWindowData" && extensionPointName == "AdditionalEdges" && 
                parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassDiagram")
            { 
                var ownerEntityWrapper = (AbstractDomainEntityWrapper)parentEntity;
                // GetItems receives this diagram's child wrappers of the edge type, under the name
                // "DiagramChildWrappers" and with the filter applied. Each surviving edge is
                // yielded with ClassDiagramSatisfiesReqLinkViewData as its view data type.
                foreach (ClassDiagramSatisfiesReqLink childWrapper in GetItems<ClassDiagramSatisfiesReqLink>(session, ownerEntityWrapper.GetDiagramChildWrappers<ClassDiagramSatisfiesReqLink>(session), "DiagramChildWrappers", filter))
                {
                    yield return new System.Collections.Generic.KeyValuePair<object, System.Type>(childWrapper, typeof(Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas.ClassDiagramSatisfiesReqLinkViewData));
                }
            }
            
            // Second block for a ClassDiagramRevision parent. It differs from the first block only
            // in the runtime type name, so a given parent satisfies at most one of the two blocks.
            if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas.ClassDiagramWindowData" && extensionPointName == "AdditionalEdges" && 
                parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappersRevisions.ClassDiagramRevision")
            { 
                var ownerEntityWrapperRevision = (AbstractDomainEntityWrapperRevision)parentEntity;
                // Revision edges are paired with the same view data type as live edges, so both
                // are presented through ClassDiagramSatisfiesReqLinkViewData.
                foreach ( ClassDiagramSatisfiesReqLinkRevision childWrapperRevision in GetItems<ClassDiagramSatisfiesReqLinkRevision>(session, ownerEntityWrapperRevision.GetDiagramChildWrappers<ClassDiagramSatisfiesReqLinkRevision>(session), "DiagramChildWrappers", filter))
                {
                    yield return new System.Collections.Generic.KeyValuePair<object, System.Type>(childWrapperRevision, typeof(Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas.ClassDiagramSatisfiesReqLinkViewData));
                }
            }
      }
        /// <summary>
        /// Mirrors CopyFromEntity for a stored revision. A null revision leaves the view data
        /// untouched, and OwnerEntityId is never set here.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session, ClassDiagramSatisfiesReqLinkViewData resultViewData, 
                                                       object parentEntity, ClassDiagramSatisfiesReqLinkRevision sourceEntity, int depth, IEnumerable<Filter> filter)
        {      
            int extDepth = Math.Max(0, depth-1);
            if (sourceEntity != null)
            {
                GrandChildCounts grandChildCounts = null;
                // As in the live path, grandchild counts are computed only at depth 1 and are used
                // only by the nested relationship query.
                if (depth == 1)
                {
                    EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session, entityId);
                }    
                resultViewData.IsEdgeLabelVisible = sourceEntity.Instance.IsEdgeLabelVisible;
                resultViewData.IsSourceLabelVisible = sourceEntity.Instance.IsSourceLabelVisible;
                resultViewData.IsTargetLabelVisible = sourceEntity.Instance.IsTargetLabelVisible;
                resultViewData.WaypointsAsString = sourceEntity.Instance.WaypointsAsString;
                resultViewData.EdgeLabelX = sourceEntity.Instance.EdgeLabelX;
                resultViewData.EdgeLabelY = sourceEntity.Instance.EdgeLabelY;
                resultViewData.SourceLabelX = sourceEntity.Instance.SourceLabelX;
                resultViewData.SourceLabelY = sourceEntity.Instance.SourceLabelY;
                resultViewData.TargetLabelX = sourceEntity.Instance.TargetLabelX;
                resultViewData.TargetLabelY = sourceEntity.Instance.TargetLabelY;
                resultViewData.SourceLabelAnchor = sourceEntity.Instance.SourceLabelAnchor;
                resultViewData.TargetLabelAnchor = sourceEntity.Instance.TargetLabelAnchor;
                resultViewData.EdgeLabelAnchor = sourceEntity.Instance.EdgeLabelAnchor;
                resultViewData.CurrentEdgeJoinKind = sourceEntity.Instance.CurrentEdgeJoinKind;
               if (sourceEntity.TargetNode != null)
                    resultViewData.TargetNodeId = EntityService.GetEntityId(session, sourceEntity.TargetNode);
                if (sourceEntity.Instance.Source != null)
                    resultViewData.SourceNodeId = EntityService.GetEntityId(session, sourceEntity.Instance.Source);
                                
                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }
                if (sourceEntity.SatisfiesReqRship != null)
                {
                    resultViewData.SatisfiesReqRship = (ViewDataServiceFactory.QueryViewData<ClassDiagramSatisfiesReqLinkSingleSemanticViewData>(session, sourceEntity.SatisfiesReqRship, depth: extDepth, filter:filter, grandChildCounts: grandChildCounts));
                }
            // Unlike the live path, the label view data is queried without an entityType argument,
            // still at the full depth.
            resultViewData.LinkEdgeLabelView = (ViewDataServiceFactory.QueryViewData<LinkEdgeLabelViewData>(session, sourceEntity.Instance, depth: depth, filter:filter));
              
            }
        }
    }
}

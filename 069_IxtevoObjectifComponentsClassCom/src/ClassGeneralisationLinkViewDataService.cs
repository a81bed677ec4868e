/*
 * Converts a ClassGeneralisationLink diagram edge, or a stored revision of one, into a
 * ClassGeneralisationLinkViewData for the client, and writes edited view data back onto the
 * entity. Reading copies the edge layout values from the wrapped Instance and turns the referenced
 * nodes, stereotype and diagram into entity ids. It also asks ViewDataServiceFactory for nested
 * view data of the generalisation and the shared part, one level shallower. Writing copies the
 * layout values back and resolves the node ids through the session. It then inserts nested view
 * data that is still transient or updates existing nested view data, and saves the link last. New
 * links come from CreateEntity, which attaches them to a class diagram or an element parent and
 * gives them the "ClassGeneralisationLink" stereotype.
 */
using System.Collections.Generic;

using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

using Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers;
using Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappersRevisions;
using Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Instance = Ixtevo.Objectif.Components.EntityComponent.Entities;
using IxtevoObjectifComponentsServiceComponentServerExtensions = Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewDataServices
{
    /// <summary>
    /// Fills in the entity and revision hooks of EntityAndRevisionViewDataServiceBase for the link
    /// entity, its revision type and its view data type.
    /// </summary>
    public class ClassGeneralisationLinkViewDataService : EntityAndRevisionViewDataServiceBase<ClassGeneralisationLinkViewData, ClassGeneralisationLink, ClassGeneralisationLinkRevision>
    {
        /// <summary>
        /// A null sourceEntity produces a blank view data for a link that will be created under
        /// parentEntity. Otherwise the view data is filled from the existing link, and depth limits
        /// how far nested view data is expanded.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, ClassGeneralisationLinkViewData resultViewData, object parentEntity, ClassGeneralisationLink sourceEntity, System.Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // Nested view data is requested one level shallower, clamped at zero: depth 2 gives 1,
            // depth 1 gives 0, and depth 0 stays 0 instead of becoming -1.
            var filteredDepth = System.Math.Max(0, depth - 1);
            // Both aliases hold the same parentEntity. They are handed to InitViewData for the
            // generalisation and the shared part of a new link.
            object parentEntityGen = parentEntity;
            object parentEntityPart = parentEntity;
            
            if (sourceEntity == null)
            {
                // A new link's view data is preset to the project's stereotype named
                // "ClassGeneralisationLink", the same stereotype that CreateEntity assigns to the
                // entity.
                resultViewData.StereoTypeId = session.GetEntityId(IxtevoObjectifComponentsServiceComponentServerExtensions.SessionExtension.GetProject(session).GetStereoTypeByName(session, "ClassGeneralisationLink"));
            }

            if (sourceEntity != null)
            {
                GrandChildCounts counts = null;
                // Grandchild counts are computed only when depth is exactly 1. At any other depth
                // counts stays null and is passed as null to the nested queries.
                if (depth == 1)
                {
                    EntityId sourceEntityId = session.GetEntityId(sourceEntity);
                    counts = GetGrandChildCounts(session, sourceEntityId);
                }

                // Layout and label values live on the Instance wrapper, not on the link object
                // itself.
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
                // Each optional reference is copied only when it is set, so an absent node,
                // stereotype or diagram leaves the matching view data field at its default.
                if (sourceEntity.CommonClassNode != null)
                {
                    resultViewData.CommonClassNodeId = session.GetEntityId(sourceEntity.CommonClassNode);
                }
    
                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = session.GetEntityId(sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }
                if (sourceEntity.TargetNode != null)
                {
                    resultViewData.TargetNodeId = session.GetEntityId(sourceEntity.TargetNode);
                }
                if (sourceEntity.SourceNode != null)
                {
                    resultViewData.SourceNodeId = session.GetEntityId(sourceEntity.SourceNode);
                }
                if (sourceEntity.Generalisation != null)
                {
                    // Nested view data is built at the reduced depth with the same filter and the
                    // grandchild counts computed above.
                    resultViewData.Generalisation = ViewDataServiceFactory.QueryViewData<ClassGeneralisationLinkSemanticViewData>(session, sourceEntity.Generalisation, filteredDepth, filter, counts);
                }
                if (sourceEntity.TopmostClassGenSharedPart != null)
                {
                    resultViewData.TopmostClassGenSharedPart = ViewDataServiceFactory.QueryViewData<ClassGeneralisationSharedPartViewData>(session, sourceEntity.TopmostClassGenSharedPart, filteredDepth, filter, counts);
                }
                // The owner is the class diagram. A link without one leaves OwnerEntityId unset.
                if (sourceEntity.ClassDiagram != null)
                {
                    resultViewData.OwnerEntityId = session.GetEntityId(sourceEntity.ClassDiagram);
                    return;                    
                }
            }
            else
            {
                // For a new link the owner is the parent. The generalisation and the shared part
                // get freshly initialised nested view data, so the client has both objects ready
                // to fill in.
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = session.GetEntityId(parentEntity);
                }
                resultViewData.Generalisation = ViewDataServiceFactory.InitViewData<ClassGeneralisationLinkSemanticViewData>(session, parentEntityGen, filteredDepth, filter);
                resultViewData.TopmostClassGenSharedPart = ViewDataServiceFactory.InitViewData<ClassGeneralisationSharedPartViewData>(session, parentEntityPart, filteredDepth, filter);
            }
        }
        
        /// <summary>
        /// Copies layout values, then node references, then the generalisation, then the shared
        /// part, and saves the link last. The shared-part branch can save the link earlier when it
        /// needs an id for the owner.
        /// </summary>
        protected override void CopyToEntity(RiaSession session, ClassGeneralisationLink targetEntity, ClassGeneralisationLinkViewData sourceViewData)
        {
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

            // These three references are assigned without any check, so every write replaces all
            // of them with whatever QueryEntity returns for the ids in the view data.
            targetEntity.SourceNode = session.QueryEntity<ClassNode>(sourceViewData.SourceNodeId);
            targetEntity.TargetNode = session.QueryEntity<ClassNode>(sourceViewData.TargetNodeId);
            targetEntity.CommonClassNode = session.QueryEntity<ClassNode>(sourceViewData.CommonClassNodeId);
            // A null nested generalisation in the view data clears the reference on the entity.
            if (sourceViewData.Generalisation == null)
            {
                targetEntity.Generalisation = null;
            }
            else
            {
                // Transient nested view data is inserted first, and the server id it receives is
                // used to attach the new generalisation entity.
                if (sourceViewData.Generalisation.IsTransient)
                {
                    EntityId newServerEntityId = ViewDataServiceFactory.InsertViewData(session, sourceViewData.Generalisation);
                    targetEntity.Generalisation = session.QueryEntity<Instance.IGeneralisation>(newServerEntityId);
                }
                else
                {
                    // An existing generalisation is re-fetched only when it is missing on the
                    // entity or its id differs. Its view data is then always pushed through
                    // UpdateViewData.
                    if (targetEntity.Generalisation == null || (sourceViewData.Generalisation.EntityId != session.GetEntityId(targetEntity.Generalisation)))
                    {
                        targetEntity.Generalisation = session.QueryEntity<Instance.IGeneralisation>(sourceViewData.Generalisation.EntityId);
                    }
                    ViewDataServiceFactory.UpdateViewData(session, sourceViewData.Generalisation);
                }
            }
            if (sourceViewData.TopmostClassGenSharedPart == null)
            {
                targetEntity.TopmostClassGenSharedPart = null;
            }
            else
            {
                if (sourceViewData.TopmostClassGenSharedPart.IsTransient)
                {
                    // A new shared part needs an owner id before it is inserted. If the view data
                    // carries none, the link is saved first when it is still transient so that it
                    // has an id, and that id becomes the owner.
                    if (sourceViewData.TopmostClassGenSharedPart.OwnerEntityId == null)
                    {
                        if (targetEntity.IsEntityTransient)
                        {
                            session.Save(targetEntity);
                        }
                        sourceViewData.TopmostClassGenSharedPart.OwnerEntityId = session.GetEntityId(targetEntity);
                    }

                    EntityId newServerEntityId = ViewDataServiceFactory.InsertViewData(session, sourceViewData.TopmostClassGenSharedPart);
                    targetEntity.TopmostClassGenSharedPart = session.QueryEntity<ClassGeneralisationSharedPart>(newServerEntityId);
                }
                else
                {
                    if (targetEntity.TopmostClassGenSharedPart == null || (sourceViewData.TopmostClassGenSharedPart.EntityId != session.GetEntityId(targetEntity.TopmostClassGenSharedPart)))
                    {
                        targetEntity.TopmostClassGenSharedPart = session.QueryEntity<ClassGeneralisationSharedPart>(sourceViewData.TopmostClassGenSharedPart.EntityId);
                    }
                    ViewDataServiceFactory.UpdateViewData(session, sourceViewData.TopmostClassGenSharedPart);
                }
            }
            // This final save persists the layout and reference changes, including a link that was
            // never saved by the shared-part branch.
            session.SaveOrUpdate(targetEntity);
        }

        /// <summary>
        /// Delegates placement to the parent-based overload, then gives the new link an empty name
        /// and the project's "ClassGeneralisationLink" stereotype.
        /// </summary>
        protected override ClassGeneralisationLink CreateEntity(RiaSession session, object parentEntity, ClassGeneralisationLinkViewData sourceViewData)
        {
            ClassGeneralisationLink ret = CreateEntity(session, parentEntity);
            ret.Name = string.Empty;
            ret.StereoType = IxtevoObjectifComponentsServiceComponentServerExtensions.SessionExtension.GetProject(session).GetStereoTypeByName(session, "ClassGeneralisationLink");
            return ret;        
        }
        /// <summary>
        /// Places the link by the parent's type, and the branches are checked in order so the first
        /// match wins. A ClassDiagram is set as ClassDiagram, and an element becomes
        /// Instance.Parent. A domain entity wrapper is unwrapped through GetInstance and the method
        /// recurses on the result. Any other parent yields null.
        /// </summary>
        protected override ClassGeneralisationLink CreateEntity(RiaSession session, object parentEntity)
        {
            ClassGeneralisationLink newEntity = null;

            if (parentEntity is ClassDiagram)
            {
                ClassDiagram diagram = (ClassDiagram)parentEntity;
                newEntity = new ClassGeneralisationLink(session);
                newEntity.ClassDiagram = diagram;                
            }
            else if (parentEntity is Instance.IElement)
            {
                Instance.IElement element = (Instance.IElement)parentEntity;
                newEntity = new ClassGeneralisationLink(session);
                newEntity.Instance.Parent = element;
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                newEntity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }

            return newEntity;    
        }
        /// <summary>
        /// Mirrors the read part of CopyFromEntity for a stored revision. It sets no owner id, and
        /// it leaves the view data untouched when the revision is null instead of preparing a new
        /// link.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session, ClassGeneralisationLinkViewData resultViewData, object parentEntity, ClassGeneralisationLinkRevision sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            var filteredDepth = System.Math.Max(0, depth - 1);

            if (sourceEntity != null)
            {
                GrandChildCounts counts = null;
                // As in CopyFromEntity, grandchild counts are fetched only at depth 1, using the
                // revision's own entity id.
                if (depth == 1)
                {
                    EntityId sourceEntityId = session.GetEntityId(sourceEntity);
                    counts = GetGrandChildCounts(session, sourceEntityId);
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
                if (sourceEntity.CommonClassNode != null)
                {
                    resultViewData.CommonClassNodeId = session.GetEntityId(sourceEntity.CommonClassNode);
                }
    
                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = session.GetEntityId(sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }
                if (sourceEntity.TargetNode != null)
                {
                    resultViewData.TargetNodeId = session.GetEntityId(sourceEntity.TargetNode);
                }
                if (sourceEntity.SourceNode != null)
                {
                    resultViewData.SourceNodeId = session.GetEntityId(sourceEntity.SourceNode);
                }
                if (sourceEntity.Generalisation != null)
                {
                    resultViewData.Generalisation = ViewDataServiceFactory.QueryViewData<ClassGeneralisationLinkSemanticViewData>(session, sourceEntity.Generalisation, filteredDepth, filter, counts);
                }
                if (sourceEntity.TopmostClassGenSharedPart != null)
                {
                    // The shared part is queried at the reduced depth, so at depth 0 or 1 it is
                    // requested with depth 0.
                    resultViewData.TopmostClassGenSharedPart = ViewDataServiceFactory.QueryViewData<ClassGeneralisationSharedPartViewData>(session, sourceEntity.TopmostClassGenSharedPart, filteredDepth, filter, counts);
                }
            }
        }

    }
}

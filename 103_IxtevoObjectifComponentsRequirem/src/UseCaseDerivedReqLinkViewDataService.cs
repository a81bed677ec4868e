/*
 * Converts diagram link entities between a use case and a requirement node, live or revision, into
 * UseCaseDerivedReqLinkViewData and back. Reading copies the edge layout fields, resolves endpoint
 * and stereotype ids, and asks ViewDataServiceFactory for two nested view datas: the semantic
 * relationship at one level less depth, and the edge label at the same depth. Writing copies the
 * layout back, resolves the endpoints, and then inserts, rebinds or updates the nested
 * relationship before saving the link. LoadExtendingEntities is a separate static hook that
 * supplies these links as extra edges for a use case diagram window.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions;


namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDataServices
{
    public class UseCaseDerivedReqLinkViewDataService :
        EntityAndRevisionViewDataServiceBase<UseCaseDerivedReqLinkViewData, UseCaseDerivedReqLink, UseCaseDerivedReqLinkRevision>
    {
                                                
        /// <summary>
        /// Fills the view data from a live link; entityType is passed on only to the edge label
        /// query. When the source is null, the owner id comes from parentEntity, and both nested
        /// view datas are initialised empty instead of queried.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, UseCaseDerivedReqLinkViewData resultViewData, 
                object parentEntity, UseCaseDerivedReqLink sourceEntity, Type entityType, int depth, 
                IEnumerable<Filter> filter)
        {
            // One level of depth is spent on the nested relationship, floored at zero: depth 3
            // gives 2, depth 1 gives 0, and depth 0 stays 0 instead of becoming -1.
            int childDepth = Math.Max( 0, depth - 1 );
            object realParent = parentEntity;
            if ( sourceEntity != null )
            {
                GrandChildCounts grandChildCounts = null;
                // Grandchild counts are loaded only at depth 1, where the nested relationship is
                // queried at depth 0; at any other depth, null is passed along.
                if (depth == 1)
                {
                    EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session, entityId);
                }
                
                // The drawn edge's layout and label settings are copied field by field.
                // CopyToEntity and CopyFromEntityRevision handle the same fourteen fields, so a
                // new field has to be added in all three places.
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
                
                // The source endpoint is the requirement node, while the target is the generic
                // diagram element on Instance; each id stays unset when its entity is null.
                if ( sourceEntity.RequirementNode != null )
                {
                    resultViewData.SourceNodeId = EntityService.GetEntityId( session, sourceEntity.RequirementNode );
                }
                
                if ( sourceEntity.Instance.Target != null )
                {
                    resultViewData.TargetNodeId = EntityService.GetEntityId( session, sourceEntity.Instance.Target );
                }
                
                if ( sourceEntity.Instance.StereoType != null )
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId( session, sourceEntity.Instance.StereoType );
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }
                
                // The relationship is queried only when present, using childDepth and the
                // grandchild counts. When it is null, the nested view data is left untouched,
                // unlike the null-source branch, which initialises it.
                if ( sourceEntity.UseCaseDerivedReqRshp != null )
                {
                    resultViewData.UseCaseDerivedReqRshp = ViewDataServiceFactory.QueryViewData<UseCaseDerivedReqLinkSemanticViewData>( session, sourceEntity.UseCaseDerivedReqRshp, childDepth, filter, grandChildCounts );
                }
                // The edge label view is built from Instance rather than from the link itself, and
                // at the full depth rather than childDepth.
                resultViewData.LinkEdgeLabelView = ViewDataServiceFactory.QueryViewData<LinkEdgeLabelViewData>( session, sourceEntity.Instance, entityType, depth, filter );

                // The owner id is taken from the link's UseCaseDiagram and stays unset if there is
                // none.
                if ( sourceEntity.UseCaseDiagram != null )
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId( session, sourceEntity.UseCaseDiagram );
                }
            }
            else 
            {
                if ( parentEntity != null )
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId( session, parentEntity );
                }
                // realParent is the same object as parentEntity, so both empty nested view datas
                // are initialised against the same parent.
                resultViewData.UseCaseDerivedReqRshp = ViewDataServiceFactory.InitViewData<UseCaseDerivedReqLinkSemanticViewData>( session, realParent, childDepth, filter );
                resultViewData.LinkEdgeLabelView = ViewDataServiceFactory.InitViewData<LinkEdgeLabelViewData>( session, parentEntity, entityType, depth, filter );
            }
        }

        /// <summary>
        /// Writes the view data back onto the link and saves it last, after the nested relationship
        /// has been handled.
        /// </summary>
        protected override void CopyToEntity(RiaSession session, UseCaseDerivedReqLink targetEntity, UseCaseDerivedReqLinkViewData sourceViewData)
        {
            //BasicProperties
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

            // Both endpoints are re-resolved from their ids on every save.
            targetEntity.RequirementNode = EntityService.QueryEntity<RequirementNode>( session, sourceViewData.SourceNodeId );
            targetEntity.Instance.Target = EntityService.QueryEntity<IDiagramElement>( session, sourceViewData.TargetNodeId );
            // The nested relationship has three cases. A null reference detaches it. A transient
            // one is inserted first and then loaded by the returned id, so the link points at the
            // stored entity. An existing one is rebound only if its id differs from the current
            // reference, and is then updated in place.
            if ( sourceViewData.UseCaseDerivedReqRshp == null )
            {
                targetEntity.UseCaseDerivedReqRshp = null;
            }
            else if ( sourceViewData.UseCaseDerivedReqRshp.IsTransient )
            {
                var id = ViewDataServiceFactory.InsertViewData( session, sourceViewData.UseCaseDerivedReqRshp );
                targetEntity.UseCaseDerivedReqRshp = EntityService.QueryEntity<UseCaseDerivedReqRshp>( session, id );
            }
            else 
            {
                // The null check comes first, so GetEntityId is only called on an existing
                // reference; the update below runs even when the reference did not change.
                if ( targetEntity.UseCaseDerivedReqRshp == null || sourceViewData.UseCaseDerivedReqRshp.EntityId != EntityService.GetEntityId( session, targetEntity.UseCaseDerivedReqRshp ) )
                {
                    targetEntity.UseCaseDerivedReqRshp = EntityService.QueryEntity<UseCaseDerivedReqRshp>( session, sourceViewData.UseCaseDerivedReqRshp.EntityId);
                }
                ViewDataServiceFactory.UpdateViewData( session, sourceViewData.UseCaseDerivedReqRshp );
            }
            session.SaveOrUpdate( targetEntity );
        }
        
        /// <summary>
        /// Builds through the two-argument overload, then sets an empty name and the global
        /// stereotype looked up by this type's name.
        /// </summary>
        protected override UseCaseDerivedReqLink CreateEntity(RiaSession session, object parentEntity,
            UseCaseDerivedReqLinkViewData sourceViewData)
        {
            UseCaseDerivedReqLink entity = CreateEntity(session, parentEntity);
            entity.Name = string.Empty;
            entity.StereoType = SessionExtension.GetGlobalStereoTypeByName( session, "UseCaseDerivedReqLink" );
            return entity;
        }
        
        /// <summary>
        /// Only IElement parents are accepted directly, attached as Instance.Parent. A domain
        /// entity wrapper is unwrapped and retried, and any other non-null parent returns null.
        /// Unlike the relationship service, there is no Requirement branch.
        /// </summary>
        protected override UseCaseDerivedReqLink CreateEntity(RiaSession session, object parentEntity )
        {
            UseCaseDerivedReqLink entity = null;
            if (parentEntity is IElement)
            {
                IElement parentElement = (IElement)parentEntity;
                entity = new UseCaseDerivedReqLink( session );
                entity.Instance.Parent = parentElement;
            }
            else if (typeof (IDomainEntityWrapper).IsAssignableFrom( parentEntity.GetType() ))
            {
                entity = CreateEntity(session, ((IDomainEntityWrapper) parentEntity).GetInstance());
            }
            return entity;
        }

        /// <summary>
        /// A lazy iterator, run only when enumerated, that contributes links as extra edges of a
        /// parent view. It matches the parent view data type by its full name string together with
        /// the extension point name "AdditionalEdges", so renaming that type stops the match
        /// without a compile error. Each link returned by GetItems, called with the collection's
        /// name and the filter, is paired with UseCaseDerivedReqLinkViewData as the view data type
        /// to build.
        /// </summary>
        public static IEnumerable<KeyValuePair<object, Type>> LoadExtendingEntities( RiaSession session, Type parentViewDataType, string extensionPointName, object parentEntity ,IEnumerable<Filter> filter )
        {
            if ( parentViewDataType.FullName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas.UseCaseDiagramWindowData" && extensionPointName == "AdditionalEdges" )
            {
                if ( parentEntity is UseCaseDiagram )
                {
                    UseCaseDiagram ucd = (UseCaseDiagram)parentEntity;
                    foreach ( var childEntity in GetItems( session, ucd.UseCaseDerivedReqLinks, "UseCaseDerivedReqLinks" ,filter ) )
                    {
                        yield return new KeyValuePair<object, Type>( childEntity, typeof( UseCaseDerivedReqLinkViewData ) );
                    }
                }
            }
            
            // The same test is repeated for a diagram revision, so a revision parent yields its
            // revision links under the same view data type.
            if ( parentViewDataType.FullName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas.UseCaseDiagramWindowData" && extensionPointName == "AdditionalEdges" )
            {
                if ( parentEntity is UseCaseDiagramRevision )
                {
                    UseCaseDiagramRevision ucd = (UseCaseDiagramRevision)parentEntity;
                    foreach ( var childEntity in GetItems( session, ucd.UseCaseDerivedReqLinks, "UseCaseDerivedReqLinks",filter ) )
                    {
                        yield return new KeyValuePair<object, Type>( childEntity, typeof( UseCaseDerivedReqLinkViewData ) );
                    }
                }
            }
        }
        
                                    
    #region RevisionCodeSnippet
        /// <summary>
        /// Same mapping as CopyFromEntity, applied to a link revision, but with no owner id, no
        /// branch for a null source, and an edge label query without the entity type argument.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session, UseCaseDerivedReqLinkViewData resultViewData, object parentEntity, UseCaseDerivedReqLinkRevision sourceEntity, int depth, IEnumerable<Filter> filter)
        {   
            int childDepth = Math.Max( 0, depth - 1 );
            if ( sourceEntity != null )
            {
                // Grandchild counts are fetched with the revision's own id, again only at depth 1.
                GrandChildCounts grandChildCounts = null;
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
                
                if ( sourceEntity.RequirementNode != null )
                {
                    resultViewData.SourceNodeId = EntityService.GetEntityId( session, sourceEntity.RequirementNode );
                }
                
                if ( sourceEntity.Instance.Target != null )
                {
                    resultViewData.TargetNodeId = EntityService.GetEntityId( session, sourceEntity.Instance.Target );
                }
                
                if ( sourceEntity.Instance.StereoType != null )
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId( session, sourceEntity.Instance.StereoType );
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }
                
                if ( sourceEntity.UseCaseDerivedReqRshp != null )
                {
                    resultViewData.UseCaseDerivedReqRshp = ViewDataServiceFactory.QueryViewData<UseCaseDerivedReqLinkSemanticViewData>( session, sourceEntity.UseCaseDerivedReqRshp, childDepth, filter, grandChildCounts );
                }
                resultViewData.LinkEdgeLabelView = ViewDataServiceFactory.QueryViewData<LinkEdgeLabelViewData>( session, sourceEntity.Instance, depth, filter );
            }
        }
    #endregion RevisionCodeSnippet
    }
}

/*
 * Converts package import links, the edges between package nodes on a diagram, between view data
 * and entities, for both live entities and stored revisions. The copy-from methods map label
 * visibility, label positions and anchors, waypoints, the edge join kind and the node and
 * stereotype references. They then ask ViewDataServiceFactory for nested view data of the shared
 * part, the import and the edge label. CopyToEntity reverses this, inserting or updating the
 * nested parts before saving the link. The CreateEntity overloads attach a new link to its diagram
 * or element parent and give it the global stereotype.
 */
#pragma warning disable 1591
#pragma warning disable 1587

using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewDatas;
using Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas;
using Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers;
using Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappersRevisions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaFilter;

namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewDataServices
{
    public class PackageImportLinkViewDataService : EntityAndRevisionViewDataServiceBase
	< 
		  PackageImportLinkViewData	
		, PackageImportLink
		, PackageImportLinkRevision
	>
    {


        #region Methods

		protected override void CopyFromEntity(
			  RiaSession session
			, PackageImportLinkViewData resultViewData
			, object parentEntity
			, PackageImportLink sourceEntity
			, Type entityType
			, int depth
			, IEnumerable<Filter> filter
		)
		{
			 // Nested view data are read one level shallower, clamped at zero: depth 3 gives
			 // children depth 2, and both depth 1 and depth 0 give 0.
			 int childDepth = Math.Max(0, depth - 1);
			 // The nested parts of a new link are initialised from the same parent the link will
			 // belong to.
			 object childEntity = parentEntity;
            object childEntity2 = parentEntity;

             // A link not yet created carries the global stereotype that CreateEntity will assign,
             // so its view data already names it.
             if (sourceEntity == null)
            {
                resultViewData.StereoTypeId = session.GetEntityId(session.GetGlobalStereoTypeByName("PackageImportLink"));
            }

            if (sourceEntity != null)
            {
                // Child counts are fetched only when loading at depth 1, and are passed to the
                // shared part and import queries. At any other depth null is passed.
                var grandChildCounts
                    = depth == 1 ? base.GetGrandChildCounts(session, session.GetEntityId(sourceEntity))
					 : null;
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
				resultViewData.CurrentEdgeJoinKind = sourceEntity.Instance.CurrentEdgeJoinKind;
				resultViewData.SourceLabelAnchor = sourceEntity.Instance.SourceLabelAnchor;
				resultViewData.TargetLabelAnchor = sourceEntity.Instance.TargetLabelAnchor;
				resultViewData.EdgeLabelAnchor = sourceEntity.Instance.EdgeLabelAnchor;
				// Each reference id is filled only when the reference is set. For a missing node
				// or stereotype, the matching view data field is left as it is.
				if(sourceEntity.CommonPackageNode != null)
				{
					resultViewData.CommonNodeId = 
						session.GetEntityId(
					    	  sourceEntity.CommonPackageNode
							 );
				}
				if(sourceEntity.Instance.StereoType != null)
				{
					resultViewData.StereoTypeId = 
						session.GetEntityId(
					    	  sourceEntity.Instance.StereoType
							 );
     				resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
				}
				if(sourceEntity.TargetNode != null)
				{
					resultViewData.TargetNodeId = 
						session.GetEntityId(
					    	  sourceEntity.TargetNode
							 );
				}
				if(sourceEntity.SourceNode != null)
				{
					resultViewData.SourceNodeId = 
						session.GetEntityId(
					    	  sourceEntity.SourceNode
							 );
				}
				

                // The shared part is queried only when present. Otherwise TopmostImportSharedPart
                // stays unset, which CopyToEntity reads as detaching it.
                if (sourceEntity.TopmostImportSharedPart != null)
                {
                    resultViewData.TopmostImportSharedPart =
                        ViewDataServiceFactory.QueryViewData<PackageImportLinkSharedPartViewData>(session, sourceEntity.TopmostImportSharedPart, childDepth, filter, grandChildCounts);
                }
				

 #region UserCodeCopyFromEntityBeginModelClass        
                if (sourceEntity.PackageImport != null)
                {
                    resultViewData.PackageImport =
                        ViewDataServiceFactory.QueryViewData<PackageImportLinkSingleSemanticViewData>(session, sourceEntity.PackageImport, childDepth, filter, grandChildCounts);
                }

 #endregion UserCodeCopyFromEntityBeginModelClass   
				

				if (true == true)
				{
					// The edge label view is built from the link's own instance at the link's
					// depth, not childDepth, because it is read from the same instance rather than
					// from a child.
					resultViewData.LinkEdgeLabelView =
						 ViewDataServiceFactory.QueryViewData<LinkEdgeLabelViewData>(session, sourceEntity.Instance, entityType, depth, filter);
				}
									
				
 #region UserCodeCopyFromEntityEndModelClass        
 				// The owning diagram becomes OwnerEntityId. Without one, the owner id stays unset.
 				if (sourceEntity.PackageDiagram != null)
 				{
 				      resultViewData.OwnerEntityId           
 				                            = session.GetEntityId(sourceEntity.PackageDiagram);
 				}

 #endregion UserCodeCopyFromEntityEndModelClass   
            }
            else
            {

            	// Without an entity, the parent is recorded as the owner, and the three nested
            	// view data are initialised rather than queried.
            	if(parentEntity != null)
            	{
             		  resultViewData.OwnerEntityId            
             		                 = session.GetEntityId(parentEntity);
            	}
                resultViewData.TopmostImportSharedPart =
                    ViewDataServiceFactory.InitViewData<PackageImportLinkSharedPartViewData>(session, childEntity, childDepth, filter);
                resultViewData.PackageImport =
                    ViewDataServiceFactory.InitViewData<PackageImportLinkSingleSemanticViewData>(session, childEntity2, childDepth, filter);
                resultViewData.LinkEdgeLabelView =
                    ViewDataServiceFactory.InitViewData<LinkEdgeLabelViewData>(session, parentEntity, entityType, depth, filter);            
            }

            #region User Code: after copy from entity

            #endregion
        }

        protected override void CopyToEntity(RiaSession session, PackageImportLink targetEntity,
            PackageImportLinkViewData sourceViewData)
        {
			// Plain layout fields are copied straight across, and the view data values replace the
			// entity's.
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
			// Node references are resolved from their ids on every save, so a changed source,
			// target or common node rewires the edge.
			targetEntity.TargetNode = session.QueryEntity<PackageNode>(sourceViewData.TargetNodeId);
			targetEntity.SourceNode = session.QueryEntity<PackageNode>(sourceViewData.SourceNodeId);
			targetEntity.Instance.CurrentEdgeJoinKind = sourceViewData.CurrentEdgeJoinKind;
			targetEntity.Instance.SourceLabelAnchor = sourceViewData.SourceLabelAnchor;
			targetEntity.Instance.TargetLabelAnchor = sourceViewData.TargetLabelAnchor;
			targetEntity.Instance.EdgeLabelAnchor = sourceViewData.EdgeLabelAnchor;
			targetEntity.CommonPackageNode = session.QueryEntity<PackageNode>(sourceViewData.CommonNodeId);

            // A null shared part in the view data detaches the existing one from the link.
            if (sourceViewData.TopmostImportSharedPart == null)
            {
                targetEntity.TopmostImportSharedPart = null;
            }
            else
            {
                // A shared part that is still transient in the view data is inserted as a new
                // entity. It is then loaded back by its new id to be attached.
                if(sourceViewData.TopmostImportSharedPart.IsTransient)
                {
                    // The new part needs an owner id. When none was given, the link itself is
                    // used, and a transient link is saved first so that it has an id to hand out.
                    if(sourceViewData.TopmostImportSharedPart.OwnerEntityId == null) {
                        if(targetEntity.IsEntityTransient) {
                            session.Save(targetEntity);
                        }
                        sourceViewData.TopmostImportSharedPart.OwnerEntityId = session.GetEntityId(targetEntity);
                    }
                    EntityId instanceEntityId
                        = ViewDataServiceFactory.InsertViewData(session, sourceViewData.TopmostImportSharedPart);
                    targetEntity.TopmostImportSharedPart = session.QueryEntity<PackageImportSharedPart>(instanceEntityId);
                }
                else 
                {
                    // For an existing part, the link is repointed only when it has no part or
                    // holds a different one. In both cases the part's own fields are then updated
                    // from the view data.
                    if (targetEntity.TopmostImportSharedPart == null 
                        || sourceViewData.TopmostImportSharedPart.EntityId != session.GetEntityId(targetEntity.TopmostImportSharedPart)) {
                        targetEntity.TopmostImportSharedPart = session.QueryEntity<PackageImportSharedPart>(sourceViewData.TopmostImportSharedPart.EntityId);
                    }
                    ViewDataServiceFactory.UpdateViewData(session, sourceViewData.TopmostImportSharedPart);
                }
            }
			

 #region UserCodeCopyToEntityBeginModelClass       
            // The import follows the same rules as the shared part, except that a transient import
            // is inserted without an owner id being filled in.
            if (sourceViewData.PackageImport == null)
            {
                targetEntity.PackageImport = null;
            }
            else
            {
                if(sourceViewData.PackageImport.IsTransient)
                {
                    EntityId instanceEntityId
                        = ViewDataServiceFactory.InsertViewData(session, sourceViewData.PackageImport);
                    targetEntity.PackageImport = session.QueryEntity<Import>(instanceEntityId);
                }
                else 
                {
                    if (targetEntity.PackageImport == null 
                        || sourceViewData.PackageImport.EntityId != session.GetEntityId(targetEntity.PackageImport)) {
                        targetEntity.PackageImport = session.QueryEntity<Import>(sourceViewData.PackageImport.EntityId);
                    }
                    ViewDataServiceFactory.UpdateViewData(session, sourceViewData.PackageImport);
                }
            }

 #endregion UserCodeCopyToEntityBeginModelClass    
			

			
            // The link is saved last, after the nested parts have been inserted or updated, so
            // that it references their persisted entities.
            session.SaveOrUpdate(targetEntity);
        }

        /// <summary>
        /// Used when a link is created from view data. The plain overload builds and attaches the
        /// link, which then gets an empty name and the global stereotype that CopyFromEntity shows
        /// for a new link.
        /// </summary>
        protected override PackageImportLink CreateEntity(RiaSession session, object parentEntity, PackageImportLinkViewData sourceViewData)
        {
            PackageImportLink instance = CreateEntity(session, parentEntity);
			instance.Name = string.Empty;
            instance.StereoType = session.GetGlobalStereoTypeByName("PackageImportLink");
            return instance;

        }

        /// <summary>
        /// A diagram parent takes precedence, and any other element becomes the instance's parent.
        /// A domain wrapper is unwrapped and the call retried on its instance. Any other parent
        /// type yields null.
        /// </summary>
        protected override PackageImportLink CreateEntity(RiaSession session, object parentEntity)
        {
            PackageImportLink entity = null;
            if (parentEntity is PackageDiagram)
            {
                PackageDiagram ownerEntity = (PackageDiagram)parentEntity;
                entity = new PackageImportLink(session);
				entity.PackageDiagram = ownerEntity;
            }
            else if(parentEntity is IElement)
            {
                IElement ownerEntity = (IElement)parentEntity;
                entity = new PackageImportLink(session);
                entity.Instance.Parent = ownerEntity;
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
            	entity =
            		CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }
            return entity;
        }


        
        /// <summary>
        /// Fills the view data from a stored revision with the same mapping as CopyFromEntity. It
        /// has no branch for a missing revision and sets no owner id, so a null revision leaves the
        /// view data untouched.
        /// </summary>
        protected override void CopyFromEntityRevision(
        		 RiaSession session
        		, PackageImportLinkViewData resultViewData
        		, object parentEntity
				, PackageImportLinkRevision sourceEntity
				, int depth
                , IEnumerable<RiaFramework.RiaFilter.Filter> filter
        	)
		{
             int childDepth = Math.Max(0, depth - 1);
            
             if (sourceEntity != null)
            {
                // As in CopyFromEntity, child counts are loaded only at depth 1 and shared with
                // the nested queries.
                var grandChildCounts
                    = depth == 1 ? base.GetGrandChildCounts(session, session.GetEntityId(sourceEntity))
					 : null;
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
				resultViewData.CurrentEdgeJoinKind = sourceEntity.Instance.CurrentEdgeJoinKind;
				resultViewData.SourceLabelAnchor = sourceEntity.Instance.SourceLabelAnchor;
				resultViewData.TargetLabelAnchor = sourceEntity.Instance.TargetLabelAnchor;
				resultViewData.EdgeLabelAnchor = sourceEntity.Instance.EdgeLabelAnchor;
				if(sourceEntity.CommonPackageNode != null)
				{
					resultViewData.CommonNodeId = 
						session.GetEntityId(
					    	  sourceEntity.CommonPackageNode
							 );
				}
				if(sourceEntity.Instance.StereoType != null)
				{
					resultViewData.StereoTypeId = 
						session.GetEntityId(
					    	  sourceEntity.Instance.StereoType
							 );
     				resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
				}
				if(sourceEntity.TargetNode != null)
				{
					resultViewData.TargetNodeId = 
						session.GetEntityId(
					    	  sourceEntity.TargetNode
							 );
				}
				if(sourceEntity.SourceNode != null)
				{
					resultViewData.SourceNodeId = 
						session.GetEntityId(
					    	  sourceEntity.SourceNode
							 );
				}
				

                if (sourceEntity.TopmostImportSharedPart != null)
                {
                    resultViewData.TopmostImportSharedPart =
                        ViewDataServiceFactory.QueryViewData<PackageImportLinkSharedPartViewData>(session, sourceEntity.TopmostImportSharedPart, childDepth, filter, grandChildCounts);
                }
				

 #region UserCodeCopyFromEntityRevisionBeginModelClass        
                if (sourceEntity.PackageImport != null)
                {
                    resultViewData.PackageImport =
                        ViewDataServiceFactory.QueryViewData<PackageImportLinkSingleSemanticViewData>(session, sourceEntity.PackageImport, childDepth, filter, grandChildCounts);
                }

 #endregion UserCodeCopyFromEntityRevisionBeginModelClass   
				

				if (true == true)
				{
					// Unlike the live path, the revision's edge label view is queried without the
					// entity type argument.
					resultViewData.LinkEdgeLabelView =
						 ViewDataServiceFactory.QueryViewData<LinkEdgeLabelViewData>(session, sourceEntity.Instance, depth, filter);
				}
								
				
 #region UserCodeCopyFromEntityRevisionEndModelClass        
 #endregion UserCodeCopyFromEntityRevisionEndModelClass   
            }
		}
        #endregion
    }
}

/*
 * Maps connector relationship links, the edges of an internal block diagram, and their revisions
 * into ConnectorRelationshipLinkViewData and back. CopyFromEntity copies label visibility, label
 * positions and anchors, waypoints and join kind, turns the source, target and stereotype
 * references into ids, and hands the nested semantic relationship and edge label to their own
 * services through ViewDataServiceFactory. With no source entity it instead prepares blank child
 * view data for a new link under parentEntity. CopyToEntity reverses the mapping, inserts or
 * updates the nested relationship, and saves the link. CreateEntity attaches a new link to its
 * parent according to the parent's type, and CopyFromEntityRevision repeats the read path for
 * revisions.
 */
using System;
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewDataServices
{
    /// <summary>
    /// Connector relationship link view data service
    /// </summary>
    public class ConnectorRelationshipLinkViewDataService : EntityAndRevisionViewDataServiceBase<ConnectorRelationshipLinkViewData, ConnectorRelationshipLink, ConnectorRelationshipLinkRevision>
    {

			#region Domain

		/// <summary>
		/// Copy from entity.
		/// </summary>
		protected override void CopyFromEntity(RiaSession session, ConnectorRelationshipLinkViewData resultViewData, object parentEntity, ConnectorRelationshipLink sourceEntity, 
            Type entityType, int depth, System.Collections.Generic.IEnumerable<Filter> filter) 
		{
		            // Depth for property copies
                    int propertyDepth = Math.Max(0, depth - 1);
					
					// Don't convert to OfType , this is for downcasting only
					object concreteParent = parentEntity;

					// A null sourceEntity means a link about to be created, handled by the else
					// branch further down.
					if (sourceEntity != null)
					{
						// Optimise queries when 1 level deep copies made.
						GrandChildCounts gcc = null;
						// The counts are keyed by this link's own id and are passed only to the
						// ConnectorRelationship query below; at any other depth gcc stays null and
						// that query gets no counts.
						if (depth == 1)
						{
							EntityId parentId = EntityService.GetEntityId(session, sourceEntity);
							gcc = GetGrandChildCounts(session, parentId);
						}


						// Simple property handling
									resultViewData.IsEdgeLabelVisible = sourceEntity.Instance.IsEdgeLabelVisible;
									// These are plain value copies. CopyToEntity writes the same
									// fields back one for one, so a field added here needs a
									// matching line there.
									resultViewData.IsSourceLabelVisible = sourceEntity.Instance.IsSourceLabelVisible;
									resultViewData.IsTargetLabelVisible = sourceEntity.Instance.IsTargetLabelVisible;
									// The waypoints travel as a single string; no parsing or
									// checking happens at this layer.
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
						
						// Process single child
									if (sourceEntity.Instance.Target != null)
									{
										// When Target, Source or StereoType is null, the matching
										// view data field is not touched, so it keeps whatever
										// value it already held.
										resultViewData.TargetNodeId = EntityService.GetEntityId(session, sourceEntity.Instance.Target);
									}
						
						// Process single child
									if (sourceEntity.Instance.Source != null)
									{
										resultViewData.SourceNodeId = EntityService.GetEntityId(session, sourceEntity.Instance.Source);
									}
						
						// Process single child
									if (sourceEntity.Instance.StereoType != null)
									{
										// The name is carried beside the id, but CopyToEntity only
										// reads the id back; an edited StereoTypeName is not
										// written to the entity.
										resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
										resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
									}
						
						// Process single child
									if (sourceEntity.ConnectorRelationship != null)
									{
										// The nested relationship uses propertyDepth, which is
										// depth minus one and never below zero: depth 2 gives 1,
										// while depth 1 or 0 both give 0. The edge label query on
										// the next line gets the full depth and the link's
										// Instance rather than the link.
										resultViewData.ConnectorRelationship = ViewDataServiceFactory.QueryViewData<ConnectorRelationshipLinkSemanticViewData>(session, sourceEntity.ConnectorRelationship, propertyDepth, filter, gcc);
									}
						
						// Process single child
									resultViewData.LinkEdgeLabelView = ViewDataServiceFactory.QueryViewData<LinkEdgeLabelViewData>(session, sourceEntity.Instance, entityType, depth, filter);
						
						// Process single child
									if (sourceEntity.InternalBlockDiagram != null)
						{
							// The owner id is set only for a link stored under an
							// InternalBlockDiagram. A link created with Instance.Parent (see
							// CreateEntity) leaves OwnerEntityId unset on this path.
							resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.InternalBlockDiagram);
						}
												
					}
					
					else
					{
                        // A new link takes its owner from parentEntity, whatever its type. The two
                        // children below are initialised rather than queried, so
                        // ConnectorRelationship is never null on this path.
                        if (parentEntity != null)
                        {
                            resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                        }
                        // Persistence ignorant child handling
									resultViewData.ConnectorRelationship = ViewDataServiceFactory.InitViewData<ConnectorRelationshipLinkSemanticViewData>(session, concreteParent, propertyDepth, filter);
						
						// Persistence ignorant child handling
									resultViewData.LinkEdgeLabelView = ViewDataServiceFactory.InitViewData<LinkEdgeLabelViewData>(session, parentEntity, entityType, depth, filter);
												
					}
					

						}
        		/// <summary>
		/// Copy to entity.
		/// </summary>
		protected override void CopyToEntity(RiaSession session, ConnectorRelationshipLink targetEntity, ConnectorRelationshipLinkViewData sourceViewData) 
		{
			// Set the default stereotype if it has not already 
			if (sourceViewData.StereoTypeId == null)
			{
				// When no stereotype was chosen, the global stereotype named
				// "ConnectorRelationshipLink" is used. The id is written into the incoming view
				// data, so the caller also sees it after the call.
				sourceViewData.StereoTypeId = EntityService.GetEntityId(session, session.GetGlobalStereoTypeByName("ConnectorRelationshipLink"));
			}

			
			// The link's name is always reset to an empty string; the view data carries no name
			// for it.
			targetEntity.Name = "";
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
			// The three ids are turned back into entities here, in the same session as the save
			// below.
			targetEntity.Instance.StereoType = EntityService.QueryEntity<IStereoType>(session, sourceViewData.StereoTypeId);
			targetEntity.Instance.Source = EntityService.QueryEntity<IDiagramElement>(session, sourceViewData.SourceNodeId);
			targetEntity.Instance.Target = EntityService.QueryEntity<IDiagramElement>(session, sourceViewData.TargetNodeId);
			// The nested relationship has three cases. Null detaches it. A transient one is
			// inserted through its own service and then loaded by the returned id. A persisted one
			// is re-pointed only if its id differs, and is then updated.
			if (sourceViewData.ConnectorRelationship == null)
			{
				targetEntity.ConnectorRelationship = null;
			}
			else
			{
				if (sourceViewData.ConnectorRelationship.IsTransient)
				{
					// InsertViewData returns the new entity's id, which is needed to fetch the
					// entity and attach it to this link.
					EntityId relationshipId =
						ViewDataServiceFactory.InsertViewData(session, sourceViewData.ConnectorRelationship);
					targetEntity.ConnectorRelationship =
						EntityService.QueryEntity<ConnectorRelationship>(session, relationshipId);
				}
				else
				{
					// A missing relationship or a different id causes the reference to be reloaded
					// from the view data's EntityId; an equal id keeps the current object.
					if (targetEntity.ConnectorRelationship == null ||
						sourceViewData.ConnectorRelationship.EntityId != EntityService.GetEntityId(session, targetEntity.ConnectorRelationship))
					{
						targetEntity.ConnectorRelationship =
							EntityService.QueryEntity<ConnectorRelationship>(session, sourceViewData.ConnectorRelationship.EntityId);
					}
					// The update runs even when the reference did not change, so edits to the
					// relationship's own fields are still saved.
					ViewDataServiceFactory.UpdateViewData(session, sourceViewData.ConnectorRelationship);
				}
			}
			// The save comes after every assignment, including the reference to a relationship
			// that was just inserted.
			session.SaveOrUpdate(targetEntity);
		}
        		#endregion
		#region View data Creation

		
		/// <summary>
		/// Create a domain entity and associate it with the supplied entity as required e.g. child to parent so the caller does not have to deal
		/// with this.
		/// </summary>
		/// <param name="session">Session to create the entity with</param>
		/// <param name="parentEntity">When not null this is the entity to associate the new entity with.</param>
		/// <returns>The newly created domain entity</returns>
		protected override ConnectorRelationshipLink CreateEntity(RiaSession session, object parentEntity)
		{
			// If parentEntity is null or matches none of the cases below, the method returns null.
			ConnectorRelationshipLink entity = null;
			// InternalBlockDiagram is tested before IElement, so a diagram parent ends up in the
			// InternalBlockDiagram property, which CopyFromEntity reads for the owner id.
			if (parentEntity is InternalBlockDiagram)
			{
				var parent = (InternalBlockDiagram)parentEntity;
				entity = new ConnectorRelationshipLink(session);
				entity.InternalBlockDiagram = parent;
			}
			else if (parentEntity is IElement)
			{
				// Any other IElement parent is linked through Instance.Parent instead.
				var parent = (IElement)parentEntity;
				entity = new ConnectorRelationshipLink(session);
				entity.Instance.Parent = parent;
			}
			else if (parentEntity != null && typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
			{
				// A wrapper is unwrapped to its instance, and the method calls itself on that
				// instance so it goes through the same type checks.
				entity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
			}
			// The new link is returned without being saved; this method makes no SaveOrUpdate
			// call.
			return entity;
		}
		#endregion
		#region Revisions

		/// <summary>
		/// Called by CopyFromEntityRevision to copy the domain entity revision to the destination view data entity.
		/// </summary>
		/// <param name="session">Session to copy from</param>
		/// <param name="resultViewData">The view data to copy to</param>
		/// <param name="parentEntity">When not null this is the entity to associate the new entity with.</param>
		/// <param name="sourceEntity">Domain entity revision to copy from</param>
		/// <param name="filter">Filter to filter view data. May be null</param>
		protected override void CopyFromEntityRevision(RiaSession session, ConnectorRelationshipLinkViewData resultViewData, object parentEntity, ConnectorRelationshipLinkRevision sourceEntity, int depth, System.Collections.Generic.IEnumerable<Filter> filter)
		{
		            // Depth for property copies
		            int propertyDepth = Math.Max(0, depth - 1);

					// There is no else branch here, so a null revision leaves resultViewData
					// exactly as it was passed in.
					if (sourceEntity != null)
					{
						// Optimise queries when 1 level deep copies made.
						GrandChildCounts gcc = null;
						if (depth == 1)
						{
							// As in CopyFromEntity, the counts are keyed by the revision's own id
							// and are fetched only at depth 1.
							EntityId parentId = EntityService.GetEntityId(session, sourceEntity);
							gcc = GetGrandChildCounts(session, parentId);
						}


						// Simple property handling
									resultViewData.IsEdgeLabelVisible = sourceEntity.Instance.IsEdgeLabelVisible;
									// The same value copies as in CopyFromEntity, this time read
									// from the revision's Instance.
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
						
						// Process single child
									if (sourceEntity.Instance.Target != null)
									{
										// As in the entity path, a null reference leaves the
										// matching id unchanged.
										resultViewData.TargetNodeId = EntityService.GetEntityId(session, sourceEntity.Instance.Target);
									}
						
						// Process single child
									if (sourceEntity.Instance.Source != null)
									{
										resultViewData.SourceNodeId = EntityService.GetEntityId(session, sourceEntity.Instance.Source);
									}
						
						// Process single child
									if (sourceEntity.Instance.StereoType != null)
									{
										// The stereotype id and name come from the revision's
										// Instance, not from the current entity.
										resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
										resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
									}
						
						// Process single child
									if (sourceEntity.ConnectorRelationship != null)
									{
										// The same propertyDepth rule applies here. OwnerEntityId
										// is never set from a revision, and the edge label query
										// below is called without an entity type.
										resultViewData.ConnectorRelationship = ViewDataServiceFactory.QueryViewData<ConnectorRelationshipLinkSemanticViewData>(session, sourceEntity.ConnectorRelationship, propertyDepth, filter, gcc);
									}
						
						// Process single child
									resultViewData.LinkEdgeLabelView = ViewDataServiceFactory.QueryViewData<LinkEdgeLabelViewData>(session, sourceEntity.Instance, depth, filter);
						
												
					}
				}
        
		#endregion
    }
}
